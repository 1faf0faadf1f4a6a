/*
 * Declares the async contract for OptionDB records, which can be listed by project id. Creation
 * and cloning both take a userId. Clone also takes a new name and a new project id, so the copy
 * can be placed under a different project.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Platform.Nemesis.DAL.Models;

namespace Platform.Nemesis.DAL.Abstraction
{
    public interface IOptionAPINemesis
    {
        Task InitIndexes();
        Task<OptionDB> CreateNewItem(string userId, string projectId, string name = null);

        Task<OptionDB> Clone(string userId, string id, string newName, string newProjectId);

        Task<List<OptionDB>> GetItemsByProjectID(string id);

        Task<List<OptionDB>> GetAllItems();

        Task<List<OptionDB>> GetItemsByIds(List<string> ids);

        Task<bool> Update(OptionDB item);

        Task<bool> Delete(string id);
    }
}
