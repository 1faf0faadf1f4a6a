using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MongoDB.Bson;
using MongoDB.Bson.Serialization;
using MongoDB.Bson.Serialization.Serializers;
using MongoDB.Driver;

namespace Platform.Nemesis.DAL.Implementation
{
    /// <summary>
    /// The part every store shares: one collection of T, whose records are keyed by _id.
    /// </summary>
    public abstract class MongoStore<T, TKey>
    {
        static MongoStore()
        {
            // MongoDB.Driver writes no Guid until a representation is chosen: the standard one.
            BsonSerializer.TryRegisterSerializer(new GuidSerializer(GuidRepresentation.Standard));
        }

        protected readonly IMongoCollection<T> Collection;

        protected MongoStore(IMongoDatabase database, string collectionName)
        {
            Collection = database.GetCollection<T>(collectionName);
        }

        protected static FilterDefinition<T> ById(TKey id) => Builders<T>.Filter.Eq("_id", id);

        protected Task CreateAscendingIndexes(params string[] fields)
            => Collection.Indexes.CreateManyAsync(fields.Select(f => new CreateIndexModel<T>(Builders<T>.IndexKeys.Ascending(f))));

        protected async Task<T> Insert(T item)
        {
            await Collection.InsertOneAsync(item);
            return item;
        }

        /// <summary>
        /// Inserts the copy that copy makes of the record with that id; null when there is none.
        /// </summary>
        protected async Task<T> InsertCopy(TKey id, Func<T, T> copy)
        {
            var source = await GetOne(id);
            return source == null ? default : await Insert(copy(source));
        }

        protected Task<T> GetOne(TKey id) => Collection.Find(ById(id)).FirstOrDefaultAsync();

        public Task<List<T>> GetAllItems() => Collection.Find(FilterDefinition<T>.Empty).ToListAsync();

        public Task<List<T>> GetItemsByIds(List<TKey> ids) => Collection.Find(Builders<T>.Filter.In("_id", ids)).ToListAsync();

        /// <summary>
        /// Replaces the record with that id; with upsert a new record is inserted.
        /// </summary>
        protected async Task<bool> Replace(TKey id, T item, bool upsert = false)
        {
            var result = await Collection.ReplaceOneAsync(ById(id), item, new ReplaceOptions { IsUpsert = upsert });
            return result.MatchedCount == 1 || result.UpsertedId != null;
        }

        public async Task<bool> Delete(TKey id) => (await Collection.DeleteOneAsync(ById(id))).DeletedCount == 1;
    }
}
