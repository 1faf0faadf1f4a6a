/*
 * Sort order for listings, with Ascending stored as 0 and Descending as 1.
 */
namespace Platform.Nemesis.DAL.Models
{
    public enum DirectionType
    {
        Ascending = 0,
        Descending = 1
    }
}
