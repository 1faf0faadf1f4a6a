/*
 * Runs the options, map data and option map data stores against one live MongoDB database. It
 * checks that records survive create, update, clone, list and delete. All stores use the database
 * shared by every test in the class, so tests keep apart by using fresh GUIDs or ids returned by
 * the stores. Tower builds a building with position, rotation and a long in user data. AssertTower
 * checks each of these after a write and a read, which catches fields lost or retyped by
 * serialisation. Missing ids are expected to yield null or false, not an exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MongoDB.Driver;
using Platform.Nemesis.DAL.Implementation;
using Platform.Nemesis.DAL.Models;
using Xunit;

namespace Platform.Nemesis.DAL.Tests
{
    public class OptionAndMapDataStoreTests
    {
        /// <summary>
        /// Static, so every test instance of the class reuses one database handle from
        /// TestDatabase.
        /// </summary>
        private static readonly IMongoDatabase Database = TestDatabase.For("options");
        private readonly OptionAPINemesis _options = new OptionAPINemesis(Database);
        private readonly MapDataNemesis _mapData = new MapDataNemesis(Database);
        private readonly OptionMapDataNemesis _optionMapData = new OptionMapDataNemesis(Database);

        private static Building Tower() => new Building
        {
            Uuid = Guid.NewGuid(),
            Name = "tower",
            Position = new Point3DDB { X = 1, Y = 2, Z = 3 },
            Rotation = new Rotation3DDB { Order = Rotation3DDB.DefaultOrder, Z = 0.5 },
            UserData = new Dictionary<string, object> { ["floors"] = 12L }
        };

        private static void AssertTower(Building building)
        {
            Assert.Equal("tower", building.Name);
            Assert.Equal(new Point3DDB { X = 1, Y = 2, Z = 3 }, building.Position);
            // Only Order and Z of the rotation are compared; the other angles are not checked.
            Assert.Equal((Rotation3DDB.DefaultOrder, 0.5), (building.Rotation.Order, building.Rotation.Z));
            // The boxed value must be a long 12; an int or double 12 read back would not compare
            // equal.
            Assert.Equal(12L, building.UserData["floors"]);
        }

        [Fact]
        public async Task OptionsAreCreatedListedByProjectClonedUpdatedAndDeleted()
        {
            await _options.InitIndexes();
            // A fresh project id keeps records left by other runs out of the listing by project.
            var project = Guid.NewGuid().ToString();
            var first = await _options.CreateNewItem("u1", project, "first");
            // Without a name argument, the option is created with a null name.
            var unnamed = await _options.CreateNewItem("u1", project);

            first.Buildings = new List<Building> { Tower() };
            first.Preview = new byte[] { 1, 2, 3 };
            // Update reports true when a stored record with that id was replaced. The preview and
            // building are written first so that the clones copy them.
            Assert.True(await _options.Update(first));
            // This clone takes a new owner, name and project, so it is not listed under the source
            // project.
            var clone = await _options.Clone("u2", first.ID, "copy", "other-project");
            // Null name and project keep the source's name and project, so this clone is listed
            // with the source.
            var sameName = await _options.Clone("u2", first.ID, null, null);

            // Both sides are sorted by id because only membership is checked, not listing order.
            Assert.Equal(new[] { first.ID, unnamed.ID, sameName.ID }.OrderBy(i => i), (await _options.GetItemsByProjectID(project)).Select(o => o.ID).OrderBy(i => i));
            var stored = Assert.Single(await _options.GetItemsByIds(new List<string> { clone.ID }));
            // The cloning user becomes LastEditUserId of the copy.
            Assert.Equal(("other-project", "copy", "u2"), (stored.ProjectId, stored.Name, stored.LastEditUserId));
            Assert.Equal(new byte[] { 1, 2, 3 }, stored.Preview);
            AssertTower(Assert.Single(stored.Buildings));
            Assert.Equal("first", sameName.Name);
            Assert.Null(unnamed.Name);
            Assert.True(await _options.Delete(first.ID));
            // After deletion the option is also absent from the full listing.
            Assert.DoesNotContain(await _options.GetAllItems(), o => o.ID == first.ID);
        }

        [Fact]
        public async Task MapDataKeepsImageBuildingsAndContextFlagThroughTheStore()
        {
            var mapData = await _mapData.CreateNewItem();
            mapData.MapImage = new byte[] { 0, 255, 7 };
            mapData.Buildings3D = new List<Building> { Tower() };
            mapData.IsContextFailed = true;
            Assert.True(await _mapData.Update(mapData));

            // For this clone only a new id is asserted; the second argument has no checked effect.
            var clone = await _mapData.Clone(mapData.ID, "ignored");

            var stored = Assert.Single(await _mapData.GetItemsByIds(new List<string> { clone.ID }));
            Assert.NotEqual(mapData.ID, stored.ID);
            Assert.Equal(new byte[] { 0, 255, 7 }, stored.MapImage);
            Assert.True(stored.IsContextFailed);
            AssertTower(Assert.Single(stored.Buildings3D));
            Assert.True(await _mapData.Delete(mapData.ID));
            // Deleting the source leaves the clone, so a query for both ids returns one record.
            Assert.Single(await _mapData.GetItemsByIds(new List<string> { mapData.ID, clone.ID }));
        }

        [Fact]
        public async Task OptionMapDataKeepsBuildingsAndContourThroughTheStore()
        {
            var mapData = await _optionMapData.CreateNewItem();
            // A new record reads back with an empty, non-null Buildings3D list, which is why Add
            // works on it without first setting a list.
            Assert.Empty(Assert.Single(await _optionMapData.GetItemsByIds(new List<string> { mapData.ID })).Buildings3D);
            mapData.Buildings3D.Add(Tower());
            // SiteContour is likewise ready for Add on a new record.
            mapData.SiteContour.Add(new Point2DDB { X = 4, Y = 5 });
            Assert.True(await _optionMapData.Update(mapData));

            var clone = await _optionMapData.Clone(mapData.ID);

            var stored = Assert.Single(await _optionMapData.GetItemsByIds(new List<string> { clone.ID }));
            AssertTower(Assert.Single(stored.Buildings3D));
            Assert.Equal(new Point2DDB { X = 4, Y = 5 }, Assert.Single(stored.SiteContour));
            Assert.True(await _optionMapData.Delete(clone.ID));
            // Deleting the clone leaves the source in place.
            Assert.Contains(await _optionMapData.GetAllItems(), m => m.ID == mapData.ID);
        }

        [Fact]
        public async Task MissingRecordsAreNotClonedUpdatedOrDeleted()
        {
            // For an id not stored, each store returns null from Clone and false from Update and
            // Delete.
            Assert.Null(await _options.Clone("u1", "missing", "copy", "p"));
            Assert.Null(await _mapData.Clone("missing"));
            Assert.Null(await _optionMapData.Clone("missing"));
            Assert.False(await _options.Update(new OptionDB { ID = "missing" }));
            Assert.False(await _mapData.Update(new MapDataDB { ID = "missing" }));
            Assert.False(await _optionMapData.Update(new OptionMapDataDB { ID = "missing" }));
            Assert.False(await _options.Delete("missing"));
            Assert.False(await _mapData.Delete("missing"));
            Assert.False(await _optionMapData.Delete("missing"));
        }
    }
}
