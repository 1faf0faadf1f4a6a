/*
 * Site and SiteCutter are identically shaped MongoDB documents: a named object with a list of 3D
 * vertices, which each DeepCopy copies vertex by vertex, keeping null lists null.
 */
using System.Collections.Generic;
using System.Linq;
using Models.Rules;
using MongoDB.Bson.Serialization.Attributes;
using Newtonsoft.Json;

namespace Platform.Nemesis.DAL.Models
{
    [BsonIgnoreExtraElements]
    public sealed class Site : SimpleNamedObject, IDeepCopy<Site>
    {
        public List<Vertex3DDB> Points { get; set; }

        /// <summary>
        /// Declared with new, so it hides rather than overrides: a call through a SimpleNamedObject
        /// reference runs the base copy and drops Points.
        /// </summary>
        public new Site DeepCopy() => new Site
        {
            Uuid = Uuid,
            Name = Name,
            UserData = UserData?.ToDictionary(p => p.Key, p => p.Value),
            Points = Points?.Select(l => l.DeepCopy()).ToList(),
        };
    }

    [BsonIgnoreExtraElements]
    public sealed class SiteCutter : SimpleNamedObject, IDeepCopy<SiteCutter>
    {
        public List<Vertex3DDB> Points { get; set; }

        public new SiteCutter DeepCopy() => new SiteCutter
        {
            Uuid = Uuid,
            Name = Name,
            UserData = UserData?.ToDictionary(p => p.Key, p => p.Value),
            Points = Points?.Select(l => l.DeepCopy()).ToList(),
        };
    }
}
