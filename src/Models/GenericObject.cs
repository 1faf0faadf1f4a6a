using MongoDB.Bson.Serialization.Attributes;
using System;
using System.Linq;

namespace Platform.Nemesis.DAL.Models
{
    /// <summary>
    /// constantns
    /// </summary>
    public static class GenericObjectExtention
    {
        /// <summary>
        /// type
        /// </summary>
        public static string ObjType { get; private set; } = "objfile";
    }

    /// <summary>
    /// Stored object with an arbitrary string payload in Data. Its Type decides how Data is read.
    /// </summary>
    [BsonIgnoreExtraElements]
    public sealed class GenericObjectDB : UserDataObject, IDeepCopy<GenericObjectDB>
    {
        /// <summary>
        /// is obj type
        /// </summary>
        /// <returns></returns>
        public bool IsObjType() => GenericObjectExtention.ObjType.Equals(Type, StringComparison.InvariantCultureIgnoreCase);

        /// <summary>
        /// id
        /// </summary>
        [BsonId]
        public Guid Uuid
        {
            get;
            set;
        }

        /// <summary>
        /// Name
        /// </summary>
        public string Name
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
        /// data
        /// </summary>
        public string Data
        {
            get;
            set;
        }

        /// <summary>
        /// creation time
        /// </summary>
        public DateTime CreationTime
        {
            get;
            set;
        }

        /// <summary>
        /// updating time
        /// </summary>
        public DateTime UpdatingTime
        {
            get;
            set;
        }

        /// <summary>
        /// last edit user
        /// </summary>
        public string LastEditUserId
        {
            get;
            set;
        }

        /// <summary>
        /// company id
        /// </summary>
        public long CompanyId
        {
            get;
            set;
        }

        /// <inheritdoc/>
        public GenericObjectDB DeepCopy()
        {
            // Every field, including audit fields, is copied. The copy is the same record with the
            // same Uuid.
            var genericObjectDB = new GenericObjectDB()
            {
                Uuid = Uuid,
                Name = Name,
                Type = Type,
                Data = Data
            };
            // This makes a new dictionary that shares its value objects with the source.
            genericObjectDB.UserData = UserData?.ToDictionary(p => p.Key, p => p.Value);
            genericObjectDB.CreationTime = CreationTime;
            genericObjectDB.UpdatingTime = UpdatingTime;
            genericObjectDB.LastEditUserId = LastEditUserId;
            genericObjectDB.CompanyId = CompanyId;
            return genericObjectDB;
        }
    }

    /// <summary>
    /// generic object vm
    /// </summary>
    public class GenericObjectVM : UserDataObject
    {
        /// <summary>
        /// uuid
        /// </summary>
        public Guid Uuid
        {
            get; set;
        }

        /// <summary>
        /// name
        /// </summary>
        public string Name
        {
            get; set;
        }

        /// <summary>
        /// type
        /// </summary>
        public string Type
        {
            get; set;
        }

        /// <summary>
        /// data
        /// </summary>
        public string Data
        {
            get; set;
        }

        /// <summary>
        /// creation time
        /// </summary>
        public long CreationTime
        {
            // Numeric counterpart of the stored DateTime. The conversion is done outside this
            // class.
            get; set;
        }

        /// <summary>
        /// updatining time
        /// </summary>
        public long UpdatingTime
        {
            get; set;
        }

        /// <summary>
        /// last edit user id
        /// </summary>
        public string LastEditUserId
        {
            get; set;
        }
    }
}
