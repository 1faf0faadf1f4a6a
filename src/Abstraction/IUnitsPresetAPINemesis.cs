/*
 * Declares the async contract for UnitsPresetDB records. Besides listing all records or by string
 * ids, GetByCompanyId narrows by preset id, a raw flag, an optional version and an archived flag.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Platform.Nemesis.DAL.Models;

namespace Platform.Nemesis.DAL.Abstraction
{
    public interface IUnitsPresetAPINemesis
    {
        Task InitIndexes();
        Task<IEnumerable<UnitsPresetDB>> GetAllItems();
        Task<IEnumerable<UnitsPresetDB>> GetItemsByIds(List<string> ids);
        Task<IEnumerable<UnitsPresetDB>> GetByCompanyId(long companyId, string presetId, bool isRaw, int? version, bool archived);
        Task<bool> Update(UnitsPresetDB item);
        Task<bool> Delete(string id);
    }
}
