/*
 * Declares the async contract for UserSpaceDataDB records keyed by user id, including adding or
 * removing a project id under a given company id for that user.
 */
using System.Threading.Tasks;
using Platform.Nemesis.DAL.Models;

namespace Platform.Nemesis.DAL.Abstraction
{
    public interface IUserSpaceDataNemesis
    {
        Task<UserSpaceDataDB> GetItemById(string userId);

        Task<bool> Update(UserSpaceDataDB item);

        Task<bool> Delete(string userId);
        Task<bool> RemoveProject(string userId, long companyId, string projectId);
        Task<bool> AddProject(string userId, long companyId, string projectId);
    }
}
