/*
 * A 3D point that also carries an integer vertex id; its DeepCopy copies the id and the X, Y and Z
 * coordinates into a new Vertex3DDB.
 */
using MongoDB.Bson.Serialization.Attributes;

namespace Platform.Nemesis.DAL.Models
{
    [BsonIgnoreExtraElements]
    public sealed class Vertex3DDB : Point3DDB, IDeepCopy<Vertex3DDB>
    {
        public int VertexId { get; set; }

        /// <summary>
        /// Declared with 'new', so a call through a Point3DDB reference runs Point3DDB's own
        /// DeepCopy, not this one.
        /// </summary>
        public new Vertex3DDB DeepCopy()
        {
            return new Vertex3DDB()
            {
                VertexId = this.VertexId,
                X = this.X,
                Y = this.Y,
                Z = this.Z
            };
        }
    }
}
