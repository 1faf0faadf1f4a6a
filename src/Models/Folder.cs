using MongoDB.Bson.Serialization.Attributes;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Platform.Nemesis.DAL.Models
{
    /// <summary>
    /// Tree of folders, each listing project ids.
    /// </summary>
    public sealed class Folder : IDeepCopy<Folder>
    {
        /// <summary>
        /// folder name
        /// </summary>
        public string FolderName
        {
            get;
            set;
        }

        /// <summary>
        /// id
        /// </summary>
        public string FolderId
        {
            get;
            set;
        }

        /// <summary>
        /// folders
        /// </summary>
        public List<Folder> Folders
        {
            get;
            set;
        }

        /// <summary>
        /// project ids
        /// </summary>
        public List<string> Projects
        {
            get;
            set;
        }

        // clean folders
        public void CleanFolders(List<string> projects)
        {
            // Keeps only projects present in the given list. This throws if Projects or projects
            // is null.
            Projects = Projects.Where(o => projects.Contains(o)).ToList();
            if (Folders != null && Folders.Count > 0)
            {
                // Children are cleaned first, so a child emptied by this pass is also removed.
                Folders.ForEach(o => o.CleanFolders(projects));
                // Removal goes through a snapshot list, because removing items while enumerating
                // Folders directly would throw. A child with a null Folders list counts as empty.
                Folders.Where(o => (o.Folders == null || o.Folders.Count == 0) && o.Projects.Count == 0).ToList().ForEach(o => Folders.Remove(o));
            }
        }

        /// <inheritdoc/>
        public Folder DeepCopy()
        {
            var folder = new Folder
            {
                FolderName = FolderName,
                FolderId = FolderId
            };
            folder.Folders = Folders?.Select(f => f.DeepCopy()).ToList();
            // Strings are immutable, so copying the list is enough to detach it.
            folder.Projects = Projects?.Select(p => p).ToList();
            return folder;
        }

        /// <summary>
        /// delete project
        /// </summary>
        /// <param name="projectId">projectId</param>
        public void DeleteProject(string projectId)
        {
            if (this.Folders != null)
            {
                // Recursion reaches every depth. Empty folders are kept, unlike in CleanFolders.
                foreach (var item in this.Folders)
                {
                    item.DeleteProject(projectId);
                }
            }
            if (this.Projects != null && this.Projects.Contains(projectId))
            {
                // List.Remove drops only the first match. A duplicate id stays in the list.
                this.Projects.Remove(projectId);
            }
        }
    }

    // db
    [BsonIgnoreExtraElements]
    public sealed class FolderDB : EntityBD
    {
        /// <summary>
        /// parent id
        /// </summary>
        public string ParentId
        {
            get;
            set;
        }

        /// <summary>
        /// name
        /// </summary>
        public string Name
        {
            get;
            set;
        }

        /// <summary>
        /// companyId
        /// </summary>
        public long CompanyId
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
        /// updatning time
        /// </summary>
        public DateTime UpdatingTime
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Same folder for the API layer, with times given as numbers instead of DateTime.
    /// </summary>
    public sealed class FolderVM : EntityVM
    {
        /// <summary>
        /// patent id
        /// </summary>
        public string ParentId
        {
            get;
            set;
        }

        /// <summary>
        /// companyId
        /// </summary>
        public long CompanyId
        {
            get;
            set;
        }

        /// <summary>
        /// name
        /// </summary>
        public string Name
        {
            get;
            set;
        }

        /// <summary>
        /// creation time
        /// </summary>
        public long CreationTime
        {
            get;
            set;
        }

        /// <summary>
        /// updatning time
        /// </summary>

        public long UpdatingTime
        {
            get;
            set;
        }
    }
}
