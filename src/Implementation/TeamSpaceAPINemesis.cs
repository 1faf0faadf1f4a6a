/*
 * Stores one team space record per company in TeamSpaces, keyed by the long company id. A record
 * is built from a view model, reread by company and replaced whole.
 */
using System;
using System.Threading.Tasks;
using MongoDB.Driver;
using Platform.Nemesis.DAL.Abstraction;
using Platform.Nemesis.DAL.Models;

namespace Platform.Nemesis.DAL.Implementation
{
    public sealed class TeamSpaceAPINemesis : MongoStore<TeamSpaceDataDB, long>, ITeamSpaceAPINemesis
    {
        public TeamSpaceAPINemesis(IMongoDatabase database) : base(database, "TeamSpaces") { }

        /// <summary>
        /// The company id is the record's _id.
        /// </summary>
        public Task<TeamSpaceDataDB> GetById(long companyId) => GetOne(companyId);

        public Task<TeamSpaceDataDB> Create(TeamSpaceDataVM teamSpaceData)
        {
            var now = DateTime.UtcNow;
            // Magnetics and Constants are deep-copied so the stored record shares no objects with
            // the view model; a null part stays null.
            return Insert(new TeamSpaceDataDB
            {
                CompanyId = teamSpaceData.CompanyId,
                Magnetics = teamSpaceData.Magnetics?.DeepCopy(),
                Constants = teamSpaceData.Constants?.DeepCopy(),
                LastEditUserId = teamSpaceData.LastEditUserId,
                CreationTime = now,
                UpdatingTime = now
            });
        }

        /// <summary>
        /// There is no upsert, so updating a company that has no record gives false.
        /// </summary>
        public Task<bool> Update(TeamSpaceDataDB item) => Replace(item.CompanyId, item);
    }
}
