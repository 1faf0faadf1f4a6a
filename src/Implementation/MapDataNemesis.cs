/*
 * Stores map data records in MapData. Each record gets a Guid-based id and equal creation and
 * update times when it is created or cloned; Update replaces a record by ID.
 */
using System;
using System.Threading.Tasks;
using MongoDB.Driver;
using Platform.Nemesis.DAL.Abstraction;
using Platform.Nemesis.DAL.Models;

namespace Platform.Nemesis.DAL.Implementation
{
    public sealed class MapDataNemesis : MongoStore<MapDataDB, string>, IMapDataNemesis
    {
        public MapDataNemesis(IMongoDatabase database) : base(database, "MapData") { }

        public Task<MapDataDB> CreateNewItem()
        {
            var now = DateTime.UtcNow;
            // A new record carries only its id and times; content is set later and written through
            // Update.
            return Insert(new MapDataDB { ID = Helper.GetId(Guid.NewGuid()), CreationTime = now, UpdatingTime = now });
        }

        public Task<bool> Update(MapDataDB item) => Replace(item.ID, item);

        /// <summary>
        /// The record has no name field, so the name is not stored.
        /// </summary>
        public Task<MapDataDB> Clone(string id, string name = null) => InsertCopy(id, source =>
        {
            // The deep copy keeps all the content, and only the ID and times are new, so the copy
            // does not collide with the source's _id.
            var mapData = source.DeepCopy();
            mapData.ID = Helper.GetId(Guid.NewGuid());
            mapData.CreationTime = mapData.UpdatingTime = DateTime.UtcNow;
            return mapData;
        });
    }
}
