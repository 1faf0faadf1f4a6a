/*
 * RawLayoutPack names a set of layout variants. Its DeepCopy copies the identity and then each
 * variant through RawLayoutVariant.DeepCopy, which in turn copies that variant's units, regions
 * and contours.
 */
using MongoDB.Bson.Serialization.Attributes;
using System.Collections.Generic;
using System.Linq;

namespace Platform.Nemesis.DAL.Models
{
    [BsonIgnoreExtraElements]
    public sealed class RawLayoutPack : NamedEntityObject, IDeepCopy<RawLayoutPack>
    {
        /// <summary>
        /// Variants
        /// </summary>
        public List<RawLayoutVariant> Variants
        {
            get;
            set;
        }

        /// <inheritdoc/>
        public RawLayoutPack DeepCopy()
        {
            var rawLayoutPack = new RawLayoutPack
            {
                Uuid = Uuid,
                Name = Name
            };
            // A null Variants list stays null in the copy.
            rawLayoutPack.Variants = Variants?.Select(l => l.DeepCopy()).ToList();
            return rawLayoutPack;
        }
    }
}
