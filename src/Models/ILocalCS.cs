/*
 * Contract for objects placed in a local coordinate system through a position, a rotation and a
 * flip setting.
 */
namespace Platform.Nemesis.DAL.Models
{
    public interface ILocalCS
    {
        Point3DDB Position { get; set; }
        Rotation3DDB Rotation { get; set; }
        FlipObject Flip { get; set; }
    }
}
