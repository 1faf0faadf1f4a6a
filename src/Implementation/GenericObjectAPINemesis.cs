/*
 * Stores generic objects in GenericObjects, keyed by their Guid Uuid, which MongoStore writes in
 * the standard Guid representation. Any write, whether the object is new or not, goes through an
 * upserting Update.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MongoDB.Driver;
using Platform.Nemesis.DAL.Abstraction;
using Platform.Nemesis.DAL.Models;

namespace Platform.Nemesis.DAL.Implementation
{
    public sealed class GenericObjectAPINemesis : MongoStore<GenericObjectDB, Guid>, IGenericObjectAPINemesis
    {
        public GenericObjectAPINemesis(IMongoDatabase database) : base(database, "GenericObjects") { }

        public Task InitIndexes() => CreateAscendingIndexes(nameof(GenericObjectDB.CompanyId));

        /// <summary>
        /// Await turns the base List into the IEnumerable the interface asks for, since
        /// Task&lt;List&lt;T&gt;&gt; is not a Task&lt;IEnumerable&lt;T&gt;&gt;.
        /// </summary>
        async Task<IEnumerable<GenericObjectDB>> IGenericObjectAPINemesis.GetAllItems() => await GetAllItems();

        async Task<IEnumerable<GenericObjectDB>> IGenericObjectAPINemesis.GetItemsByIds(List<Guid> ids) => await GetItemsByIds(ids);

        /// <summary>
        /// A company lookup, served by the CompanyId index that InitIndexes creates.
        /// </summary>
        public async Task<IEnumerable<GenericObjectDB>> GetByCompanyId(long companyId)
            => await Collection.Find(Builders<GenericObjectDB>.Filter.Eq(o => o.CompanyId, companyId)).ToListAsync();

        /// <summary>
        /// There is no create: a new object is inserted.
        /// </summary>
        public Task<bool> Update(GenericObjectDB item) => Replace(item.Uuid, item, upsert: true);
    }
}
