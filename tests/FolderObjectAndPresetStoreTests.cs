/*
 * Runs the folder, generic object and units preset stores against a test database. Each test
 * instance uses a random company id, so records from other runs do not match its company filters.
 * The company id plus one serves as the other company. The tests check lookups, replace and upsert
 * behavior, the preset filter cases and deletes of missing ids.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MongoDB.Driver;
using Platform.Nemesis.DAL.Abstraction;
using Platform.Nemesis.DAL.Implementation;
using Platform.Nemesis.DAL.Models;
using Xunit;

namespace Platform.Nemesis.DAL.Tests
{
    public class FolderObjectAndPresetStoreTests
    {
        private static readonly IMongoDatabase Database = TestDatabase.For("company-stores");
        private readonly CompanyFoldersAPINemesis _folders = new CompanyFoldersAPINemesis(Database);
        private readonly IGenericObjectAPINemesis _objects = new GenericObjectAPINemesis(Database);
        private readonly IUnitsPresetAPINemesis _presets = new UnitsPresetAPINemesis(Database);
        /// <summary>
        /// The range from 2^40 to 2^50 makes a clash with another run unlikely, and leaves _company
        /// + 1 in range.
        /// </summary>
        private readonly long _company = Random.Shared.NextInt64(1L << 40, 1L << 50);

        [Fact]
        public async Task FoldersAreFoundByCompanyParentAndId()
        {
            await _folders.InitIndexes();
            var root = await _folders.CreateFolder(_company, null, "root");
            var child = await _folders.CreateFolder(_company, root.ID, "child");
            // This folder belongs to the other company but has the same parent, so the parent
            // lookup finds it and the company lookup does not.
            var otherCompany = await _folders.CreateFolder(_company + 1, root.ID, "elsewhere");

            // Names are sorted because the order of find results is not fixed.
            Assert.Equal(new[] { "child", "root" }, (await _folders.GetFoldersByCompanyId(_company)).Select(f => f.Name).OrderBy(n => n));
            Assert.Equal(new[] { "child", "elsewhere" }, (await _folders.GetFoldersByParentId(root.ID)).Select(f => f.Name).OrderBy(n => n));
            child.Name = "renamed";
            Assert.True(await _folders.Update(child));
            var stored = await _folders.GetFolderById(child.ID);
            Assert.Equal(("renamed", _company, root.ID), (stored.Name, stored.CompanyId, stored.ParentId));
            Assert.True(await _folders.Delete(otherCompany.ID));
            Assert.Null(await _folders.GetFolderById(otherCompany.ID));
        }

        [Fact]
        public async Task GenericObjectsAreUpsertedByGuidAndFoundByCompany()
        {
            await _objects.InitIndexes();
            var chair = new GenericObjectDB { Uuid = Guid.NewGuid(), Name = "chair", CompanyId = _company, Data = "v 0 0 0" };
            var table = new GenericObjectDB { Uuid = Guid.NewGuid(), Name = "table", CompanyId = _company + 1 };

            // The first Update of a new Uuid inserts through the upsert; the second Update of
            // chair replaces it, so Single sees one record with the new Data.
            Assert.True(await _objects.Update(chair));
            Assert.True(await _objects.Update(table));
            chair.Data = "v 1 1 1";
            Assert.True(await _objects.Update(chair));

            var stored = Assert.Single(await _objects.GetByCompanyId(_company));
            Assert.Equal((chair.Uuid, "v 1 1 1"), (stored.Uuid, stored.Data));
            // The unknown Guid matches nothing, so two objects come back.
            Assert.Equal(new[] { "chair", "table" }, (await _objects.GetItemsByIds(new List<Guid> { chair.Uuid, table.Uuid, Guid.NewGuid() })).Select(o => o.Name).OrderBy(n => n));
            Assert.True(await _objects.Delete(table.Uuid));
            Assert.DoesNotContain(await _objects.GetAllItems(), o => o.Uuid == table.Uuid);
        }

        private async Task<UnitsPresetDB> StorePreset(string masterVersionId, int? version, bool archived = false)
        {
            // A raw preset has a null MasterVersionId and Version; each version points at the raw
            // preset's Uuid.
            var preset = UnitsPresetDB.GetFromUnitsPreset(new UnitsPreset { Uuid = Guid.NewGuid(), CompanyId = _company, MasterVersionId = masterVersionId, Version = version });
            preset.Archived = archived;
            Assert.True(await _presets.Update(preset));
            return preset;
        }

        [Fact]
        public async Task PresetsAreFilteredByPresetFormVersionAndArchive()
        {
            await _presets.InitIndexes();
            var raw = await StorePreset(null, null);
            var first = await StorePreset(raw.Uuid, 1);
            var second = await StorePreset(raw.Uuid, 2);
            var archived = await StorePreset(raw.Uuid, 3, archived: true);
            var otherRaw = await StorePreset(null, null);

            async Task<string[]> Find(string presetId, bool isRaw, int? version, bool isArchived = false)
                => (await _presets.GetByCompanyId(_company, presetId, isRaw, version, isArchived)).Select(p => p.Uuid).OrderBy(i => i).ToArray();
            // Raw presets of the company: raw and otherRaw, while versions and archived records
            // are left out.
            Assert.Equal(new[] { raw.Uuid, otherRaw.Uuid }.OrderBy(i => i), await Find(null, true, null));
            Assert.Equal(new[] { raw.Uuid }, await Find(raw.Uuid, true, null));
            Assert.Equal(new[] { first.Uuid, second.Uuid }.OrderBy(i => i), await Find(raw.Uuid, false, null));
            // The empty presetId adds no preset filter, and version 2 keeps only second.
            Assert.Equal(new[] { second.Uuid }, await Find("", false, 2));
            // Only the archived version 3 matches when archived is true.
            Assert.Equal(new[] { archived.Uuid }, await Find(raw.Uuid, false, null, true));
            Assert.Empty(await _presets.GetByCompanyId(_company + 1, null, true, null, false));

            var stored = Assert.Single(await _presets.GetItemsByIds(new List<string> { first.Uuid }));
            // The stored SolverConfig value survives the round trip.
            Assert.Equal(first.SolverConfig.GetNBestCorners, stored.SolverConfig.GetNBestCorners);
            Assert.True(await _presets.Delete(first.Uuid));
            // The second delete of the same Uuid finds nothing, so it gives false.
            Assert.False(await _presets.Delete(first.Uuid));
        }

        [Fact]
        public async Task MissingFolderIsNotFoundUpdatedOrDeleted()
        {
            // A missing id gives null, and Update and Delete give false without inserting
            // anything.
            Assert.Null(await _folders.GetFolderById("missing"));
            Assert.False(await _folders.Update(new FolderDB { ID = "missing" }));
            Assert.False(await _folders.Delete("missing"));
            Assert.False(await _objects.Delete(Guid.NewGuid()));
        }
    }
}
