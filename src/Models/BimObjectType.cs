/*
 * Two kinds of BIM object, with implicit values Modular = 0 and Ifc = 1.
 */
namespace Platform.Nemesis.DAL.Models
{
    public enum BimObjectType
    {
        Modular,
        Ifc
    }
}
