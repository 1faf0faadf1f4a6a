/*
 * Defines the stored (DB) and client-facing (VM) shapes of projects, design options, map data,
 * grids, report states, points and rotations. The MongoDB driver reads and writes the DB classes,
 * and Json.NET attributes control how a few of them appear in JSON. Most DB classes implement
 * DeepCopy, which builds a new object graph: nested lists, dictionaries and byte arrays are
 * rebuilt, and each nested item is cloned through its own DeepCopy. The VM classes mirror the DB
 * ones, with long timestamps and some nullable flags in place of DateTime and bool. Point types
 * compare coordinates within a fixed tolerance instead of exactly.
 */
using MongoDB.Bson.Serialization.Attributes;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Platform.Nemesis.DAL.Models {
  /// <summary>
  /// Ignoring extra elements lets a stored document that has fields this class lacks still
  /// deserialize, instead of throwing.
  /// </summary>
  [BsonIgnoreExtraElements]
  public sealed class MapDataDB : IDeepCopy<MapDataDB> {
    [BsonId]
    public string ID { get; set; }
    public string Url { get; set; }
    public string Buildings { get; set; }
    public List<Building> Buildings3D { get; set; }
    public DateTime CreationTime { get; set; }
    public DateTime UpdatingTime { get; set; }
    public byte[] MapImage { get; set; }
    public bool IsContextFailed { get; set; }
    public List<string> Images { get; set; }

    /// <summary>
    /// Strings and value fields are assigned directly, since they are immutable. A null Buildings3D
    /// or MapImage stays null in the copy, but a null Images becomes an empty list, so a copy never
    /// has null Images.
    /// </summary>
    public MapDataDB DeepCopy() {
      return new MapDataDB {
        ID = this.ID,
        Url = this.Url,
        Buildings = this.Buildings,
        Buildings3D = this.Buildings3D?.Select(l => l.DeepCopy())?.ToList(),
        CreationTime = this.CreationTime,
        UpdatingTime = this.UpdatingTime,
        MapImage = this.MapImage?.ToArray(),
        IsContextFailed = this.IsContextFailed,
        Images = this.Images?.Select(l => l)?.ToList() ?? new List<string>()
      };
    }
  }

  /// <summary>
  /// Client-side form of MapDataDB without ID or MapImage; times are long rather than DateTime and
  /// IsContextFailed is nullable, so a caller can leave it unset.
  /// </summary>
  public sealed class MapDataVM {
    public string Url { get; set; }
    public string Buildings { get; set; }
    public List<Building> Buildings3D { get; set; }
    public long CreationTime { get; set; }
    public long UpdatingTime { get; set; }
    public bool? IsContextFailed { get; set; }
    public List<string> Images { get; set; }
  }

  [BsonIgnoreExtraElements]
  public sealed class MapLocation : IDeepCopy<MapLocation> {
    [BsonId]
    public double Zoom { get; set; }
    public double Latitude { get; set; }
    public double Longitude { get; set; }

    /// <summary>
    /// All three fields are doubles, so a member-wise copy is already a full deep copy.
    /// </summary>
    public MapLocation DeepCopy() {
      return new MapLocation {
        Zoom = this.Zoom,
        Latitude = this.Latitude,
        Longitude = this.Longitude
      };
    }
  }

  [BsonIgnoreExtraElements]
  public sealed class OptionDB : UserDataObject, IDeepCopy<OptionDB> {
    [BsonId]
    public string ID { get; set; }
    public string ProjectId { get; set; }
    public string Name { get; set; }
    public List<Building> Buildings { get; set; }
    public List<Site> Sites { get; set; } = new List<Site>();
    public List<SiteCutter> SiteCutters { get; set; } = new List<SiteCutter>();
    public List<SiteCutter> Rulers { get; set; }
    public DateTime CreationTime { get; set; }
    public DateTime UpdatingTime { get; set; }
    public byte[] Preview { get; set; }
    public List<ReportStateDB> ReportStates { get; set; }
    public string MapDataID { get; set; }
    public int CoveToolProjectId { get; set; }

    public List<SiteCutter> Polylines { get; set; } = new List<SiteCutter>();
    public List<BimObject> Bims { get; set; }
    public List<string> Images { get; set; }
    public List<BackgroundObject> BackgroundImages { get; set; }
    public string LastEditUserId { get; set; }
    public GridDB Grid { get; set; }
    public List<PositionObject> GenericObjects { get; set; }

    /// <summary>
    /// A null source list stays null in the copy, which overrides the empty-list initializers on
    /// Sites, SiteCutters and Polylines. UserData is rebuilt key by key into a new dictionary, so
    /// later edits to the copy do not reach the original.
    /// </summary>
    public OptionDB DeepCopy() {
      return new OptionDB {
        ID = this.ID,
        ProjectId = this.ProjectId,
        Name = this.Name,
        Buildings = this.Buildings?.Select(l => l.DeepCopy())?.ToList(),
        Sites = this.Sites?.Select(l => l.DeepCopy())?.ToList(),
        SiteCutters = this.SiteCutters?.Select(l => l.DeepCopy())?.ToList(),
        Rulers = this.Rulers?.Select(l => l.DeepCopy())?.ToList(),
        CreationTime = this.CreationTime,
        UpdatingTime = this.UpdatingTime,
        Preview = this.Preview?.ToArray(),
        UserData = this.UserData?.Select(p => new { p.Key, p.Value })?.ToDictionary(p => p.Key, p => p.Value),
        Polylines = this.Polylines?.Select(l => l.DeepCopy())?.ToList(),
        ReportStates = this.ReportStates?.Select(l => l.DeepCopy())?.ToList(),
        MapDataID = this.MapDataID,
        CoveToolProjectId = this.CoveToolProjectId,
        Bims = this.Bims?.Select(l => l.DeepCopy())?.ToList(),
        Images = this.Images?.Select(l => l)?.ToList(),
        BackgroundImages = this.BackgroundImages?.Select(l => l.DeepCopy())?.ToList(),
        LastEditUserId = this.LastEditUserId,
        Grid = this.Grid?.DeepCopy(),
        GenericObjects = this.GenericObjects?.Select(l => l.DeepCopy())?.ToList()
      };
    }
  }

  /// <summary>
  /// T is the type of Preview only: OptionVM carries it as raw bytes and OptionVMUpdate as a
  /// string. Everything else is shared.
  /// </summary>
  public class OptionVMBase<T> : UserDataObject {
    public string ID { get; set; }
    public string Name { get; set; }
    public List<Building> Buildings { get; set; }
    public List<Site> Sites { get; set; }
    public List<SiteCutter> SiteCutters { get; set; }
    public List<SiteCutter> Rulers { get; set; }
    public List<SiteCutter> Polylines { get; set; }
    public long CreationTime { get; set; }
    public long UpdatingTime { get; set; }
    public T Preview { get; set; }
    public List<ReportStateVM> ReportStates { get; set; }
    public string MapDataID { get; set; }
    public List<BimObject> Bims { get; set; }
    public List<string> Images { get; set; }
    public List<BackgroundObject> BackgroundImages { get; set; }
    public string LastEditUserId { get; set; }
    public GridDB Grid { get; set; }
    public List<PositionObject> GenericObjects { get; set; }
  }

  public sealed class OptionVM : OptionVMBase<byte[]> { }

  public sealed class OptionVMUpdate : OptionVMBase<string> { }

  [BsonIgnoreExtraElements]
  public sealed class BimObject : IDeepCopy<BimObject> {
    public string BuildingID { get; set; }
    public string LinkToMesh { get; set; }
    public BimObjectType Type { get; set; }

    /// <summary>
    /// All three members are strings or an enum, so a member-wise copy is a full deep copy.
    /// </summary>
    public BimObject DeepCopy() {
      return new BimObject {
        BuildingID = this.BuildingID,
        LinkToMesh = this.LinkToMesh,
        Type = this.Type
      };
    }
  }

  /// <summary>
  /// A new grid starts with 1-unit cells, visible, unlocked, unrotated, and positioned at a fresh
  /// Point3DDB whose coordinates are all zero.
  /// </summary>
  public sealed class GridDB : IDeepCopy<GridDB> {
    public float Cell { get; set; } = 1;
    public bool Visible { get; set; } = true;
    public bool Lock { get; set; } = false;
    public Point3DDB Position { get; set; } = new Point3DDB();
    public float Rotation { get; set; }

    public GridDB DeepCopy() {
      return new GridDB {
        Cell = this.Cell,
        Visible = this.Visible,
        Lock = this.Lock,
        Position = this.Position?.DeepCopy(),
        Rotation = this.Rotation
      };
    }
  }

  [BsonIgnoreExtraElements]
  public sealed class OptionMapDataDB : IDeepCopy<OptionMapDataDB> {
    [BsonId]
    public string ID { get; set; }
    /// <summary>
    /// Both lists start empty, so a freshly built object never has null collections. DeepCopy still
    /// keeps a null if one was assigned later.
    /// </summary>
    public List<Building> Buildings3D { get; set; } = new List<Building>();
    public List<Point2DDB> SiteContour { get; set; } = new List<Point2DDB>();
    public DateTime CreationTime { get; set; }
    public DateTime UpdatingTime { get; set; }

    public OptionMapDataDB DeepCopy() {
      return new OptionMapDataDB {
        ID = this.ID,
        Buildings3D = this.Buildings3D?.Select(l => l.DeepCopy())?.ToList(),
        SiteContour = this.SiteContour?.Select(l => l.DeepCopy())?.ToList(),
        CreationTime = this.CreationTime,
        UpdatingTime = this.UpdatingTime
      };
    }
  }

  /// <summary>
  /// Client form of OptionMapDataDB with times as long instead of DateTime.
  /// </summary>
  public sealed class OptionMapDataVM {
    public string ID { get; set; }
    public List<Building> Buildings3D { get; set; }
    public List<Point2DDB> SiteContour { get; set; }
    public long CreationTime { get; set; }
    public long UpdatingTime { get; set; }
  }
  /// <summary>
  /// Equality is approximate. Two points match when each axis differs by strictly less than
  /// 0.00001, e.g. (0,0) equals (0.000009,0) but not (0.00001,0).
  /// </summary>
  public sealed class Point2DDB : IEquatable<Point2DDB>, IDeepCopy<Point2DDB> {
    private static readonly double _tolerance = 0.00001;
    public double X { get; set; }
    public double Y { get; set; }

    public Point2DDB DeepCopy() {
      return new Point2DDB {
        X = this.X,
        Y = this.Y
      };
    }

    /// <summary>
    /// Same rule as Equals(object) but with a caller-chosen tolerance. A null argument or a
    /// non-Point2DDB argument returns false rather than throwing.
    /// </summary>
    public bool Equals(object other, double tolerance) {
      var pt = other as Point2DDB;
      if (pt == null) {
        return false;
      }

      return Math.Abs(X - pt.X) < tolerance && Math.Abs(Y - pt.Y) < tolerance;
    }

    /// <summary>
    /// This is the IEquatable overload used by generic collections such as List.Contains. It
    /// matches the object overload so that both give the same answer.
    /// </summary>
    public bool Equals(Point2DDB point) {
      return point != null && Math.Abs(X - point.X) < _tolerance && Math.Abs(Y - point.Y) < _tolerance;
    }

    public override bool Equals(object other) {
      var pt = other as Point2DDB;
      if (pt == null) {
        return false;
      }

      return Math.Abs(X - pt.X) < _tolerance && Math.Abs(Y - pt.Y) < _tolerance;
    }

    /// <summary>
    /// With a constant hash, a HashSet or Dictionary keyed by points falls back to Equals on every
    /// key that is present.
    /// </summary>
    public override int GetHashCode() {
      // Points within the tolerance are equal and that match is not transitive, so no hash of the
      // coordinates gives every pair of equal points one code: all points share one.
      return 0;
    }

    /// <summary>
    /// Euclidean distance, e.g. (0,0) to (3,4) gives sqrt(9+16) = 5. A null point throws
    /// NullReferenceException because point.X is read directly.
    /// </summary>
    public double DistanceTo(Point2DDB point) {
      var dX = X - point.X;
      var dY = Y - point.Y;
      return Math.Sqrt(dX * dX + dY * dY);
    }
  }

  /// <summary>
  /// Follows the same tolerance rules as Point2DDB but adds a Z axis; every axis must be within
  /// 0.00001 for two points to be equal.
  /// </summary>
  public class Point3DDB : IEquatable<Point3DDB>, IDeepCopy<Point3DDB> {
    private readonly double _tolerance = 0.00001;
    public double X { get; set; }
    public double Y { get; set; }
    public double Z { get; set; }

    public Point3DDB DeepCopy() {
      return new Point3DDB {
        X = this.X,
        Y = this.Y,
        Z = this.Z
      };
    }

    /// <summary>
    /// A null argument or one of another type returns false; the tolerance applies separately to X,
    /// Y and Z.
    /// </summary>
    public bool Equals(object other, double tolerance) {
      var pt = other as Point3DDB;
      if (pt == null) {
        return false;
      }

      return Math.Abs(X - pt.X) < tolerance && Math.Abs(Y - pt.Y) < tolerance && Math.Abs(Z - pt.Z) < tolerance;
    }

    public bool Equals(Point3DDB point) {
      return point != null && Math.Abs(X - point.X) < _tolerance && Math.Abs(Y - point.Y) < _tolerance && Math.Abs(Z - point.Z) < _tolerance;
    }

    public override bool Equals(object other) {
      var pt = other as Point3DDB;
      if (pt == null) {
        return false;
      }

      return Math.Abs(X - pt.X) < _tolerance && Math.Abs(Y - pt.Y) < _tolerance && Math.Abs(Z - pt.Z) < _tolerance;
    }

    public override int GetHashCode() {
      // Points within the tolerance are equal and that match is not transitive, so no hash of the
      // coordinates gives every pair of equal points one code: all points share one.
      return 0;
    }

    /// <summary>
    /// Euclidean distance in 3D, e.g. (0,0,0) to (1,2,2) gives sqrt(1+4+4) = 3. A null point throws
    /// NullReferenceException.
    /// </summary>
    public double DistanceTo(Point3DDB point) {
      return Math.Sqrt((point.X - X) * (point.X - X) + (point.Y - Y) * (point.Y - Y) + (point.Z - Z) * (point.Z - Z));
    }
  }

  [BsonIgnoreExtraElements]
  public sealed class ProjectDB : UserDataObject, IDeepCopy<ProjectDB> {

    #region Const Strings for update
    public const string ConstName = "name";
    public const string ConstUpdatingTime = "updatingtime";
    public const string ConstCreationTime = "creationtime";
    #endregion
    /// <summary>
    /// Starting value for Version on every new ProjectDB, whether created through the initializer
    /// or through CreateProject.
    /// </summary>
    public const int InitVersion = 0;
    [BsonId]
    public string ID { get; set; }
    public string UserId { get; set; }
    public long? CompanyId { get; set; }
    public string FolderId { get; set; }
    public string Name { get; set; }
    public string Place { get; set; }
    public MapBoundary Boundary { get; set; }
    public List<Point2DDB> SiteContour { get; set; }
    public MapLocation Location { get; set; }
    public string MapDataID { get; set; }
    public List<string> Options { get; set; }
    public DateTime CreationTime { get; set; }
    public DateTime UpdatingTime { get; set; }
    /// <summary>
    /// Status is written as its enum name in both JSON and BSON rather than as a number, so
    /// renaming an enum member changes stored and sent data.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    [BsonRepresentation(MongoDB.Bson.BsonType.String)]
    public ProjectStatusType Status { get; set; }
    public string Meta { get; set; }

    public global::Models.Rules.MassingConstants Spaces { get; set; }
    public string LastUpdatedOptionId { get; set; }
    public string LastEditUserId { get; set; }
    public bool Favorite { get; set; } = false;
    public int Version { get; set; } = InitVersion;

    /// <summary>
    /// Boundary, Location, SiteContour and Spaces get their own copies; Options is rebuilt as a new
    /// list of the same ids. UserData becomes a new dictionary with the same pairs, and a null
    /// stays null.
    /// </summary>
    public ProjectDB DeepCopy() {
      return new ProjectDB {
        ID = this.ID,
        UserId = this.UserId,
        CompanyId = this.CompanyId,
        Name = this.Name,
        Place = this.Place,
        Boundary = this.Boundary?.DeepCopy(),
        Location = this.Location?.DeepCopy(),
        SiteContour = this.SiteContour?.Select(o => o.DeepCopy()).ToList(),
        Options = this.Options?.Select(o => o).ToList(),
        CreationTime = this.CreationTime,
        UpdatingTime = this.UpdatingTime,
        MapDataID = this.MapDataID,
        Status = this.Status,
        Meta = this.Meta,
        Spaces = this.Spaces?.DeepCopy(),
        UserData = this.UserData?.Select(p => new { p.Key, p.Value })?.ToDictionary(p => p.Key, p => p.Value),
        LastUpdatedOptionId = this.LastUpdatedOptionId,
        LastEditUserId = this.LastEditUserId,
        Favorite = this.Favorite,
        FolderId = this.FolderId,
        Version = this.Version
      };
    }
    /// <summary>
    /// Builds a project for one owner who is also its first editor. The contour, option list and
    /// user data start empty rather than null; ID, Name and times are left unset for the caller.
    /// </summary>
    public static ProjectDB CreateProject(string UserId, long CompanyId) {
      return new ProjectDB {
        UserId = UserId,
        LastEditUserId = UserId,
        CompanyId = CompanyId,
        SiteContour = new List<Point2DDB>(),
        Options = new List<string>(),
        _userData = new Dictionary<string, string>()
      };
    }

    /// <summary>
    /// Returns the last editor, falling back to the owner when LastEditUserId is null or empty,
    /// e.g. LastEditUserId "" with UserId "u1" gives "u1".
    /// </summary>
    public string GetFixedLastEditUserId() {
      if (!string.IsNullOrEmpty(this.LastEditUserId)) {
        return this.LastEditUserId;
      }
      return this.UserId;
    }
  }

  /// <summary>
  /// Client form of ProjectDB: times are long, CompanyId is absent, and Preview is added. Status
  /// still goes out as its enum name.
  /// </summary>
  public sealed class ProjectVM : UserDataObject {
    public string ID { get; set; }
    public string UserId { get; set; }
    public string Name { get; set; }
    public string Place { get; set; }
    public MapBoundary Boundary { get; set; }
    public List<Point2DDB> SiteContour { get; set; }
    public MapLocation Location { get; set; }
    public string MapDataID { get; set; }
    public List<string> Options { get; set; }
    public long CreationTime { get; set; }
    public long UpdatingTime { get; set; }
    [JsonConverter(typeof(StringEnumConverter))]
    public ProjectStatusType Status { get; set; }
    public string Meta { get; set; }

    public global::Models.Rules.MassingConstants Spaces { get; set; }
    public string LastEditUserId { get; set; }
    public string LastUpdatedOptionId { get; set; }
    public byte[] Preview { get; set; }
    public bool Favorite { get; set; }
    public string FolderId { get; set; }
    public int Version { get; set; }
  }
  /// <summary>
  /// The boundary is stored as nested lists of doubles; the class itself adds only DeepCopy.
  /// </summary>
  public sealed class MapBoundary : List<List<double>>, IDeepCopy<MapBoundary> {
    public MapBoundary DeepCopy() {
      var res = new MapBoundary();

      // Every inner list is rebuilt, so changing a coordinate in the copy leaves the original
      // boundary untouched.
      res.AddRange(this.Select(o => o.Select(l => l).ToList()).ToList());

      return res;
    }
  }

  [BsonIgnoreExtraElements]
  public sealed class ReportStateDB : IDeepCopy<ReportStateDB> {
    public string Id { get; set; }
    public string Name { get; set; }
    public List<string> ColumnDefs { get; set; }
    [JsonIgnore]
    public Dictionary<string, string> _filterModel { get; set; }
    public Dictionary<string, string> FilterModel { get; set; }
    public bool IsPivot { get; set; }

    /// <summary>
    /// ColumnDefs and FilterModel are rebuilt as new collections, and a null stays null.
    /// </summary>
    public ReportStateDB DeepCopy() {
      return new ReportStateDB {
        Id = this.Id,
        Name = this.Name,
        ColumnDefs = this.ColumnDefs?.Select(p => p)?.ToList(),
        FilterModel = this.FilterModel?.Select(p => new { p.Key, p.Value })?.ToDictionary(p => p.Key, p => p.Value),
        IsPivot = this.IsPivot
      };
    }
  }

  /// <summary>
  /// Client form with untyped column definitions and filter values, and a nullable IsPivot so it
  /// can be left out.
  /// </summary>
  public sealed class ReportStateVM {
    public string Id { get; set; }
    public string Name { get; set; }
    public List<object> ColumnDefs { get; set; }
    public Dictionary<string, object> FilterModel { get; set; }
    public bool? IsPivot { get; set; }
  }
  public sealed class Rotation3DDB : IDeepCopy<Rotation3DDB> {
    /// <summary>
    /// These two order strings are exposed as shared constants; Order itself has no default and is
    /// null until set.
    /// </summary>
    public static readonly string DefaultOrder = "XYZ";
    public static readonly string DefaultOrderFlip = "XZY";
    /// <summary>
    /// In JSON each member uses an underscore-prefixed name ("_order", "_x", "_y", "_z") instead of
    /// its C# name.
    /// </summary>
    [JsonProperty("_order")]
    public string Order { get; set; }
    [JsonProperty("_x")]
    public double X { get; set; }
    [JsonProperty("_y")]
    public double Y { get; set; }
    [JsonProperty("_z")]
    public double Z { get; set; }

    public Rotation3DDB DeepCopy() {
      return new Rotation3DDB {
        X = this.X,
        Y = this.Y,
        Z = this.Z,
        Order = this.Order
      };
    }
  }

  public static class Helper {
    /// <summary>
    /// Formats the Guid in its default hyphenated 36-character form in lower case;
    /// EntityObject.GetId relies on this for its string ids.
    /// </summary>
    public static string GetId(Guid Uuid) {
      return Uuid.ToString().ToLower();
    }
  }
  public class EntityObject : IDeepCopy<EntityObject> {

    public Guid Uuid { get; set; }

    /// <summary>
    /// Guid is a value type, so copying Uuid already gives the copy its own identifier value, equal
    /// to the original.
    /// </summary>
    public EntityObject DeepCopy() {
      return new EntityObject {
        Uuid = this.Uuid
      };
    }

    /// <summary>
    /// Builds the string id from Uuid through Helper.GetId, so two entities with the same Uuid
    /// always get the same id.
    /// </summary>
    public string GetId() {
      return Helper.GetId(Uuid);
    }
  }
}
