/*
 * Declares the async contract for MapDataDB records: creation with no arguments, listing all
 * records or by string ids, update and delete with a bool result, and cloning with an optional new
 * name.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Platform.Nemesis.DAL.Models;

namespace Platform.Nemesis.DAL.Abstraction
{
    public interface IMapDataNemesis
    {
        Task<MapDataDB> CreateNewItem();

        Task<List<MapDataDB>> GetAllItems();

        Task<List<MapDataDB>> GetItemsByIds(List<string> ids);

        Task<bool> Update(MapDataDB item);

        Task<bool> Delete(string id);
        Task<MapDataDB> Clone(string id, string name = null);
    }
}
