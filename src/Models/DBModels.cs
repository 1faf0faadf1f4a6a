/*
 * Holds the MongoDB document shapes for per-company team space settings, reusable unit presets and
 * the wall, room and opening geometry of a unit body. Every class except TeamSpaceDataVM
 * implements IDeepCopy by rebuilding each nested list and calling DeepCopy on nested objects, so a
 * copy can be edited without touching the source. UnitsPresetDB.GetFromUnitsPreset turns an
 * incoming UnitsPreset into a stored record. It first fills the preset's missing lists, then
 * stamps fresh timestamps and blank bookkeeping fields. Two static string helpers build versioned
 * file names and company-scoped storage keys.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MongoDB.Bson.Serialization.Attributes;
using Models.Rules;
using Newtonsoft.Json;

namespace Platform.Nemesis.DAL.Models
{
    /// <summary>
    /// Same fields as TeamSpaceDataDB but with times held as long values instead of DateTime; no
    /// conversion between the two is defined here.
    /// </summary>
    public sealed class TeamSpaceDataVM
    {
        public long CompanyId { get; set; }

        public MagneticsConfig Magnetics { get; set; }

        public MassingConstants Constants { get; set; }

        public long CreationTime { get; set; }

        public long UpdatingTime { get; set; }

        public string LastEditUserId { get; set; }
    }

    [BsonIgnoreExtraElements]
    public sealed class TeamSpaceDataDB : IDeepCopy<TeamSpaceDataDB>
    {
        /// <summary>
        /// BsonId makes the company id the document _id, so the collection holds at most one
        /// settings document per company.
        /// </summary>
        [BsonId]
        public long CompanyId { get; set; }
        public MagneticsConfig Magnetics { get; set; }
        public MassingConstants Constants { get; set; }
        public DateTime CreationTime { get; set; }
        public DateTime UpdatingTime { get; set; }
        public string LastEditUserId { get; set; }

        /// <summary>
        /// Magnetics and Constants go through their own DeepCopy; the DateTime values and the
        /// string are immutable, so plain assignment already gives an independent copy.
        /// </summary>
        public TeamSpaceDataDB DeepCopy() => new TeamSpaceDataDB
        {
            CompanyId = CompanyId,
            Magnetics = Magnetics?.DeepCopy(),
            Constants = Constants?.DeepCopy(),
            CreationTime = CreationTime,
            UpdatingTime = UpdatingTime,
            LastEditUserId = LastEditUserId
        };
    }

    [BsonIgnoreExtraElements]
    public sealed class UnitWallDef : IDeepCopy<UnitWallDef>
    {
        /// <summary>
        /// Each inner list of floats is copied by DeepCopy, so editing a coordinate in the copy
        /// leaves the original geometry untouched.
        /// </summary>
        public List<List<float>> Geom { get; set; }
        public string Type { get; set; }

        /// <summary>
        /// JsonProperty only renames the field to asset_identity for Newtonsoft JSON; the MongoDB
        /// serializer ignores it and keeps the property name.
        /// </summary>
        [JsonProperty(PropertyName = "asset_identity")]
        public string AssetIdentity { get; set; }

        public int Id { get; set; }
        public bool IsInsideGroup { get; set; }

        public long? ElementId { get; set; }

        public UnitWallDef DeepCopy() => new UnitWallDef
        {
            Geom = Geom?.Select(o => o.ToList()).ToList(),
            Type = Type,
            AssetIdentity = AssetIdentity,
            Id = Id,
            IsInsideGroup = IsInsideGroup,
            ElementId = ElementId,
        };

        /// <summary>
        /// These are the known values of Type. The Is* checks below compare with
        /// InvariantCultureIgnoreCase, so "ExternalEdge" counts as an external edge, and a null
        /// Type makes all three return false; UnknownType has no check of its own.
        /// </summary>
        public static readonly string ExtEdgeType = "externalEdge";
        public static readonly string UnitEdgeType = "unitEdge";
        public static readonly string IntEdgeType = "internalEdge";
        public static readonly string UnknownType = "unknown";

        public bool IsExtEdge() => ExtEdgeType.Equals(Type, System.StringComparison.InvariantCultureIgnoreCase);

        public bool IsIntEdge() => IntEdgeType.Equals(Type, System.StringComparison.InvariantCultureIgnoreCase);

        public bool IsUnitEdge() => UnitEdgeType.Equals(Type, System.StringComparison.InvariantCultureIgnoreCase);
    }

    [BsonIgnoreExtraElements]
    public sealed class UnitRoomDef : IDeepCopy<UnitRoomDef>
    {
        public List<int> Walls { get; set; }
        public int Id { get; set; }
        public string Label { get; set; }

        [JsonProperty(PropertyName = "is_angle")]
        public bool IsAngle { get; set; }

        public UnitRoomConstraints Constraints { get; set; }
        public bool IsOutsideContour { get; set; }

        public long? ElementId { get; set; }

        /// <summary>
        /// Walls is copied as a new list of ints and Constraints through its own DeepCopy; the
        /// remaining members are values or strings.
        /// </summary>
        public UnitRoomDef DeepCopy() => new UnitRoomDef
        {
            Walls = Walls?.ToList(),
            Id = Id,
            Label = Label,
            Constraints = Constraints?.DeepCopy(),

            IsAngle = IsAngle,
            IsOutsideContour = IsOutsideContour,
            ElementId = ElementId,
        };
    }

    [BsonIgnoreExtraElements]
    public sealed class UnitRoomConstraints : IDeepCopy<UnitRoomConstraints>
    {
        /// <summary>
        /// DeepCopy copies each of SizeX, SizeY and Ratio into a new list; a null list stays null.
        /// </summary>
        [JsonProperty(PropertyName = "size_x")]
        public List<float> SizeX { get; set; }

        [JsonProperty(PropertyName = "size_y")]
        public List<float> SizeY { get; set; }

        public List<float> Ratio { get; set; }

        public UnitRoomConstraints DeepCopy() => new UnitRoomConstraints
        {
            SizeX = SizeX?.ToList(),
            SizeY = SizeY?.ToList(),
            Ratio = Ratio?.ToList(),
        };
    }

    [BsonIgnoreExtraElements]
    public sealed class UnitOpeningDef : IDeepCopy<UnitOpeningDef>
    {
        /// <summary>
        /// Like asset_identity, these snake_case names apply only to Newtonsoft JSON.
        /// </summary>
        [JsonProperty(PropertyName = "cent_relat_pos")]
        public float CentRelatPos { get; set; }

        public float Width { get; set; }
        public float Height { get; set; }
        public float Offset { get; set; }
        public string Dir { get; set; }
        public string Type { get; set; }

        [JsonProperty(PropertyName = "wall_id")]
        public int WallId { get; set; }

        [JsonProperty(PropertyName = "asset_identity")]
        public string AssetIdentity { get; set; }

        public long? ElementId { get; set; }

        /// <summary>
        /// Every member is a value type or a string, so this member-wise copy is already a full
        /// deep copy.
        /// </summary>
        public UnitOpeningDef DeepCopy() => new UnitOpeningDef
        {
            CentRelatPos = CentRelatPos,
            Width = Width,
            Height = Height,
            Offset = Offset,
            Dir = Dir,
            Type = Type,
            WallId = WallId,
            AssetIdentity = AssetIdentity,
            ElementId = ElementId,
        };
    }

    /// <summary>
    /// This class represents a structure for the entire building unit body.
    /// </summary>
    [BsonIgnoreExtraElements]
    public sealed class UnitBody : IDeepCopy<UnitBody>
    {
        public List<UnitWallDef> Walls { get; set; }
        public List<UnitRoomDef> Rooms { get; set; }
        public List<UnitOpeningDef> Openings { get; set; }
        /// <summary>
        /// This holds three levels of lists; DeepCopy rebuilds the outer and middle lists and
        /// copies every innermost float list.
        /// </summary>
        public List<List<List<float>>> Dependency { get; set; }

        public UnitBody DeepCopy() => new UnitBody
        {
            Walls = Walls?.Select(o => o.DeepCopy()).ToList(),
            Rooms = Rooms?.Select(o => o.DeepCopy()).ToList(),
            Openings = Openings?.Select(o => o.DeepCopy()).ToList(),
            Dependency = Dependency?.Select(o => o.Select(oo => oo.ToList()).ToList()).ToList(),
        };
    }

    [BsonIgnoreExtraElements]
    public sealed class UnitsPresetDB : UserDataObject, IDeepCopy<UnitsPresetDB>
    {
        /// <summary>
        /// The preset's string id doubles as the MongoDB _id.
        /// </summary>
        [BsonId]
        public string Uuid { get; set; }

        public string Name { get; set; }
        public string TemplateName { get; set; }
        public string PathToTemplate { get; set; }
        public List<UnitDefinition> Units { get; set; }

        /// <summary>
        /// Optional list of rooms for room type generation
        /// </summary>
        public List<BaseMassingConstant> Rooms { get; set; } = new List<BaseMassingConstant>();

        public double Height { get; set; }

        public AssetIdentities DefaultAssets { get; set; }
        public DateTime CreationTime { get; set; }
        public DateTime UpdatingTime { get; set; }
        public string LastEditUserId { get; set; }
        public long CompanyId { get; set; }
        public string PreviewFileName { get; set; }
        public string RevitVersion { get; set; }
        public int? Version { get; set; }
        public string LastVersionId { get; set; }
        public string MasterVersionId { get; set; }
        public bool Archived { get; set; }
        public PuzzleSolverConfig SolverConfig { get; set; }

        /// <summary>
        /// Mutates the incoming preset before reading it: a null Units becomes an empty list, each
        /// unit with null Tags gets an empty list, and InitRooms runs. The record then gets copies
        /// of the units, rooms and assets. SolverConfig is taken as the same instance, or replaced
        /// by PuzzleSolverConfig.GetDefault() when null. Unlike DeepCopy, a null UserData becomes
        /// an empty dictionary. LastEditUserId, PreviewFileName and LastVersionId start empty, and
        /// Archived starts false.
        /// </summary>
        public static UnitsPresetDB GetFromUnitsPreset(UnitsPreset unitsPreset)
        {
            // One timestamp read feeds both CreationTime and UpdatingTime, so a new record shows
            // them equal.
            var date = DateTime.UtcNow;

            // These fills come before the copy below so the stored units already carry non-null
            // Tags; after this line Units?.Select always has a list to walk.
            if (unitsPreset.Units == null) unitsPreset.Units = new List<UnitDefinition>();
            unitsPreset.Units.ForEach(o => { if (o.Tags == null) o.Tags = new List<BaseMassingConstant>(); });
            unitsPreset.InitRooms();

            return new UnitsPresetDB
            {
                Uuid = unitsPreset.GetId(),
                Name = unitsPreset.Name,
                UserData = unitsPreset.UserData != null
                    ? unitsPreset.UserData.ToDictionary(p => p.Key, p => p.Value)
                    : new Dictionary<string, object>(),
                TemplateName = unitsPreset.TemplateName,
                PathToTemplate = unitsPreset.PathToTemplate,
                Units = unitsPreset.Units?.Select(l => l.DeepCopy()).ToList(),
                Height = unitsPreset.Height,
                DefaultAssets = unitsPreset.DefaultAssets?.DeepCopy(),

                CreationTime = date,
                UpdatingTime = date,
                LastEditUserId = string.Empty,
                CompanyId = unitsPreset.CompanyId,
                PreviewFileName = string.Empty,
                RevitVersion = unitsPreset.RevitVersion,
                Version = unitsPreset.Version,
                LastVersionId = string.Empty,
                MasterVersionId = string.IsNullOrEmpty(unitsPreset.MasterVersionId)
                                    ? unitsPreset.GetId() // If none, this is possibly a first STD version
                                    : unitsPreset.MasterVersionId,

                Rooms = unitsPreset.Rooms?.Select(l => l.DeepCopy()).ToList() ?? new List<BaseMassingConstant>(),
                SolverConfig = unitsPreset.SolverConfig == null ? PuzzleSolverConfig.GetDefault() : unitsPreset.SolverConfig
            };
        }

        /// <summary>
        /// A null Rooms becomes an empty list.
        /// </summary>
        public new UnitsPresetDB DeepCopy() => new UnitsPresetDB
        {
            Uuid = Uuid,
            Name = Name,
            UserData = UserData?.ToDictionary(p => p.Key, p => p.Value),
            TemplateName = TemplateName,
            PathToTemplate = PathToTemplate,
            Units = Units?.Select(l => l.DeepCopy()).ToList(),
            Height = Height,
            DefaultAssets = DefaultAssets?.DeepCopy(),

            CreationTime = CreationTime,
            UpdatingTime = UpdatingTime,
            LastEditUserId = LastEditUserId,
            CompanyId = CompanyId,
            PreviewFileName = PreviewFileName,
            RevitVersion = RevitVersion,
            Version = Version,
            LastVersionId = LastVersionId,
            MasterVersionId = MasterVersionId,

            Rooms = Rooms?.Select(l => l.DeepCopy()).ToList() ?? new List<BaseMassingConstant>(),
            Archived = Archived,
            SolverConfig = SolverConfig?.DeepCopy()
        };

        /// <summary>
        /// Inserts a version marker between the base name and the extension taken by
        /// Path.GetExtension. For version 7 a versioned name ends in ".v007" plus the extension,
        /// since D3 pads to three digits (1234 stays "v1234"); otherwise it ends in ".R[7]" plus
        /// the extension. A null fileName throws at ToCharArray.
        /// </summary>
        public static string GetRenamedFileName(string fileName, int version, bool isVersion)
        {
            var fileExtension = System.IO.Path.GetExtension(fileName);
            var fileNameWithoutExtension = UnitsPresetExtensions.GetPathWithoutExtension(fileName.ToCharArray());

            return isVersion
                ? $"{fileNameWithoutExtension.ToString()}.v{version:D3}{fileExtension}"
                : $"{fileNameWithoutExtension.ToString()}.R[{version}]{fileExtension}";
        }

        /// <summary>
        /// Joins the parts with slashes and no trimming: ("files", 42, "a.rvt") gives
        /// "files/42/a.rvt", and a prefix that ends in a slash yields a double slash.
        /// </summary>
        public static string GetFileKey(string prefix, long companyId, string fileName)
            => $"{prefix}/{companyId}/{fileName}";
    }
}
