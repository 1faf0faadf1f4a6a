using System;
using MongoDB.Driver;

namespace Platform.Nemesis.DAL.Tests
{
    /// <summary>
    /// The MongoDB that NEMESIS_MONGO names (stubs/mongod/run.sh sets it); a database a test class.
    /// </summary>
    internal static class TestDatabase
    {
        private static readonly Lazy<MongoClient> Client = new Lazy<MongoClient>(() => new MongoClient(
            Environment.GetEnvironmentVariable("NEMESIS_MONGO")
            ?? throw new InvalidOperationException("NEMESIS_MONGO is not set: run the tests through stubs/mongod/run.sh")));

        public static IMongoDatabase For(string name) => Client.Value.GetDatabase(name);
    }
}
