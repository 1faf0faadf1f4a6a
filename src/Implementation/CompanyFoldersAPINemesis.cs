/*
 * Stores a company's folders in the Folders collection. Each folder has an id that Helper.GetId
 * makes from a new Guid, its company and an optional parent folder. The lookups by company and by
 * parent are equality finds, backed by the indexes that InitIndexes creates. Reading one folder,
 * replacing it and deleting it go through MongoStore by _id.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MongoDB.Driver;
using Platform.Nemesis.DAL.Abstraction;
using Platform.Nemesis.DAL.Models;

namespace Platform.Nemesis.DAL.Implementation
{
    public sealed class CompanyFoldersAPINemesis : MongoStore<FolderDB, string>, ICompanyFoldersAPINemesis
    {
        public CompanyFoldersAPINemesis(IMongoDatabase database) : base(database, "Folders") { }

        public Task InitIndexes() => CreateAscendingIndexes(nameof(FolderDB.CompanyId), nameof(FolderDB.ParentId));

        public Task<FolderDB> GetFolderById(string id) => GetOne(id);

        public async Task<IEnumerable<FolderDB>> GetFoldersByCompanyId(long companyId)
            => await Collection.Find(Builders<FolderDB>.Filter.Eq(f => f.CompanyId, companyId)).ToListAsync();

        public async Task<IEnumerable<FolderDB>> GetFoldersByParentId(string parentId)
            => await Collection.Find(Builders<FolderDB>.Filter.Eq(f => f.ParentId, parentId)).ToListAsync();

        /// <summary>
        /// A null parentId stores a top-level folder, as the tests' root folder is stored.
        /// </summary>
        public Task<FolderDB> CreateFolder(long companyId, string parentId, string name)
        {
            // One timestamp is used for both fields, so a new folder's creation and update times
            // are equal.
            var now = DateTime.UtcNow;
            return Insert(new FolderDB
            {
                ID = Helper.GetId(Guid.NewGuid()),
                CompanyId = companyId,
                ParentId = parentId,
                Name = name,
                CreationTime = now,
                UpdatingTime = now
            });
        }

        /// <summary>
        /// The whole record is replaced by ID with no upsert, so a folder that does not exist gives
        /// false and nothing is inserted.
        /// </summary>
        public Task<bool> Update(FolderDB item) => Replace(item.ID, item);
    }
}
