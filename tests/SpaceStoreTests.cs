/*
 * Runs the team space and user space stores against a live MongoDB database. Team spaces are keyed
 * by company id: a test creates one, reads, updates and deletes it, then expects Update and Delete
 * on the deleted record to return false. User spaces hold a project list and folder tree per
 * company. AddProject and RemoveProject change one company's entry, and RemoveProject also takes
 * the project out of folders. Random company and user ids per test instance keep records apart in
 * the shared database.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Models.Rules;
using MongoDB.Driver;
using Platform.Nemesis.DAL.Implementation;
using Platform.Nemesis.DAL.Models;
using Xunit;

namespace Platform.Nemesis.DAL.Tests
{
    public class SpaceStoreTests
    {
        private static readonly IMongoDatabase Database = TestDatabase.For("spaces");
        private readonly TeamSpaceAPINemesis _teams = new TeamSpaceAPINemesis(Database);
        private readonly UserSpaceDataNemesis _users = new UserSpaceDataNemesis(Database);
        private readonly long _company = Random.Shared.NextInt64(1L << 40, 1L << 50);
        private readonly string _user = Guid.NewGuid().ToString();

        [Fact]
        public async Task TeamSpaceIsCreatedReadUpdatedAndDeleted()
        {
            // Magnetic settings wrap their values in Holder and are read back through Value.
            var magnetics = new MagneticsConfig { PointToPoint = new SnapDistanceData { IsEnabled = Holder<bool>.Create(true), MinDistance = Holder<decimal>.Create(0.25m) } };

            var created = await _teams.Create(new TeamSpaceDataVM { CompanyId = _company, Magnetics = magnetics, Constants = new MassingConstants(), LastEditUserId = _user });

            var stored = await _teams.GetById(_company);
            // The decimal 0.25 and the flag must come back from storage unchanged.
            Assert.Equal((_user, 0.25m, true), (stored.LastEditUserId, stored.Magnetics.PointToPoint.MinDistance.Value, stored.Magnetics.PointToPoint.IsEnabled.Value));
            Assert.NotNull(stored.Constants);
            // The stored update time equals the creation time returned by Create, within a
            // millisecond.
            Assert.Equal(created.CreationTime, stored.UpdatingTime, TimeSpan.FromMilliseconds(1));
            stored.LastEditUserId = "someone";
            Assert.True(await _teams.Update(stored));
            Assert.Equal("someone", (await _teams.GetById(_company)).LastEditUserId);
            Assert.True(await _teams.Delete(_company));
            Assert.Null(await _teams.GetById(_company));
            Assert.False(await _teams.Update(stored));
            Assert.False(await _teams.Delete(_company));
        }

        [Fact]
        public async Task UserSpaceKeepsProjectsPerCompany()
        {
            // The first AddProject creates the user's space; each company gets its own entry.
            Assert.True(await _users.AddProject(_user, _company, "p1"));
            Assert.True(await _users.AddProject(_user, _company, "p2"));
            Assert.True(await _users.AddProject(_user, _company + 1, "p3"));
            var space = await _users.GetItemById(_user);
            space.Companies.Single(c => c.CompanyId == _company).ProjectManagement.Folders = new List<Folder>
            {
                new Folder { FolderId = "f", Projects = new List<string> { "p1", "p2" }, Folders = new List<Folder>() }
            };
            // Update writes the whole space back, folder tree included.
            Assert.True(await _users.Update(space));

            Assert.True(await _users.RemoveProject(_user, _company, "p1"));

            var companies = (await _users.GetItemById(_user)).Companies.ToDictionary(c => c.CompanyId, c => c.ProjectManagement);
            Assert.Equal(new[] { "p2" }, companies[_company].Projects);
            // RemoveProject takes p1 out of the company's folder as well as its project list.
            Assert.Equal(new[] { "p2" }, Assert.Single(companies[_company].Folders).Projects);
            // The other company's entry is left untouched.
            Assert.Equal(new[] { "p3" }, companies[_company + 1].Projects);
            Assert.True(await _users.Delete(_user));
            Assert.Null(await _users.GetItemById(_user));
        }

        [Fact]
        public async Task ProjectIsNotRemovedWhereThereIsNoSpace()
        {
            // With no space stored, RemoveProject reports false and does not create one.
            Assert.False(await _users.RemoveProject(_user, _company, "p1"));
            Assert.Null(await _users.GetItemById(_user));
            await _users.AddProject(_user, _company, "p1");
            // A company with no entry in the space also gives false.
            Assert.False(await _users.RemoveProject(_user, _company + 1, "p1"));
            Assert.False(await _users.Delete("missing"));
        }
    }
}
