/*
 * These are base classes for stored objects: SimpleObject adds a Guid to UserDataObject, and its
 * named and typed subclasses each add a string. Each DeepCopy copies UserData into a new
 * dictionary that shares its values, and keeps a null UserData null.
 */
using MongoDB.Bson;
using MongoDB.Bson.Serialization.Attributes;

namespace Platform.Nemesis.DAL.Models
{
    public class SimpleObject : UserDataObject, IDeepCopy<SimpleObject>
    {
        public System.Guid Uuid { get; set; }

        /// <summary>
        /// Declared with new rather than override, so which copy runs depends on the variable's
        /// static type; copying a subclass through a SimpleObject reference yields a plain
        /// SimpleObject.
        /// </summary>
        public new SimpleObject DeepCopy() => new SimpleObject
        {
            Uuid = Uuid,
            UserData = UserData == null ? null
                        : new System.Collections.Generic.Dictionary<string, object>(UserData)
        };

        public string GetId() => Helper.GetId(Uuid);
    }

    public class SimpleNamedObject : SimpleObject, IDeepCopy<SimpleNamedObject>
    {
        public string Name { get; set; }

        public new SimpleNamedObject DeepCopy() => new SimpleNamedObject
        {
            Uuid = Uuid,
            Name = Name,
            UserData = UserData == null ? null
                        : new System.Collections.Generic.Dictionary<string, object>(UserData)
        };
    }

    public class NamedEntityObject : EntityObject, IDeepCopy<NamedEntityObject>
    {
        public string Name { get; set; }

        /// <summary>
        /// Copies only Uuid and Name; anything else inherited from EntityObject keeps its default
        /// value in the copy.
        /// </summary>
        public NamedEntityObject DeepCopy() => new NamedEntityObject
        {
            Uuid = Uuid,
            Name = Name
        };
    }

    public class SimpleTypedObject : SimpleObject, IDeepCopy<SimpleTypedObject>
    {
        public string Type { get; set; }
        public new SimpleTypedObject DeepCopy() => new SimpleTypedObject
        {
            Uuid = Uuid,
            Type = Type,
            UserData = UserData == null ? null
                        : new System.Collections.Generic.Dictionary<string, object>(UserData)
        };
    }
}
