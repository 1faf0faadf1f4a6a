/*
 * Connects to MongoDB and runs one project through the project, option, map-data and user-space
 * stores, printing each result as JSON. Indexes are created before any write. The project and
 * option are stored first, and only then linked to each other: through the option's MapDataID, the
 * project's Options list and its last edited option. The project is then added to the user's
 * space, found again by a search on its name, and cloned.
 */
using System;
using DesignData.JsonHelper;
using MongoDB.Driver;
using Platform.Nemesis.DAL.Implementation;
using Platform.Nemesis.DAL.Models;

// One ordinary use of the stores: dotnet run --project example [userId] [companyId] [projectName]
var userId = args.Length > 0 ? args[0] : "example-user";
// A second argument that is not a number makes long.Parse throw before any connection is made.
var companyId = args.Length > 1 ? long.Parse(args[1]) : 1001;
var projectName = args.Length > 2 ? args[2] : "Riverside block";

// The NEMESIS_MONGO environment variable picks the server; without it the local default port is
// used.
var database = new MongoClient(Environment.GetEnvironmentVariable("NEMESIS_MONGO") ?? "mongodb://localhost:27017")
    .GetDatabase("nemesis");
var projects = new ProjectAPINemesis(database);
var options = new OptionAPINemesis(database);
var mapData = new MapDataNemesis(database);
var userSpaces = new UserSpaceDataNemesis(database);
await projects.InitIndexes();
await projects.InitIndexes2();
await options.InitIndexes();

void Print(string call, object result) => Console.WriteLine($"{call}: {result.AsJson()}\n");

var project = await projects.CreateNewItem(userId, companyId);
Print("projects.CreateNewItem", project);
project.Name = projectName;
Print("projects.Update (name)", await projects.Update(project));

var option = await options.CreateNewItem(userId, project.ID, "Option A");
Print("options.CreateNewItem", option);
var map = await mapData.CreateNewItem();
Print("mapData.CreateNewItem", map);
option.MapDataID = map.ID;
Print("options.Update (map data)", await options.Update(option));
// The Options list changes only in memory here; the next Update writes it by replacing the whole
// project record.
project.Options.Add(option.ID);
Print("projects.Update (option)", await projects.Update(project));
Print("projects.UpdateLastEditedOption", await projects.UpdateLastEditedOption(project.ID, option.ID));

Print("userSpaces.AddProject", await userSpaces.AddProject(userId, companyId, project.ID));
Print("userSpaces.GetItemById", await userSpaces.GetItemById(userId));

// Only the first word of the name becomes the search, so "Riverside block" searches for
// "Riverside".
var search = projectName.Split(' ')[0];
// No favorite, status or folder filter is applied; the first ten matches are returned, sorted on
// the update-time constant in descending order.
Print($"projects.GetItemsByUserID (search \"{search}\")", await projects.GetItemsByUserID(
    userId, false, null, search, null, 0, 10, ProjectDB.ConstUpdatingTime, DirectionType.Descending));
Print("projects.Clone", await projects.Clone(project.ID, userId, projectName + " (copy)"));
