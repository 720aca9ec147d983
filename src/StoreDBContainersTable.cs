namespace PSTConverterWizard
{
    /// <summary>
    /// One container (account root or folder) listed from a SQLite store.
    /// </summary>
    public class StoreDBContainersTable
    {
        public string szDBPath;
        public int iContainerID;
        public int iParentContainerID;
        public int iAccountID;
        public string szLabel;
        public object hItemDB;
    }
}
