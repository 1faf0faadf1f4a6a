using MongoDB.Bson.Serialization.Attributes;
using Platform.Nemesis.DAL.Models;

namespace Models.Architecture
{
    /// <summary>
    /// A slab or wall assembly of a preset's default assets.
    /// </summary>
    [BsonIgnoreExtraElements]
    public sealed class ArchitectureAssembly : IDeepCopy<ArchitectureAssembly>
    {
        public ArchitectureAssembly DeepCopy() => new ArchitectureAssembly();
    }
}
