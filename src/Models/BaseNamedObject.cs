/*
 * Holds the base of named scene objects, placed by Position and Rotation, and Building, which adds
 * no fields. Each class has its own DeepCopy, so a copy keeps its runtime type when it is called
 * on that type.
 */
using MongoDB.Bson.Serialization.Attributes;
using System.Linq;

namespace Platform.Nemesis.DAL.Models
{
    /// <summary>
    /// A named object placed in the scene by Position and Rotation, the base of buildings, blocks
    /// and floors.
    /// </summary>
    [BsonIgnoreExtraElements]
    public class BaseNamedObject : SimpleNamedObject, IDeepCopy<BaseNamedObject>
    {
        public Point3DDB Position { get; set; }
        public Rotation3DDB Rotation { get; set; }

        /// <summary>
        /// `new` hides the base DeepCopy. Position and Rotation are copied by their DeepCopy and
        /// UserData is put in a new dictionary with the same values; null parts stay null.
        /// </summary>
        public new BaseNamedObject DeepCopy() => new BaseNamedObject
        {
            Uuid = Uuid,
            Name = Name,
            Position = Position?.DeepCopy(),
            Rotation = Rotation?.DeepCopy(),
            UserData = UserData?.ToDictionary(p => p.Key, p => p.Value)
        };
    }

    [BsonIgnoreExtraElements]
    public sealed class Building : BaseNamedObject, IDeepCopy<Building>
    {
        /// <summary>
        /// The same copy is repeated so the result is a Building; called through a BaseNamedObject
        /// reference, the base copy runs and returns a BaseNamedObject.
        /// </summary>
        public new Building DeepCopy() => new Building
        {
            Uuid = Uuid,
            Name = Name,
            Position = Position?.DeepCopy(),
            Rotation = Rotation?.DeepCopy(),
            UserData = UserData?.ToDictionary(p => p.Key, p => p.Value)
        };
    }
}
