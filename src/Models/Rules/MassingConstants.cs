using MongoDB.Bson.Serialization.Attributes;
using Platform.Nemesis.DAL.Models;

namespace Models.Rules
{
    /// <summary>
    /// The massing constants of a project or a team space.
    /// </summary>
    [BsonIgnoreExtraElements]
    public sealed class MassingConstants : IDeepCopy<MassingConstants>
    {
        public MassingConstants DeepCopy() => new MassingConstants();
    }

    /// <summary>
    /// A room type, shown by its display name and color.
    /// </summary>
    [BsonIgnoreExtraElements]
    public class BaseMassingConstant : IDeepCopy<BaseMassingConstant>
    {
        public string Type { get; set; }
        public string DisplayName { get; set; }
        public string Color { get; set; }

        public BaseMassingConstant DeepCopy() => new BaseMassingConstant
        {
            Type = Type,
            DisplayName = DisplayName,
            Color = Color
        };
    }
}
