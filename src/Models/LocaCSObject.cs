/*
 * An entity placed in its own local coordinate system by position, rotation and flip.
 */
using MongoDB.Bson.Serialization.Attributes;

namespace Platform.Nemesis.DAL.Models
{
    /// <summary>
    /// An entity with its own local coordinate system.
    /// </summary>
    [BsonIgnoreExtraElements]
    public class LocaCSObject : EntityObject, ILocalCS
    {
        public Point3DDB Position { get; set; }
        public Rotation3DDB Rotation { get; set; }
        public FlipObject Flip { get; set; }
    }

    [BsonIgnoreExtraElements]
    public sealed class FlipObject : IDeepCopy<FlipObject>
    {
        /// <summary>
        /// The copy holds no data, because FlipObject declares no members.
        /// </summary>
        public FlipObject DeepCopy() => new FlipObject();
    }
}
