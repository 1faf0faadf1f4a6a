/*
 * Floor is a named, positioned object that adds a layout contour, a height and an obsolete
 * geometry. DeepCopy builds a separate copy by calling DeepCopy on each nested object. GetName
 * picks a display name from user data before falling back to Name.
 */
using MongoDB.Bson.Serialization.Attributes;
using System;
using System.Linq;

namespace Platform.Nemesis.DAL.Models
{
    // floor
    [BsonIgnoreExtraElements]
    public sealed class Floor : BaseNamedObject, IDeepCopy<Floor>
    {
        /// <summary>
        /// Name
        /// </summary>
        public const string NAME = "name";
        /// <summary>
        /// category
        /// </summary>
        public const string CATEGORY = "category";
        /// <summary>
        /// layout
        /// </summary>
        public const string LAYOUT = "layout";

        /// <summary>
        /// geometry
        /// </summary>
        [Obsolete]
        public Geometry Geometry
        {
            get;
            set;
        }

        /// <summary>
        /// layout contour
        /// </summary>
        public RawLayoutContour Contour
        {
            get;
            set;
        }

        /// <summary>
        /// Height of fLoor
        /// </summary>
        public float Height
        {
            get;
            set;
        }

        /// <inheritdoc/>
        public Floor DeepCopy()
        {
            // Only the identity fields are set in the initializer. Each nested member is copied
            // afterwards through a null-conditional call, so a null member stays null instead of
            // throwing.
            var floor = new Floor
            {
                Uuid = Uuid,
                Name = Name
            };
            floor.Position = Position?.DeepCopy();
            floor.Rotation = Rotation?.DeepCopy();
            // UserData gets a new dictionary, but its values are the same references, so mutable
            // values are shared with the original.
            floor.UserData = UserData?.ToDictionary(p => p.Key, p => p.Value);
            floor.Geometry = Geometry?.DeepCopy();
            floor.Contour = Contour?.DeepCopy();
            floor.Height = Height;
            return floor;
        }

        /// <summary>
        /// get name
        /// </summary>
        /// <returns></returns>
        public string GetName()
        {
            // use userdata
            if (UserData == null || UserData.Count == 0)
                return Name;
            // try find category
            if (UserData.ContainsKey(CATEGORY))
                return UserData[CATEGORY] as string;
            // The category entry wins over the name entry. For example, {category:"Parking",
            // name:"P1"} returns "Parking". A value that is not a string gives null instead of
            // falling back.
            if (UserData.ContainsKey(NAME))
                return UserData[NAME] as string;
            // This line is reached when the user data is non-empty but has neither key.
            return Name;
        }
    }
}
