using MongoDB.Bson.Serialization.Attributes;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Platform.Nemesis.DAL.Models
{
    /// <summary>
    /// Persisted unit shape with a contour and holes. Stored fields not mapped here are dropped on
    /// read, so old documents still load.
    /// </summary>
    [BsonIgnoreExtraElements]
    public sealed class RawUnit : SimpleNamedObject, IDeepCopy<RawUnit>
    {
        /// <summary>
        /// is area key
        /// </summary>
        public const string IsAreaKey = "isArea";
        /// <summary>
        /// unit type id key
        /// </summary>
        public const string UnitTypeIdKey = "unitTypeId";
        /// <summary>
        /// area category id key
        /// </summary>
        public const string AreaCategoryIdKey = "areaCategoryId";

        /// <summary>
        /// Contour of Unit
        /// </summary>
        public List<Point2DDB> Contour
        {
            get;
            set;
        }

        /// <summary>
        /// holes
        /// </summary>
        public List<List<Point2DDB>> Holes
        {
            get;
            set;
        }

        /// <summary>
        /// type
        /// </summary>
        public string Type
        {
            get;
            set;
        }

        /// <summary>
        /// unit id
        /// </summary>
        public string UnitId
        {
            get;
            set;
        }

        /// <summary>
        /// body of unit
        /// </summary>
        public UnitBody Body
        {
            get;
            set;
        }

        /// <summary>
        /// element id
        /// </summary>
        public long? ElementId
        {
            get;
            set;
        }

        /// <inheritdoc/>
        public RawUnit DeepCopy()
        {
            // Ids and names are copied as they are, so the copy keeps the same Uuid and UnitId as
            // the source.
            var rawUnit = new RawUnit
            {
                Uuid = Uuid,
                Name = Name,
                Type = Type,
                UnitId = UnitId
            };
            rawUnit.Body = Body?.DeepCopy();
            // Only the dictionary is new. Each value object is shared with the source, so mutable
            // values still alias.
            rawUnit.UserData = UserData?.ToDictionary(p => p.Key, p => p.Value);
            rawUnit.Contour = Contour?.Select(l => l.DeepCopy()).ToList();
            // Each hole becomes its own new list of copied points. A null Holes stays null rather
            // than becoming empty.
            rawUnit.Holes = Holes?.Select(l => l.Select(h => h.DeepCopy()).ToList()).ToList();
            rawUnit.ElementId = ElementId;
            return rawUnit;
        }
    }
}
