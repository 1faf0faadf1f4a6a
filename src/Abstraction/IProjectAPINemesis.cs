/*
 * Declares the async contract for ProjectDB records: two index setup steps and filtered, paged
 * listing per user or per company. It also covers creation for a user within a company, migration
 * records keyed by an int, cloning, and storing the last edited option id.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Platform.Nemesis.DAL.Models;

namespace Platform.Nemesis.DAL.Abstraction
{
    public interface IProjectAPINemesis
    {
        Task InitIndexes();
        Task InitIndexes2();
        /// <summary>
        /// Both listing methods take the same filters (favorited flag, status list, search text,
        /// folder id), paging by skip and take, and a sort property name with a DirectionType; the
        /// company variant adds a nullable isOwned filter.
        /// </summary>
        Task<IEnumerable<ProjectDB>> GetItemsByUserID(string userId, bool isFavorited, List<ProjectStatusType> projectStatusTypes, string search, string folderId, int skip, int take, string propName, DirectionType sortingDirection);

        Task<ProjectDB> CreateNewItem(string userId, long companyId);

        Task<IEnumerable<ProjectDB>> GetItemsByCompanyID(long companyId, string userId, bool? isOwned, bool isFavorited, List<ProjectStatusType> projectStatusTypes, string search, string folderId, int skip, int take, string propName, DirectionType sortingDirection);

        /// <summary>
        /// Migration records are fetched and created by an int and use the same ProjectDB type as
        /// ordinary projects.
        /// </summary>
        Task<ProjectDB> GetMigrationRecord(int migrationRecord);

        Task<bool> CreateMigrationRecord(int migrationRecord);

        Task<List<ProjectDB>> GetAllItems();

        Task<List<ProjectDB>> GetItemsByIds(List<string> ids);

        Task<bool> Update(ProjectDB item);

        Task<bool> Delete(string id);

        Task<ProjectDB> Clone(string id, string userId = null, string name = null);

        Task<bool> UpdateLastEditedOption(string id, string optionId);
    }
}
