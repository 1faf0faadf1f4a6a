/*
 * Stores projects in Projects. Owner and company listings share one private List step, which adds
 * the optional favorite, status, name-search and folder criteria, sorts, and pages. The same
 * collection also holds migration records, keyed by their number so that each one is inserted
 * once. Clone copies a project under a new id, and UpdateLastEditedOption sets one field without
 * replacing the record.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using MongoDB.Bson;
using MongoDB.Driver;
using Platform.Nemesis.DAL.Abstraction;
using Platform.Nemesis.DAL.Models;

namespace Platform.Nemesis.DAL.Implementation
{
    public sealed class ProjectAPINemesis : MongoStore<ProjectDB, string>, IProjectAPINemesis
    {
        /// <summary>
        /// One filter builder is shared by all the query methods.
        /// </summary>
        private static readonly FilterDefinitionBuilder<ProjectDB> Filter = Builders<ProjectDB>.Filter;

        public ProjectAPINemesis(IMongoDatabase database) : base(database, "Projects") { }

        /// <summary>
        /// Two index sets: the owner and company keys used by the listings, and the name and time
        /// fields that List filters or sorts on.
        /// </summary>
        public Task InitIndexes() => CreateAscendingIndexes(nameof(ProjectDB.UserId), nameof(ProjectDB.CompanyId));

        public Task InitIndexes2() => CreateAscendingIndexes(nameof(ProjectDB.Name), nameof(ProjectDB.CreationTime), nameof(ProjectDB.UpdatingTime));

        public Task<ProjectDB> CreateNewItem(string userId, long companyId)
        {
            // CreateProject fills the defaults; the id and times are set here, before the insert.
            var project = ProjectDB.CreateProject(userId, companyId);
            project.ID = Helper.GetId(Guid.NewGuid());
            project.CreationTime = project.UpdatingTime = DateTime.UtcNow;
            return Insert(project);
        }

        public Task<IEnumerable<ProjectDB>> GetItemsByUserID(string userId, bool isFavorited, List<ProjectStatusType> projectStatusTypes, string search, string folderId, int skip, int take, string propName, DirectionType sortingDirection)
            => List(Filter.Eq(p => p.UserId, userId), isFavorited, projectStatusTypes, search, folderId, skip, take, propName, sortingDirection);

        public Task<IEnumerable<ProjectDB>> GetItemsByCompanyID(long companyId, string userId, bool? isOwned, bool isFavorited, List<ProjectStatusType> projectStatusTypes, string search, string folderId, int skip, int take, string propName, DirectionType sortingDirection)
        {
            // isOwned is three-way: true keeps the user's own projects, false keeps the other
            // users' projects in the company, and null keeps every project in the company.
            var filter = Filter.Eq(p => p.CompanyId, companyId);
            if (isOwned == true)
                filter &= Filter.Eq(p => p.UserId, userId);
            else if (isOwned == false)
                filter &= Filter.Ne(p => p.UserId, userId);
            return List(filter, isFavorited, projectStatusTypes, search, folderId, skip, take, propName, sortingDirection);
        }

        /// <summary>
        /// Each optional criterion is ANDed onto the caller's filter; false, null or empty leaves
        /// it out.
        /// </summary>
        private async Task<IEnumerable<ProjectDB>> List(FilterDefinition<ProjectDB> filter, bool isFavorited, List<ProjectStatusType> projectStatusTypes, string search, string folderId, int skip, int take, string propName, DirectionType sortingDirection)
        {
            if (isFavorited)
                filter &= Filter.Eq(p => p.Favorite, true);
            if (projectStatusTypes != null && projectStatusTypes.Count > 0)
                filter &= Filter.In(p => p.Status, projectStatusTypes);
            // Regex.Escape makes the search match as literal text, case-insensitive, anywhere in
            // the name; "a.b" matches only "a.b", not "axb".
            if (!string.IsNullOrEmpty(search))
                filter &= Filter.Regex(p => p.Name, new BsonRegularExpression(Regex.Escape(search), "i"));
            if (!string.IsNullOrEmpty(folderId))
                filter &= Filter.Eq(p => p.FolderId, folderId);

            // propName is matched without regard to case; any other value, null included, sorts by
            // UpdatingTime.
            var field = string.Equals(propName, ProjectDB.ConstName, StringComparison.OrdinalIgnoreCase) ? nameof(ProjectDB.Name)
                : string.Equals(propName, ProjectDB.ConstCreationTime, StringComparison.OrdinalIgnoreCase) ? nameof(ProjectDB.CreationTime)
                : nameof(ProjectDB.UpdatingTime);
            var sort = sortingDirection == DirectionType.Descending
                ? Builders<ProjectDB>.Sort.Descending(field)
                : Builders<ProjectDB>.Sort.Ascending(field);

            // The sort comes before Skip and Limit, so pages follow the sort order; skip 0 with
            // take 10 returns the first ten. A take of 0 means no limit in MongoDB.
            return await Collection.Find(filter).Sort(sort).Skip(skip).Limit(take).ToListAsync();
        }

        /// <summary>
        /// Migration records are found by the id built from their number, not by a field.
        /// </summary>
        public Task<ProjectDB> GetMigrationRecord(int migrationRecord) => GetOne(MigrationRecordId(migrationRecord));

        /// <summary>
        /// Only a duplicate key returns false, so a second call with the same number reports that
        /// the record exists; other write errors are thrown to the caller.
        /// </summary>
        public async Task<bool> CreateMigrationRecord(int migrationRecord)
        {
            var now = DateTime.UtcNow;
            try
            {
                await Collection.InsertOneAsync(new ProjectDB
                {
                    ID = MigrationRecordId(migrationRecord),
                    Version = migrationRecord,
                    CreationTime = now,
                    UpdatingTime = now
                });
                return true;
            }
            catch (MongoWriteException e) when (e.WriteError.Category == ServerErrorCategory.DuplicateKey)
            {
                return false;
            }
        }

        // A migration record's id is made from its number, so a number is stored once.
        private static string MigrationRecordId(int migrationRecord) => $"migration-{migrationRecord}";

        public Task<bool> Update(ProjectDB item) => Replace(item.ID, item);

        /// <summary>
        /// A null userId or name keeps the source's owner or name; the result is null when no
        /// project has that id.
        /// </summary>
        public Task<ProjectDB> Clone(string id, string userId = null, string name = null) => InsertCopy(id, source =>
        {
            var project = source.DeepCopy();
            project.ID = Helper.GetId(Guid.NewGuid());
            project.CreationTime = project.UpdatingTime = DateTime.UtcNow;
            if (userId != null)
                project.UserId = project.LastEditUserId = userId;
            if (name != null)
                project.Name = name;
            return project;
        });

        /// <summary>
        /// Only LastUpdatedOptionId is set; the rest of the record is left as it is, unlike Update,
        /// which replaces the record.
        /// </summary>
        public async Task<bool> UpdateLastEditedOption(string id, string optionId)
        {
            var result = await Collection.UpdateOneAsync(ById(id), Builders<ProjectDB>.Update.Set(p => p.LastUpdatedOptionId, optionId));
            // MatchedCount, not ModifiedCount, so setting the value it already has still gives
            // true.
            return result.MatchedCount == 1;
        }
    }
}
