/*
 * Stores workspace data per user and per company: project ids grouped under folders, a user
 * configuration, a metadata string and a free-form user-data dictionary. UserDataObject keeps that
 * dictionary as JSON strings in _userData, which MongoDB stores and JSON output omits. Its
 * UserData property converts to and from object values on every access. The space-data classes
 * inherit this storage, and each class's DeepCopy rebuilds its nested objects.
 * UpperCaseGuidConverter is a write-only Newtonsoft converter that emits Guids in upper case.
 */
using DesignData.JsonHelper;
using MongoDB.Bson.Serialization.Attributes;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Platform.Nemesis.DAL.Models
{
    /// <summary>
    /// Only writing is customised; because CanRead is false, Newtonsoft reads Guids with its
    /// default handling.
    /// </summary>
    public class UpperCaseGuidConverter : JsonConverter
    {
        public override void WriteJson(JsonWriter writer, object value,
            JsonSerializer serializer)
        {
            var guid = (Guid)value;
            // Guid.ToString uses the hyphenated "D" form in lower case, and ToUpper turns its hex
            // letters a–f into A–F; digits and hyphens are unchanged.
            var uppercaseString = guid.ToString().ToUpper();
            writer.WriteValue(uppercaseString);
        }

        public override object ReadJson(JsonReader reader, Type objectType,
            object existingValue, JsonSerializer serializer)
        {
            // Not reached in normal serialization, because CanRead returns false.
            throw new NotImplementedException("UpperCaseGuidConverter: Unnecessary because CanRead is false. The type will skip the converter.");
        }

        public override bool CanRead => false;

        /// <summary>
        /// Matches only the exact Guid type by type equality.
        /// </summary>
        public override bool CanConvert(Type objectType) => objectType == typeof(Guid);
    }

    public class UserDataObject: IDeepCopy<UserDataObject>
    {
        /// <summary>
        /// Holds each value already serialized to a JSON string; this is the field that persists,
        /// while UserData is the form that JSON clients see.
        /// </summary>
        [JsonIgnore]
        public Dictionary<string, string> _userData { get; set; }

        [BsonIgnore]
        public Dictionary<string, object> UserData
        {
            // Builds a new dictionary on every read, deserializing each value. Changing the
            // returned dictionary therefore stores nothing; use the setter or AddUserDataObject
            // instead.
            get
            {
                if (_userData == null)
                    return null;
                return _userData.ToDictionary(p => p.Key, p => p.Value.FromJson<object>());
            }

            // Replaces the whole store by serializing every value; assigning null clears it.
            set
            {
                _userData = value?.ToDictionary(p => p.Key, p => p.Value.AsJson());
            }
        }
        /// <summary>
        /// Serializes the value, creates the dictionary if needed, then inserts the key or
        /// overwrites an existing one.
        /// </summary>
        public void AddUserDataObject(string key, object data)
        {
            var json = data.AsJson();
            if (_userData == null)
                _userData = new Dictionary<string, string>();
            if (_userData.ContainsKey(key))
                _userData[key] = json;
            else
                _userData.Add(key, json);
        }

        /// <summary>
        /// Reading UserData deserializes the values and the setter serializes them again, so the
        /// copy gets freshly built strings; a null store stays null.
        /// </summary>
        public UserDataObject DeepCopy()
        {
            return new UserDataObject()
            {
                UserData = UserData?.ToDictionary(p => p.Key, p => p.Value)
            };
        }
    }


    [BsonIgnoreExtraElements]
    public sealed class UserSpaceDataDB : BaseSpaceDataDB, IDeepCopy<UserSpaceDataDB>
    {
        /// <summary>
        /// UserId is the MongoDB document _id, so there is one document per user.
        /// </summary>
        [BsonId]
        public string UserId { get; set; }
        public List<CompanySpaceDataDB> Companies { get; set; }
        public UserConfig Config { get; set; }

        /// <summary>
        /// A null Companies becomes an empty list, and each company is copied with its own
        /// DeepCopy.
        /// </summary>
        public UserSpaceDataDB DeepCopy()
        {
            return new UserSpaceDataDB()
            {
                UserId = UserId,
                ProjectManagement = this.ProjectManagement?.DeepCopy(),
                UserData = UserData?.ToDictionary(p => p.Key, p => p.Value),
                Meta = Meta,
                Companies = Companies?.Select(o => o.DeepCopy()).ToList() ?? new List<CompanySpaceDataDB>(),
                Config = Config?.DeepCopy()
            };
        }
    }

    [BsonIgnoreExtraElements]
    public sealed class CompanySpaceDataDB : BaseSpaceDataDB, IDeepCopy<CompanySpaceDataDB>
    {
        public long CompanyId { get; set; }
        public CompanySpaceDataDB DeepCopy()
        {
            return new CompanySpaceDataDB()
            {
                CompanyId = CompanyId,
                ProjectManagement = this.ProjectManagement?.DeepCopy(),
                UserData = UserData?.ToDictionary(p => p.Key, p => p.Value),
                Meta = Meta
            };
        }
    }

    [BsonIgnoreExtraElements]
    public class BaseSpaceDataDB : UserDataObject, IDeepCopy<BaseSpaceDataDB>
    {
        public ProjectManagement ProjectManagement { get; set; }
        public string Meta { get; set; }

        /// <summary>
        /// The new modifier hides UserDataObject.DeepCopy, so the copy you get depends on the
        /// static type. Through a UserDataObject reference, the base copy runs and
        /// ProjectManagement and Meta are not carried over.
        /// </summary>
        new public BaseSpaceDataDB DeepCopy()
        {
            return new BaseSpaceDataDB()
            {
                ProjectManagement = this.ProjectManagement?.DeepCopy(),
                UserData = UserData?.ToDictionary(p => p.Key, p => p.Value),
                Meta = Meta
            };
        }

        /// <summary>
        /// Does nothing when ProjectManagement is null. Otherwise it removes the id from the
        /// top-level list and then lets each folder remove it too. List.Remove drops only the first
        /// match, and AddProject does not check for duplicates, so an id added twice is still
        /// listed after one delete.
        /// </summary>
        public void DeleteProject(string projectId)
        {
            if (ProjectManagement != null)
            {
                if (ProjectManagement.Projects != null && ProjectManagement.Projects.Contains(projectId))
                {
                    ProjectManagement.Projects.Remove(projectId);
                }
                if (ProjectManagement.Folders != null)
                {
                    foreach (var folder in ProjectManagement.Folders)
                    {
                        folder.DeleteProject(projectId);
                    }
                }
            }
        }
        /// <summary>
        /// Creates ProjectManagement and its Projects list when they are missing, then appends the
        /// id without checking for duplicates.
        /// </summary>
        public void AddProject(string projectId)
        {
            if (ProjectManagement == null)
            {
                ProjectManagement = new ProjectManagement();
            }
            if (ProjectManagement.Projects == null)
            {
                ProjectManagement.Projects = new List<string>();
            }
            ProjectManagement.Projects.Add(projectId);
        }
    }

    /// <summary>
    /// Carries user data as plain objects, without the JSON-string storage layer of UserDataObject.
    /// </summary>
    public sealed class UserDataVM
    {
        public Dictionary<string, object> UserData { get; set; }
        public UserConfig Config { get; set; }
    }

    public sealed class UserSpaceDataVM
    {
        public ProjectManagement ProjectManagement { get; set; }
        public Dictionary<string, object> UserData { get; set; }
        public string Meta { get; set; }
    }

    public sealed class ProjectManagement: IDeepCopy<ProjectManagement>
    {
        public List<Folder> Folders { get; set; }
        public List<string> Projects { get; set; }

        /// <summary>
        /// Projects is copied into a new list; the strings can be shared because they are
        /// immutable. Each folder is copied with its own DeepCopy, and null lists stay null.
        /// </summary>
        public ProjectManagement DeepCopy()
        {
            return new ProjectManagement()
            {
                Folders = Folders?.Select(o => o.DeepCopy()).ToList(),
                Projects = Projects?.Select(o => o).ToList(),
            };
        }
    }

    [BsonIgnoreExtraElements]
    public sealed class UserConfig : IDeepCopy<UserConfig>
    {
        public MagneticsConfig Magnetics { get; set; }
        public bool IsImperial { get; set; }
        public string HotKeyPreset { get; set; }

        /// <summary>
        /// Only IsImperial is set; Magnetics and HotKeyPreset start as null.
        /// </summary>
        public static UserConfig CreateDefault()
        {
            return new UserConfig()
            {
                IsImperial = true,
            };
        }

        /// <summary>
        /// A null HotKeyPreset becomes an empty string in the copy, so copying a default config
        /// changes that field from null to "".
        /// </summary>
        public UserConfig DeepCopy()
        {
            return new UserConfig()
            {
                Magnetics = Magnetics?.DeepCopy(),
                IsImperial = IsImperial,
                HotKeyPreset = HotKeyPreset ?? string.Empty
            };
        }
    }
}
