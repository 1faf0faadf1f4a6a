/*
 * Declares the async contract for GenericObjectDB records. Unlike the string-keyed stores beside
 * it, these are addressed by Guid for batch lookup and delete, and can also be listed by company
 * id.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Platform.Nemesis.DAL.Models;

namespace Platform.Nemesis.DAL.Abstraction
{
    public interface IGenericObjectAPINemesis
    {
        Task InitIndexes();
        Task<IEnumerable<GenericObjectDB>> GetAllItems();
        Task<IEnumerable<GenericObjectDB>> GetItemsByIds(List<Guid> ids);
        Task<IEnumerable<GenericObjectDB>> GetByCompanyId(long companyId);
        Task<bool> Update(GenericObjectDB item);
        Task<bool> Delete(Guid id);
    }
}
