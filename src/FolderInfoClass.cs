namespace PSTConverterWizard
{
    /// <summary>
    /// A PST folder added to the tree and the full path of its folder.
    /// </summary>
    public class FolderInfoClass
    {
        public string FolderName { get; set; }
        public string Parent { get; set; }
    }
}
