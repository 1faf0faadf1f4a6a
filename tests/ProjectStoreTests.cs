/*
 * Runs the project store against a live MongoDB database. It covers creation, listing by user and
 * by company with filters, sorting and paging, cloning, updating a single field, migration records
 * and deletion. Each test instance gets a fresh user GUID and a random company id, so listings see
 * only that test's projects even though all tests share the projects database. Create stores a
 * project with a chosen name, flags, folder and times, then writes it back with Update. ByUser
 * fixes the user and passes the listing parameters through; its defaults set no filter, take the
 * first ten and sort ascending by ProjectDB.ConstName.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Models.Rules;
using Platform.Nemesis.DAL.Implementation;
using Platform.Nemesis.DAL.Models;
using Xunit;

namespace Platform.Nemesis.DAL.Tests
{
    public class ProjectStoreTests
    {
        private readonly ProjectAPINemesis _store = new ProjectAPINemesis(TestDatabase.For("projects"));
        private readonly string _user = Guid.NewGuid().ToString();
        /// <summary>
        /// Ids from 2^40 up to 2^50 lie beyond the int range, so the company id round trip needs
        /// the full long.
        /// </summary>
        private readonly long _company = Random.Shared.NextInt64(1L << 40, 1L << 50);

        private async Task<ProjectDB> Create(string name, string userId = null, int day = 1, bool favorite = false, ProjectStatusType status = ProjectStatusType.Active, string folderId = null)
        {
            var project = await _store.CreateNewItem(userId ?? _user, _company);
            project.Name = name;
            project.Favorite = favorite;
            project.Status = status;
            project.FolderId = folderId;
            project.CreationTime = new DateTime(2026, 1, day, 0, 0, 0, DateTimeKind.Utc);
            // Update time falls on creation day plus (10 - 2 × day) days, which gives days 9, 8
            // and 7 for creation days 1, 2 and 3. Ordering by update time therefore reverses
            // creation order.
            project.UpdatingTime = project.CreationTime.AddDays(10 - 2 * day);
            // A failed write stops the test here, during setup.
            Assert.True(await _store.Update(project));
            return project;
        }

        private async Task<string[]> ByUser(bool isFavorited = false, List<ProjectStatusType> statuses = null, string search = null, string folderId = null, int skip = 0, int take = 10, string propName = ProjectDB.ConstName, DirectionType direction = DirectionType.Ascending)
            => (await _store.GetItemsByUserID(_user, isFavorited, statuses, search, folderId, skip, take, propName, direction)).Select(p => p.Name).ToArray();

        [Fact]
        public async Task CreatedProjectIsStoredForItsOwner()
        {
            // Both index setups run before this test's first write.
            await _store.InitIndexes();
            await _store.InitIndexes2();
            var project = await _store.CreateNewItem(_user, _company);

            var stored = Assert.Single(await _store.GetItemsByIds(new List<string> { project.ID }));
            Assert.Equal(_user, stored.LastEditUserId);
            Assert.Equal(_company, stored.CompanyId);
            // The millisecond tolerance allows for MongoDB dates, which hold no finer precision.
            Assert.Equal(project.CreationTime, stored.UpdatingTime, TimeSpan.FromMilliseconds(1));
            Assert.Contains(await _store.GetAllItems(), p => p.ID == project.ID);
        }

        [Fact]
        public async Task UserListingFiltersOrdersAndPages()
        {
            await Create("Alpha tower", day: 1, favorite: true, folderId: "f1");
            await Create("beta (old)", day: 2, status: ProjectStatusType.Archived);
            await Create("Gamma", day: 3, favorite: true, folderId: "f1");
            // This project has the same company but another owner, so it never appears in this
            // user's listings.
            await Create("someone else's", userId: "other");

            Assert.Equal(new[] { "Alpha tower", "Gamma" }, await ByUser(isFavorited: true));
            Assert.Equal(new[] { "beta (old)" }, await ByUser(statuses: new List<ProjectStatusType> { ProjectStatusType.Archived }));
            // Search matches a substring case-insensitively and reads the parentheses literally,
            // so A (O finds beta (old).
            Assert.Equal(new[] { "beta (old)" }, await ByUser(search: "A (O"));
            // The dot and star are literal as well, and no name contains a.*, so nothing matches.
            Assert.Empty(await ByUser(search: "a.*"));
            Assert.Equal(new[] { "Alpha tower", "Gamma" }, await ByUser(folderId: "f1"));
            // Creation time descending gives days 3, 2, 1. The archived project is listed because
            // statuses is null.
            Assert.Equal(new[] { "Gamma", "beta (old)", "Alpha tower" }, await ByUser(propName: "CreationTime", direction: DirectionType.Descending));
            // The result matches ascending update time, days 7, 8, 9: Gamma, beta (old), Alpha
            // tower.
            Assert.Equal(new[] { "Gamma", "beta (old)", "Alpha tower" }, await ByUser(propName: "anything"));
            // Sorting by name is ordinal, so upper case comes first: Alpha tower, Gamma, beta
            // (old). Skipping one and taking one leaves Gamma.
            Assert.Equal(new[] { "Gamma" }, await ByUser(skip: 1, take: 1));
        }

        [Fact]
        public async Task EmptyFiltersKeepEveryProjectOfTheUser()
        {
            await Create("a");
            await Create("b", status: ProjectStatusType.Archived);

            // An empty status list, empty search and empty folder id each act as no filter, so the
            // archived b is listed.
            Assert.Equal(new[] { "a", "b" }, await ByUser(statuses: new List<ProjectStatusType>(), search: "", folderId: ""));
        }

        [Fact]
        public async Task CompanyListingSeparatesOwnedProjects()
        {
            await Create("mine");
            await Create("theirs", userId: "other");

            // isOwned true keeps this user's projects in the company, false keeps the others'
            // projects, and null keeps both.
            async Task<string[]> ByCompany(bool? isOwned) => (await _store.GetItemsByCompanyID(_company, _user, isOwned, false, null, null, null, 0, 10, ProjectDB.ConstName, DirectionType.Ascending)).Select(p => p.Name).ToArray();
            Assert.Equal(new[] { "mine" }, await ByCompany(true));
            Assert.Equal(new[] { "theirs" }, await ByCompany(false));
            Assert.Equal(new[] { "mine", "theirs" }, await ByCompany(null));
        }

        [Fact]
        public async Task CloneIsANewProjectOfTheNewOwner()
        {
            var source = await Create("source");
            source.Spaces = new MassingConstants();
            // A created project already has a non-null Options list, so Add works directly.
            source.Options.Add("option-1");
            await _store.Update(source);

            var clone = await _store.Clone(source.ID, "new-owner", "copy");

            var stored = Assert.Single(await _store.GetItemsByIds(new List<string> { clone.ID }));
            Assert.NotEqual(source.ID, stored.ID);
            // The new owner becomes both owner and last editor.
            Assert.Equal(("new-owner", "new-owner", "copy"), (stored.UserId, stored.LastEditUserId, stored.Name));
            Assert.Equal(new[] { "option-1" }, stored.Options);
            Assert.NotNull(stored.Spaces);
            // The clone gets a new creation time rather than the creation day set on the source.
            Assert.True(stored.CreationTime > source.CreationTime);
            // Without a new name, the clone keeps the source's name.
            Assert.Equal("source", (await _store.Clone(source.ID)).Name);
            Assert.Null(await _store.Clone("missing"));
        }

        [Fact]
        public async Task LastEditedOptionIsSetAlone()
        {
            var project = await Create("p");

            // Returns true for an existing project and false for a missing id.
            Assert.True(await _store.UpdateLastEditedOption(project.ID, "option-2"));
            Assert.False(await _store.UpdateLastEditedOption("missing", "option-2"));

            var stored = Assert.Single(await _store.GetItemsByIds(new List<string> { project.ID }));
            // Only LastUpdatedOptionId changes; the name stays as stored.
            Assert.Equal(("option-2", "p"), (stored.LastUpdatedOptionId, stored.Name));
        }

        [Fact]
        public async Task MigrationNumberIsStoredOnceAndListedNowhere()
        {
            var number = Random.Shared.Next();

            // A random number keeps separate runs from finding each other's records.
            Assert.Null(await _store.GetMigrationRecord(number));
            Assert.True(await _store.CreateMigrationRecord(number));
            // A second record for the same number is refused.
            Assert.False(await _store.CreateMigrationRecord(number));

            var record = await _store.GetMigrationRecord(number);
            Assert.Equal(number, record.Version);
            // The record carries no user or company.
            Assert.Null(record.UserId);
            Assert.Null(record.CompanyId);
        }

        [Fact]
        public async Task MissingProjectIsNeitherUpdatedNorDeleted()
        {
            var project = await Create("p");

            // Update of an id not stored reports false, and Delete does the same.
            Assert.False(await _store.Update(new ProjectDB { ID = "missing" }));
            Assert.False(await _store.Delete("missing"));
            Assert.True(await _store.Delete(project.ID));
            // After deletion, the id reads back as no record.
            Assert.Empty(await _store.GetItemsByIds(new List<string> { project.ID }));
        }
    }
}
