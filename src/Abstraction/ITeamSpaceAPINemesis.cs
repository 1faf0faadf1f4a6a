/*
 * Declares the async contract for TeamSpaceDataDB records keyed by a long company id; Create takes
 * a TeamSpaceDataVM and returns the DB form.
 */
using System.Threading.Tasks;
using Platform.Nemesis.DAL.Models;

namespace Platform.Nemesis.DAL.Abstraction
{
    public interface ITeamSpaceAPINemesis
    {
        Task<TeamSpaceDataDB> GetById(long companyId);

        Task<TeamSpaceDataDB> Create(TeamSpaceDataVM teamSpaceData);

        Task<bool> Update(TeamSpaceDataDB item);

        Task<bool> Delete(long companyId);
    }
}
