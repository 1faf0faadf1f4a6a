/*
 * Declares the async contract for OptionMapDataDB records, shaped like IMapDataNemesis:
 * parameterless creation, listing all records or by string ids, update and delete that return a
 * bool, and clone with an optional name.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Platform.Nemesis.DAL.Models;

namespace Platform.Nemesis.DAL.Abstraction
{
    public interface IOptionMapDataNemesis
    {
        Task<OptionMapDataDB> CreateNewItem();

        Task<List<OptionMapDataDB>> GetAllItems();

        Task<List<OptionMapDataDB>> GetItemsByIds(List<string> ids);

        Task<bool> Update(OptionMapDataDB item);

        Task<bool> Delete(string id);
        Task<OptionMapDataDB> Clone(string id, string name = null);
    }
}
