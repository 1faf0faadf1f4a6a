/*
 * RawLayoutVariant groups a layout variant's units, regions and contours. RawLayoutContainer
 * places a layout, given by its id, against a block, with position, rotation and flip. It also
 * holds a two-level map that its comment describes as block, then floor, then layout variant id.
 * Both types deep-copy by calling DeepCopy on each nested element.
 */
using MongoDB.Bson.Serialization.Attributes;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Platform.Nemesis.DAL.Models
{
    [BsonIgnoreExtraElements]
    public sealed class RawLayoutVariant : NamedEntityObject, IDeepCopy<RawLayoutVariant>
    {
        /// <summary>
        /// units
        /// </summary>
        public List<UnitPositionObject> Units
        {
            get;
            set;
        }

        /// <summary>
        /// Regions
        /// </summary>
        public List<StallblockVM> Regions
        {
            get;
            set;
        }

        /// <summary>
        /// contours
        /// </summary>
        public List<RawLayoutContour> Contours
        {
            get;
            set;
        }

        /// <inheritdoc/>
        public RawLayoutVariant DeepCopy()
        {
            // Each list is rebuilt element by element through DeepCopy. A null list stays null
            // rather than becoming empty.
            var rawLayoutVariant = new RawLayoutVariant
            {
                Uuid = Uuid,
                Name = Name
            };
            rawLayoutVariant.Units = Units?.Select(l => l.DeepCopy()).ToList();
            rawLayoutVariant.Regions = Regions?.Select(l => l.DeepCopy()).ToList();
            rawLayoutVariant.Contours = Contours?.Select(l => l.DeepCopy()).ToList();
            return rawLayoutVariant;
        }
    }

    [BsonIgnoreExtraElements]
    public sealed class RawLayoutContainer : LocaCSObject, IDeepCopy<RawLayoutContainer>
    {
        /// <summary>
        /// layout id
        /// </summary>
        public System.Guid LayoutId
        {
            get;
            set;
        }

        /// <summary>
        /// block id
        /// </summary>
        public System.Guid BlockId
        {
            get;
            set;
        }

        /// <summary>
        /// 1- block,2-floor,3-layoutvariantId
        /// </summary>
        public Dictionary<string, Dictionary<string, string>> BlockToFloorToLayoutVarianMap
        {
            get;
            set;
        }

        /// <inheritdoc/>
        public RawLayoutContainer DeepCopy()
        {
            var layoutContainer = new RawLayoutContainer
            {
                Uuid = Uuid
            };
            layoutContainer.Position = Position?.DeepCopy();
            layoutContainer.Rotation = Rotation?.DeepCopy();
            // Flip is copied the same way as Position and Rotation, and stays null when absent.
            layoutContainer.Flip = Flip?.DeepCopy();
            layoutContainer.LayoutId = LayoutId;
            layoutContainer.BlockId = BlockId;
            // Unlike the other copies here, nulls are replaced. A null outer map becomes an empty
            // map, and a null inner map becomes an empty dictionary, so {"b1": null} copies to
            // {"b1": {}}. Because the keys and values are strings, the copy shares nothing mutable
            // with the original.
            layoutContainer.BlockToFloorToLayoutVarianMap = BlockToFloorToLayoutVarianMap?
                    .ToDictionary(k => k.Key, v => v.Value?.ToDictionary(kk => kk.Key, vv => vv.Value) ?? new Dictionary<string, string>())
                ?? new Dictionary<string, Dictionary<string, string>>();
            return layoutContainer;
        }
    }
}
