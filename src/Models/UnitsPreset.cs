/*
 * Describes a stored preset of unit definitions with a template, a height, default building
 * assets, room constants, ownership and timestamp fields and an optional solver configuration. It
 * also defines the asset and unit types that the preset holds. Each of the three classes has a
 * DeepCopy that builds a new object and calls DeepCopy on its nested objects and list items, so a
 * copy shares no list with its source. Rooms, Tags, Slabs and Walls come back as empty lists when
 * they are null, while Units, Contour and Holes stay null.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Models.Architecture;
using Models.Rules;
using MongoDB.Bson.Serialization.Attributes;
using Newtonsoft.Json;

namespace Platform.Nemesis.DAL.Models
{

    /// <summary>
    /// Unknown stored fields are ignored on read, so documents written with extra fields still
    /// load.
    /// </summary>
    [BsonIgnoreExtraElements]
    public sealed class UnitsPreset : SimpleNamedObject, IUnitPreset, IDeepCopy<UnitsPreset>
    {
        public const string PreviewFileNameConst = "presetPreview";
        public const string PresetDefaultFolder = "presetData";
        public const string PreviewDefaultFolder = "previews";

        public string TemplateName { get; set; }
        public string PathToTemplate { get; set; }

        public List<UnitDefinition> Units { get; set; }

        public double Height { get; set; }
        public AssetIdentities DefaultAssets { get; set; }

        public string LastEditUserId { get; set; }
        public long CompanyId { get; set; }
        public bool IsPreview { get; set; }

        public string RevitVersion { get; set; }
        public int? Version { get; set; }
        public string MasterVersionId { get; set; }

        public List<BaseMassingConstant> Rooms { get; set; }

        public long CreationTime { get; set; }
        public long UpdatingTime { get; set; }

        /// <summary>
        /// nullable to avoid migration for old data after changing the default value
        /// </summary>
        public bool? Archived { get; set; }

        /// <summary>
        /// May be null, and DeepCopy keeps it null instead of substituting
        /// PuzzleSolverConfig.GetDefault.
        /// </summary>
        public PuzzleSolverConfig SolverConfig { get; set; }

        /// <summary>
        /// Strings and value fields are assigned directly, and nested objects and list items are
        /// copied with their own DeepCopy. A null Rooms becomes an empty list, but a null Units
        /// stays null, so code reading Units must still check for null after a copy.
        /// </summary>
        public UnitsPreset DeepCopy()
        {
            return new UnitsPreset()
            {
                Uuid = Uuid,
                Name = Name,
                UserData = UserData?.ToDictionary(p => p.Key, p => p.Value),
                TemplateName = TemplateName,
                PathToTemplate = PathToTemplate,
                Units = Units?.Select(l => l.DeepCopy()).ToList(),
                Height = Height,
                DefaultAssets = DefaultAssets?.DeepCopy(),
                LastEditUserId = LastEditUserId,
                CompanyId = CompanyId,
                IsPreview = IsPreview,
                RevitVersion = RevitVersion,
                Version = Version,
                MasterVersionId = MasterVersionId,
                Rooms = Rooms?.Select(l => l.DeepCopy()).ToList() ?? new List<BaseMassingConstant>(),
                CreationTime = CreationTime,
                UpdatingTime = UpdatingTime,
                Archived = Archived,
                SolverConfig = SolverConfig?.DeepCopy()
            };
        }
    }

    /// <summary>
    /// Four string asset references plus lists of slab and wall assemblies.
    /// </summary>
    [BsonIgnoreExtraElements]
    public sealed class AssetIdentities : IDeepCopy<AssetIdentities>
    {
        public string WallExternal { get; set; }
        public string WallInternal { get; set; }
        public string Slab { get; set; }
        public string Roof { get; set; }

        /// <summary>
        /// Copies each assembly with ArchitectureAssembly.DeepCopy and turns a null Slabs or Walls
        /// into an empty list, so a copy always has both lists.
        /// </summary>
        public AssetIdentities DeepCopy()
        {
            return new AssetIdentities()
            {
                WallExternal = WallExternal,
                WallInternal = WallInternal,
                Slab = Slab,
                Roof = Roof,
                Slabs = Slabs?.Select(x => x.DeepCopy()).ToList() ?? new List<ArchitectureAssembly>(),
                Walls = Walls?.Select(x => x.DeepCopy()).ToList() ?? new List<ArchitectureAssembly>(),
            };
        }
        /// <summary>
        /// Starts as an empty list on construction, but a later assignment can still set it to
        /// null; DeepCopy handles that case.
        /// </summary>
        public List<ArchitectureAssembly> Slabs { get; set; } = new List<ArchitectureAssembly>();
        public List<ArchitectureAssembly> Walls { get; set; } = new List<ArchitectureAssembly>();
    }

    /// <summary>
    /// One unit type with its size, an outline of points, inner holes, a body, tags and an optional
    /// element id.
    /// </summary>
    [BsonIgnoreExtraElements]
    public sealed class UnitDefinition : SimpleNamedObject, IDeepCopy<UnitDefinition>
    {
        public string RevitAssetLink { get; set; }

        public double Width { get; set; }

        public double Length { get; set; }

        public string UnitTypeId { get; set; }

        public UnitBody Body { get; set; }

        public List<Point2DDB> Contour { get; set; }

        /// <summary>
        /// Each inner list is its own sequence of points, so copying has to go two levels deep.
        /// </summary>
        public List<List<Point2DDB>> Holes { get; set; }

        public List<BaseMassingConstant> Tags { get; set; }

        public long? ElementId { get; set; }

        /// <summary>
        /// Holes is copied at both levels, so moving a hole point in the copy leaves the source
        /// untouched. A null Tags becomes an empty list, but null Contour and Holes stay null, and
        /// a null Body stays null.
        /// </summary>
        public UnitDefinition DeepCopy()
        {
            return new UnitDefinition()
            {
                Uuid = Uuid,
                Name = Name,
                UserData = UserData?.ToDictionary(p => p.Key, p => p.Value),
                RevitAssetLink = RevitAssetLink,
                Width = Width,
                Length = Length,
                UnitTypeId = UnitTypeId,
                Body = Body?.DeepCopy(),
                Contour = Contour?.Select(l => l.DeepCopy()).ToList(),
                Holes = Holes?.Select(l => l.Select(h => h.DeepCopy()).ToList()).ToList(),
                Tags = Tags?.Select(l => l.DeepCopy()).ToList() ?? new List<BaseMassingConstant>(),
                ElementId = ElementId
            };
        }
    }





}
