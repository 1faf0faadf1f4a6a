/*
 * Checks model rules that need no database: building a stored preset from a units preset, keeping
 * rooms a preset already has, making versioned file names and storage keys, storing user data as
 * JSON text, pruning folder trees against live project ids, and deep copies. Each test builds its
 * input in memory, calls one method and asserts on the result. The tests share no state and can
 * run in any order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Models.Rules;
using Platform.Nemesis.DAL.Models;
using Xunit;

namespace Platform.Nemesis.DAL.Tests
{
    public class ModelRulesTests
    {
        [Fact]
        public void StoredPresetIsBuiltWithRoomsFromItsUnits()
        {
            // Two units name a kitchen and the third has no body, so the input has both duplicate
            // labels and a unit with nothing to read.
            var preset = new UnitsPreset
            {
                Uuid = Guid.NewGuid(),
                CompanyId = 42,
                Units = new List<UnitDefinition>
                {
                    new UnitDefinition { Body = new UnitBody { Rooms = new List<UnitRoomDef> { new UnitRoomDef { Label = "kitchen" }, new UnitRoomDef { Label = "bath" } } } },
                    new UnitDefinition { Body = new UnitBody { Rooms = new List<UnitRoomDef> { new UnitRoomDef { Label = "kitchen" } } } },
                    new UnitDefinition()
                }
            };

            var stored = UnitsPresetDB.GetFromUnitsPreset(preset);

            // Rooms come out as the distinct labels in first-seen order. The first unit gives
            // kitchen and bath, the second kitchen is dropped, and the bodyless unit adds nothing
            // without failing the build.
            Assert.Equal(new[] { "kitchen", "bath" }, stored.Rooms.Select(r => r.Type));
            // Tags must be filled on every stored unit, including the one built with no body.
            Assert.All(stored.Units, u => Assert.NotNull(u.Tags));
            Assert.Equal(preset.GetId(), stored.Uuid);
            // A new stored preset is its own master version, so both ids equal the source preset's
            // id.
            Assert.Equal(preset.GetId(), stored.MasterVersionId);
            Assert.Equal(PuzzleSolverConfig.GetDefault().MaxInterPathNum, stored.SolverConfig.MaxInterPathNum);
            // Creation and update stamps are set together, so a new record starts with them equal.
            Assert.Equal(stored.CreationTime, stored.UpdatingTime);
        }

        [Fact]
        public void PresetKeepsRoomsItAlreadyHas()
        {
            var rooms = new List<BaseMassingConstant> { new BaseMassingConstant { Type = "hall" } };
            var preset = new UnitsPreset
            {
                Rooms = rooms,
                Units = new List<UnitDefinition> { new UnitDefinition { Body = new UnitBody { Rooms = new List<UnitRoomDef> { new UnitRoomDef { Label = "kitchen" } } } } }
            };

            // The unit's kitchen must not be merged into rooms the preset already holds.
            preset.InitRooms();

            // The check is for the same object, not just an equal one: the existing list is left
            // in place rather than rebuilt.
            Assert.Same(rooms, preset.Rooms);
            Assert.Equal("hall", Assert.Single(preset.Rooms).Type);
        }

        [Fact]
        public void VersionedFileNamesKeepFolderDots()
        {
            // With the flag set, the number is padded to three digits after a v and placed before
            // the extension. Without it, the number goes unpadded inside R[...].
            Assert.Equal("plan.v007.rvt", UnitsPresetDB.GetRenamedFileName("plan.rvt", 7, true));
            Assert.Equal("plan.R[7].rvt", UnitsPresetDB.GetRenamedFileName("plan.rvt", 7, false));
            // A number wider than three digits keeps every digit. A name with no extension gets
            // the suffix at its end, even though a folder in the path contains a dot.
            Assert.Equal("a/b.c/file.v1234", UnitsPresetDB.GetRenamedFileName("a/b.c/file", 1234, true));
            // Backslash paths follow the same rule, so only the last segment's extension counts.
            Assert.Equal(@"a\b.c\plan.v001.rvt", UnitsPresetDB.GetRenamedFileName(@"a\b.c\plan.rvt", 1, true));
            // The storage key joins prefix, company id and file name with forward slashes.
            Assert.Equal("presets/42/plan.rvt", UnitsPresetDB.GetFileKey("presets", 42, "plan.rvt"));
        }

        [Fact]
        public void UserDataIsStoredAsJsonAndReadsBackEqual()
        {
            var project = ProjectDB.CreateProject("u1", 1);
            project.UserData = new Dictionary<string, object> { ["text"] = "2020-01-01T00:00:00", ["number"] = 5 };
            project.AddUserDataObject("number", 7.5);
            project.AddUserDataObject("list", new[] { 1, 2 });

            // _userData holds JSON text, so a string value is stored quoted.
            Assert.Equal("\"2020-01-01T00:00:00\"", project._userData["text"]);
            // Reading back yields the original string; date-like text is not turned into a date.
            Assert.Equal("2020-01-01T00:00:00", project.UserData["text"]);
            // AddUserDataObject replaces the value already set through UserData for that key, so 5
            // becomes 7.5.
            Assert.Equal(7.5, project.UserData["number"]);
            // Arrays are serialised compactly, with no spaces.
            Assert.Equal("[1,2]", project._userData["list"]);
        }

        [Fact]
        public void CleaningFoldersRemovesEmptiedLeavesWithNoSubfolderList()
        {
            var root = new Folder
            {
                Projects = new List<string> { "p1", "gone" },
                Folders = new List<Folder>
                {
                    new Folder { FolderId = "kept", Projects = new List<string> { "p1" } },
                    new Folder { FolderId = "emptied", Projects = new List<string> { "gone" } }
                }
            };

            // Only p1 is live, so gone is dropped from each project list. The folder left with no
            // projects and no subfolder list is removed, and kept survives because it still holds
            // p1.
            root.CleanFolders(new List<string> { "p1" });

            Assert.Equal(new[] { "p1" }, root.Projects);
            Assert.Equal("kept", Assert.Single(root.Folders).FolderId);
        }

        [Fact]
        public void DeepCopiesKeepMassingConstantsContextFlagAndSolverConfig()
        {
            var project = new ProjectDB { Spaces = new MassingConstants() };
            var mapData = new MapDataDB { IsContextFailed = true };
            var preset = new UnitsPresetDB { SolverConfig = new PuzzleSolverConfig { GetNFirstPaths = 3 } };

            var projectCopy = project.DeepCopy();
            var presetCopy = preset.DeepCopy();

            Assert.NotNull(projectCopy.Spaces);
            // The project copy must hold its own MassingConstants instance rather than share the
            // source's.
            Assert.NotSame(project.Spaces, projectCopy.Spaces);
            Assert.True(mapData.DeepCopy().IsContextFailed);
            Assert.Equal(3, presetCopy.SolverConfig.GetNFirstPaths);
            // SolverConfig is copied into a new object that keeps GetNFirstPaths at 3.
            Assert.NotSame(preset.SolverConfig, presetCopy.SolverConfig);
        }
    }
}
