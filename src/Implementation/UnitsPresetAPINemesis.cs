/*
 * Stores units presets in UnitsPresets, keyed by their Uuid, with a company index. GetByCompanyId
 * narrows one company's presets by archive flag, preset, raw or versioned form, and version
 * number. Update upserts, so it both adds and changes presets.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using MongoDB.Driver;
using Platform.Nemesis.DAL.Abstraction;
using Platform.Nemesis.DAL.Models;

namespace Platform.Nemesis.DAL.Implementation
{
    public sealed class UnitsPresetAPINemesis : MongoStore<UnitsPresetDB, string>, IUnitsPresetAPINemesis
    {
        public UnitsPresetAPINemesis(IMongoDatabase database) : base(database, "UnitsPresets") { }

        public Task InitIndexes() => CreateAscendingIndexes(nameof(UnitsPresetDB.CompanyId));

        /// <summary>
        /// The awaits convert the base List results into the interface's IEnumerable.
        /// </summary>
        async Task<IEnumerable<UnitsPresetDB>> IUnitsPresetAPINemesis.GetAllItems() => await GetAllItems();

        async Task<IEnumerable<UnitsPresetDB>> IUnitsPresetAPINemesis.GetItemsByIds(List<string> ids) => await GetItemsByIds(ids);

        /// <summary>
        /// The raw records are the unversioned ones; the versions of a preset share its MasterVersionId.
        /// </summary>
        public async Task<IEnumerable<UnitsPresetDB>> GetByCompanyId(long companyId, string presetId, bool isRaw, int? version, bool archived)
        {
            var filter = Builders<UnitsPresetDB>.Filter;
            // Archived is always matched exactly, so a query with false leaves out archived
            // presets.
            var query = filter.Eq(p => p.CompanyId, companyId) & filter.Eq(p => p.Archived, archived);
            // A null or empty presetId leaves out the preset filter; the tests pass "" for this.
            if (!string.IsNullOrEmpty(presetId))
                query &= filter.Eq(p => p.MasterVersionId, presetId);
            // Version null marks a raw preset. With isRaw true and version 2, the two Version
            // filters conflict, and nothing is found.
            query &= isRaw ? filter.Eq(p => p.Version, null) : filter.Ne(p => p.Version, null);
            if (version.HasValue)
                query &= filter.Eq(p => p.Version, version);
            return await Collection.Find(query).ToListAsync();
        }

        /// <summary>
        /// There is no create: a new preset record is inserted.
        /// </summary>
        public Task<bool> Update(UnitsPresetDB item) => Replace(item.Uuid, item, upsert: true);
    }
}
