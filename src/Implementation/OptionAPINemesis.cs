/*
 * Stores a project's options in Options, indexed by ProjectId for the per-project lookup. A clone
 * keeps the source's content, with a new id and times, the given user as last editor and, when
 * given, a new name and project.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MongoDB.Driver;
using Platform.Nemesis.DAL.Abstraction;
using Platform.Nemesis.DAL.Models;

namespace Platform.Nemesis.DAL.Implementation
{
    public sealed class OptionAPINemesis : MongoStore<OptionDB, string>, IOptionAPINemesis
    {
        public OptionAPINemesis(IMongoDatabase database) : base(database, "Options") { }

        public Task InitIndexes() => CreateAscendingIndexes(nameof(OptionDB.ProjectId));

        /// <summary>
        /// The name may be left null; the user becomes LastEditUserId.
        /// </summary>
        public Task<OptionDB> CreateNewItem(string userId, string projectId, string name = null)
        {
            var now = DateTime.UtcNow;
            return Insert(new OptionDB
            {
                ID = Helper.GetId(Guid.NewGuid()),
                ProjectId = projectId,
                Name = name,
                LastEditUserId = userId,
                CreationTime = now,
                UpdatingTime = now
            });
        }

        /// <summary>
        /// The user id comes before the source id, unlike ProjectAPINemesis.Clone; the result is
        /// null when no option has that id.
        /// </summary>
        public Task<OptionDB> Clone(string userId, string id, string newName, string newProjectId) => InsertCopy(id, source =>
        {
            var option = source.DeepCopy();
            option.ID = Helper.GetId(Guid.NewGuid());
            option.CreationTime = option.UpdatingTime = DateTime.UtcNow;
            option.LastEditUserId = userId;
            // A null newName or newProjectId keeps the source's value; for example, Clone(u, id,
            // null, "p2") puts a same-named copy into project p2.
            option.Name = newName ?? option.Name;
            option.ProjectId = newProjectId ?? option.ProjectId;
            return option;
        });

        public Task<List<OptionDB>> GetItemsByProjectID(string id)
            => Collection.Find(Builders<OptionDB>.Filter.Eq(o => o.ProjectId, id)).ToListAsync();

        /// <summary>
        /// A replace with no upsert: an unknown ID gives false.
        /// </summary>
        public Task<bool> Update(OptionDB item) => Replace(item.ID, item);
    }
}
