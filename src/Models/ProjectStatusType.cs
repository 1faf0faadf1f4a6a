/*
 * Project status; Unknown (0) is also what an unset field of this type holds, followed by Active
 * (1) and Archived (2).
 */
namespace Platform.Nemesis.DAL.Models
{
    public enum ProjectStatusType
    {
        Unknown = 0,
        Active,
        Archived
    }
}
