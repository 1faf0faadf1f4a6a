/*
 * Holds snap settings as a MongoDB-mapped tree. MagneticsConfig groups a source section, a global
 * section, a multiplier section and several per-rule snap sections, and every leaf setting is
 * wrapped in a Holder<T>. Each class has its own DeepCopy, and the parent copies each child with a
 * null-conditional call, so a missing section stays null in the copy. BsonIgnoreExtraElements lets
 * the MongoDB driver skip stored fields that have no matching property instead of failing
 * deserialization.
 */
using MongoDB.Bson.Serialization.Attributes;

namespace Platform.Nemesis.DAL.Models
{
    [BsonIgnoreExtraElements]
    public sealed class MagneticsConfig : IDeepCopy<MagneticsConfig>
    {
        public SourceData Source { get; set; }

        public GlobalData Global { get; set; }

        public MultiplierData Multiplier { get; set; }

        public SnapDistanceData PointToPoint { get; set; }

        public SnapDistanceData PointToMiddlePoint { get; set; }

        public SnapDistanceData PointByLine { get; set; }

        public SnapAngleData PointByLineAngle { get; set; }

        public SnapDistanceData pointByIntersectedLines { get; set; }

        public SnapAngleData PointByPerpendicular { get; set; }

        public SnapAngleData2 PointByAngle { get; set; }

        public SnapAngleData2 RotationAngle { get; set; }

        public static MagneticsConfig GetDefault()
        {
            return null;
        }

        /// <summary>
        /// Each section is copied through its own declared type, so SnapDistanceData, SnapAngleData
        /// and SnapAngleData2 run their own DeepCopy and keep their extra holders.
        /// </summary>
        public MagneticsConfig DeepCopy()
        {
            return new MagneticsConfig()
            {
                Source = Source?.DeepCopy(),
                Global = Global?.DeepCopy(),
                Multiplier = Multiplier?.DeepCopy(),
                PointToPoint = PointToPoint?.DeepCopy(),
                PointToMiddlePoint = PointToMiddlePoint?.DeepCopy(),
                PointByLine = PointByLine?.DeepCopy(),
                PointByLineAngle = PointByLineAngle?.DeepCopy(),
                pointByIntersectedLines = pointByIntersectedLines?.DeepCopy(),
                PointByPerpendicular = PointByPerpendicular?.DeepCopy(),
                PointByAngle = PointByAngle?.DeepCopy(),
                RotationAngle = RotationAngle?.DeepCopy()
            };
        }
    }

    [BsonIgnoreExtraElements]
    public sealed class SnapDistanceData : SnapData, IDeepCopy<SnapDistanceData>
    {
        public Holder<decimal> MinDistance { get; set; }

        /// <summary>
        /// This hides SnapData.DeepCopy with 'new' rather than overriding it. A call through a
        /// SnapData-typed reference therefore returns a plain SnapData holding only IsEnabled, and
        /// MinDistance is not copied.
        /// </summary>
        public new SnapDistanceData DeepCopy()
        {
            return new SnapDistanceData()
            {
                IsEnabled = IsEnabled?.DeepCopy(),
                MinDistance = MinDistance?.DeepCopy()
            };
        }
    }

    /// <summary>
    /// Base for the snap rule types, holding only the IsEnabled holder; each subclass copies that
    /// holder again in its own DeepCopy.
    /// </summary>
    [BsonIgnoreExtraElements]
    public class SnapData : IDeepCopy<SnapData>
    {
        public Holder<bool> IsEnabled { get; set; }

        public SnapData DeepCopy()
        {
            return new SnapData()
            {
                IsEnabled = IsEnabled?.DeepCopy(),
            };
        }
    }

    [BsonIgnoreExtraElements]
    public sealed class SnapAngleData : SnapData, IDeepCopy<SnapAngleData>
    {
        public Holder<decimal> AngleRange { get; set; }
        /// <summary>
        /// Like SnapDistanceData, this is reached only through an SnapAngleData-typed reference;
        /// through SnapData the AngleRange holder would not be copied.
        /// </summary>
        public new SnapAngleData DeepCopy()
        {
            return new SnapAngleData()
            {
                IsEnabled = IsEnabled?.DeepCopy(),
                AngleRange = AngleRange?.DeepCopy()
            };
        }
    }

    [BsonIgnoreExtraElements]
    public sealed class SnapAngleData2 : SnapData, IDeepCopy<SnapAngleData2>
    {
        public Holder<decimal> DefaultAngles { get; set; }
        public Holder<decimal> AngleRange { get; set; }

        /// <summary>
        /// Copies IsEnabled and both decimal holders into separate new holders; a null holder stays
        /// null.
        /// </summary>
        public new SnapAngleData2 DeepCopy()
        {
            return new SnapAngleData2()
            {
                IsEnabled = IsEnabled?.DeepCopy(),
                DefaultAngles = DefaultAngles?.DeepCopy(),
                AngleRange = AngleRange?.DeepCopy()
            };
        }
    }

    [BsonIgnoreExtraElements]
    public sealed class MultiplierData : IDeepCopy<MultiplierData>
    {
        public Holder<decimal> Default { get; set; }

        public Holder<decimal> Layout { get; set; }

        public MultiplierData DeepCopy()
        {
            return new MultiplierData()
            {
                Default = Default?.DeepCopy(),
                Layout = Layout?.DeepCopy()
            };
        }
    }

    [BsonIgnoreExtraElements]
    public sealed class GlobalData : IDeepCopy<GlobalData>
    {
        public Holder<decimal> ClosestBuilringsR { get; set; }

        public Holder<decimal> ClosestLinesR { get; set; }

        public GlobalData DeepCopy()
        {
            return new GlobalData()
            {
                ClosestBuilringsR = ClosestBuilringsR?.DeepCopy(),
                ClosestLinesR = ClosestLinesR?.DeepCopy()
            };
        }
    }

    [BsonIgnoreExtraElements]
    public sealed class SourceData : IDeepCopy<SourceData>
    {
        public Holder<bool> IsMassingEnabled { get; set; }

        public Holder<bool> IsContextEnabled { get; set; }

        public Holder<bool> IsSiteEnabled { get; set; }

        public SourceData DeepCopy()
        {
            return new SourceData()
            {
                IsMassingEnabled = IsMassingEnabled?.DeepCopy(),
                IsContextEnabled = IsContextEnabled?.DeepCopy(),
                IsSiteEnabled = IsSiteEnabled?.DeepCopy()
            };
        }
    }

    /// <summary>
    /// Wraps one setting value. For the bool and decimal holders used in this file, IsValue is
    /// always true because those value types cannot be null. A setting with no value therefore
    /// shows up as a null Holder reference instead.
    /// </summary>
    public sealed class Holder<T> : IDeepCopy<Holder<T>>
    {
        public T Value { get; set; }

        public bool IsValue => Value != null;

        /// <summary>
        /// With no argument the holder gets default(T), for example false for bool or 0m for
        /// decimal.
        /// </summary>
        public static Holder<T> Create(T value = default(T))
        {
            return new Holder<T>()
            {
                Value = value
            };
        }

        /// <summary>
        /// Copies by passing Value to Create. For value types such as bool and decimal this gives a
        /// separate value, but for a reference type T the copy and the original would share one
        /// object.
        /// </summary>
        public Holder<T> DeepCopy()
        {
            return Create(Value);
        }
    }
}
