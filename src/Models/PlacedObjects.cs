using MongoDB.Bson.Serialization.Attributes;

namespace Platform.Nemesis.DAL.Models
{
    /// <summary>
    /// A generic object placed in an option.
    /// </summary>
    [BsonIgnoreExtraElements]
    public sealed class PositionObject : IDeepCopy<PositionObject>
    {
        public PositionObject DeepCopy() => new PositionObject();
    }

    /// <summary>
    /// A background image of an option.
    /// </summary>
    [BsonIgnoreExtraElements]
    public sealed class BackgroundObject : IDeepCopy<BackgroundObject>
    {
        public BackgroundObject DeepCopy() => new BackgroundObject();
    }

    /// <summary>
    /// A unit placed in a layout variant.
    /// </summary>
    [BsonIgnoreExtraElements]
    public sealed class UnitPositionObject : IDeepCopy<UnitPositionObject>
    {
        public UnitPositionObject DeepCopy() => new UnitPositionObject();
    }

    /// <summary>
    /// A region of a layout variant.
    /// </summary>
    [BsonIgnoreExtraElements]
    public sealed class StallblockVM : IDeepCopy<StallblockVM>
    {
        public StallblockVM DeepCopy() => new StallblockVM();
    }

    /// <summary>
    /// The contour of a layout or a floor.
    /// </summary>
    [BsonIgnoreExtraElements]
    public sealed class RawLayoutContour : IDeepCopy<RawLayoutContour>
    {
        public RawLayoutContour DeepCopy() => new RawLayoutContour();
    }
}
