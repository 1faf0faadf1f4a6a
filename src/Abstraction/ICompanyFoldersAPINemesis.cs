/*
 * Declares the async contract for FolderDB records: index setup, lookup by string id, by long
 * company id or by parent id, creation of a named folder under a parent, and update and delete
 * that return a bool.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Platform.Nemesis.DAL.Models;

namespace Platform.Nemesis.DAL.Abstraction
{
    public interface ICompanyFoldersAPINemesis
    {
        Task InitIndexes();
        Task<FolderDB> GetFolderById(string id);
        Task<IEnumerable<FolderDB>> GetFoldersByCompanyId(long companyId);
        Task<IEnumerable<FolderDB>> GetFoldersByParentId(string parentId);
        Task<FolderDB> CreateFolder(long companyId, string parentId, string name);
        Task<bool> Update(FolderDB item);
        Task<bool> Delete(string id);
    }
}
