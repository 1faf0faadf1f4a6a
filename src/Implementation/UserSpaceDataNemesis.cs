/*
 * Keeps one space record per user in UserSpaces, keyed by user id, with a list of company parts,
 * each holding projects. AddProject and RemoveProject read the record, change it in memory and
 * write it back whole. The write is an upsert, so the first project creates the record.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MongoDB.Driver;
using Platform.Nemesis.DAL.Abstraction;
using Platform.Nemesis.DAL.Models;

namespace Platform.Nemesis.DAL.Implementation
{
    public sealed class UserSpaceDataNemesis : MongoStore<UserSpaceDataDB, string>, IUserSpaceDataNemesis
    {
        public UserSpaceDataNemesis(IMongoDatabase database) : base(database, "UserSpaces") { }

        /// <summary>
        /// The user id is the record's _id.
        /// </summary>
        public Task<UserSpaceDataDB> GetItemById(string userId) => GetOne(userId);

        /// <summary>
        /// There is no create: a user's first space is inserted.
        /// </summary>
        public Task<bool> Update(UserSpaceDataDB item) => Replace(item.UserId, item, upsert: true);

        /// <summary>
        /// Starts the user's space and the company's part of it when they are missing.
        /// </summary>
        public async Task<bool> AddProject(string userId, long companyId, string projectId)
        {
            // A missing space is built in memory only; the upsert in Update inserts it.
            var space = await GetOne(userId) ?? new UserSpaceDataDB { UserId = userId };
            if (space.Companies == null)
                space.Companies = new List<CompanySpaceDataDB>();
            // Companies are found by CompanyId, and the first match is used.
            var company = space.Companies.FirstOrDefault(c => c.CompanyId == companyId);
            if (company == null)
            {
                company = new CompanySpaceDataDB { CompanyId = companyId };
                space.Companies.Add(company);
            }
            // The project is added through CompanySpaceDataDB.AddProject before the whole space is
            // written back.
            company.AddProject(projectId);
            return await Update(space);
        }

        public async Task<bool> RemoveProject(string userId, long companyId, string projectId)
        {
            // A missing space, company list or company part gives false with no write.
            var space = await GetOne(userId);
            var company = space?.Companies?.FirstOrDefault(c => c.CompanyId == companyId);
            if (company == null)
                return false;
            company.DeleteProject(projectId);
            return await Update(space);
        }
    }
}
