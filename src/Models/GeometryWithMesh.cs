/*
 * These mesh-carrying models form a tree: a building holds blocks, a block holds floors, and a
 * floor holds a geometry made of attributes and parameters. Each DeepCopy copies its own fields
 * and calls DeepCopy on its children, so copying a building copies the whole tree. UserData
 * dictionaries are the exception: they are copied shallowly. The building keeps its cove tool
 * project id in two places, the property and the "coveToolProjectId" user-data entry, and its get
 * and set methods keep the two aligned. EntityBD and EntityVM supply the string ID used by the
 * database and view models.
 */
using DesignData.JsonHelper;
using MongoDB.Bson.Serialization.Attributes;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Platform.Nemesis.DAL.Models
{
    public sealed class GeometryWithMesh : IDeepCopy<GeometryWithMesh>
    {
        /// <summary>
        /// Attributes
        /// </summary>
        public Attributes Attributes
        {
            get;
            set;
        }

        /// <summary>
        /// Parameters
        /// </summary>
        public Parameters Parameters
        {
            get;
            set;
        }

        /// <inheritdoc/>
        public GeometryWithMesh DeepCopy()
        {
            // Both members go through null-conditional calls, so a missing part stays null in the
            // copy.
            return new GeometryWithMesh()
            {
                Attributes = Attributes?.DeepCopy(),
                Parameters = Parameters?.DeepCopy()
            };
        }
    }

    public sealed class FloorWithMesh : BaseNamedObject, IDeepCopy<FloorWithMesh>
    {
        /// <summary>
        /// geometry with mesh
        /// </summary>
        public GeometryWithMesh Geometry
        {
            get;
            set;
        }

        /// <inheritdoc/>
        public FloorWithMesh DeepCopy()
        {
            // This follows the same pattern as the other named objects. Identity goes in the
            // initializer, then position, rotation, shallow user data and geometry are copied.
            var floor = new FloorWithMesh
            {
                Uuid = Uuid,
                Name = Name
            };
            floor.Position = Position?.DeepCopy();
            floor.Rotation = Rotation?.DeepCopy();
            floor.UserData = UserData?.ToDictionary(p => p.Key, p => p.Value);
            floor.Geometry = Geometry?.DeepCopy();
            return floor;
        }
    }

    // block with mesh
    public sealed class BlockWithMesh : BaseNamedObject, IDeepCopy<BlockWithMesh>
    {
        /// <summary>
        /// floors
        /// </summary>
        public List<FloorWithMesh> Floors
        {
            get;
            set;
        }

        /// <inheritdoc/>
        public BlockWithMesh DeepCopy()
        {
            var blockWithMesh = new BlockWithMesh
            {
                Uuid = Uuid,
                Name = Name
            };
            blockWithMesh.Position = Position?.DeepCopy();
            blockWithMesh.Rotation = Rotation?.DeepCopy();
            blockWithMesh.UserData = UserData?.ToDictionary(p => p.Key, p => p.Value);
            // A null Floors list stays null, and an empty list becomes a new empty list.
            blockWithMesh.Floors = Floors?.Select(l => l.DeepCopy()).ToList();
            return blockWithMesh;
        }
    }

    // boulding with mesh
    public sealed class BuildingWithMesh : BaseNamedObject, IDeepCopy<BuildingWithMesh>
    {
        /// <summary>
        /// blocks
        /// </summary>
        public List<BlockWithMesh> Blocks
        {
            get;
            set;
        }

        /// <summary>
        /// coveToolProjectId
        /// </summary>
        public int CoveToolProjectId
        {
            get;
            set;
        }

        /// <inheritdoc/>
        public BuildingWithMesh DeepCopy()
        {
            var buildingWithMesh = new BuildingWithMesh
            {
                Uuid = Uuid,
                Name = Name
            };
            buildingWithMesh.Position = Position?.DeepCopy();
            buildingWithMesh.Rotation = Rotation?.DeepCopy();
            buildingWithMesh.UserData = UserData?.ToDictionary(p => p.Key, p => p.Value);
            buildingWithMesh.Blocks = Blocks?.Select(l => l.DeepCopy()).ToList();
            // The id is copied as a plain int. If a user-data entry exists, it already travels in
            // the copied dictionary.
            buildingWithMesh.CoveToolProjectId = CoveToolProjectId;
            return buildingWithMesh;
        }

        /// <summary>
        /// get id
        /// </summary>
        /// <returns></returns>
        public int GetCoveToolProjectId()
        {
            // When the entry exists, its value is converted with Convert.ToInt32 and cached in the
            // property. A stored 42, whether long or the string "42", returns 42. A value that
            // cannot be converted throws.
            if (UserData.TryGetValue("coveToolProjectId", out object val))
            {
                CoveToolProjectId = Convert.ToInt32(val);
                return CoveToolProjectId;
            }
            // If the entry is missing, the current property value is written back in its AsJson
            // form. This means the getter has a side effect: after the first call the key always
            // exists.
            _userData["coveToolProjectId"] = CoveToolProjectId.AsJson();
            return CoveToolProjectId;
        }

        /// <summary>
        /// set id
        /// </summary>
        /// <param name="coveToolProjectId">coveToolProjectId</param>
        public void SetCoveToolProjectId(int coveToolProjectId)
        {
            // The entry and the property are both written, so a later GetCoveToolProjectId reads
            // this same value back from user data.
            _userData["coveToolProjectId"] = coveToolProjectId.AsJson();
            CoveToolProjectId = coveToolProjectId;
        }
    }

    // block db
    [BsonIgnoreExtraElements]
    public class EntityBD
    {
        /// <summary>
        /// BsonId maps ID to the stored document's _id field.
        /// </summary>
        [BsonId]
        public string ID { get; set; }
    }

    // entity VM
    public class EntityVM
    {
        /// <summary>
        /// The view-model counterpart carries the same string ID, without a Bson mapping.
        /// </summary>
        public string ID { get; set; }
    }
}
