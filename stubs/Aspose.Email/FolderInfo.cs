// Stand-in for FolderInfo of Aspose.Email, a paid package that this project does not use:
// only the members that MainWindow calls, and the constructor it takes to make one.
namespace Aspose.Email.Storage.Pst
{
    public class FolderInfo
    {
        private readonly string strDisplayName;
        private readonly FolderInfo parentFolder;

        public FolderInfo(string displayName, string containerClass, FolderInfo parent)
        {
            strDisplayName = displayName;
            ContainerClass = containerClass;
            parentFolder = parent;
        }

        public string ContainerClass { get; }

        /// <summary>
        /// The names from the root folder down to this one, joined by '\'.
        /// </summary>
        public string RetrieveFullPath()
        {
            if (parentFolder == null)
                return strDisplayName;
            return parentFolder.RetrieveFullPath() + "\\" + strDisplayName;
        }
    }
}
