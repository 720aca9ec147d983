/*
 * Covers ConnectDB reading a container's header rows and AddNode placing a PST folder in the tree.
 * The AddNode tests build FolderInfo objects under one shared root so their full path is known,
 * then check the node's text and icon index and the FolderInfoClass entry kept in lstFolderInfo.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Aspose.Email.Storage.Pst;
using PSTConverterWizard;
using Xunit;

namespace PSTConverterWizard.Tests
{
    public class ContainerTests
    {
        [Fact]
        public void ConnectDB_ReadsTheHeaderRowsOfTheContainer()
        {
            string store = Path.Combine(Ui.NewFolder(), "store.sqlite");
            // Only the rows with PropName 1 under ParentUID 10 are expected back: 503 has PropName
            // 2 and 504 sits under container 11.
            Store.Exec(store, "create table ItemProperties (ParentUID integer, PropName integer, Data)");
            string insert = "insert into ItemProperties values (@p0, @p1, @p2)";
            Store.Exec(store, insert, 10, 1, 501);
            Store.Exec(store, insert, 10, 1, 502);
            Store.Exec(store, insert, 10, 2, 503);
            Store.Exec(store, insert, 11, 1, 504);
            using (var window = new MainWindow())
            {
                StreamWriter writer = null;
                // Here the fourth argument is true and the fifth names the store; the sixth, 10,
                // is the container whose rows arrDBContainersUIDs must hold, in insert order.
                Assert.True(window.ConnectDB("", ref writer, "", true, store, 10, 7, false));
                Assert.Equal(new[] { 501, 502 }, window.arrDBContainersUIDs);
            }
        }

        private static readonly FolderInfo Root = new FolderInfo("Top of Personal Folders", "", null);

        [Fact]
        public void AddNode_AddsTheFolderWithItsIconAndKeepsItsFullPath()
        {
            using (var window = new MainWindow())
            {
                window.AddNode("inbox", window.tvFolders.Nodes, "Inbox", new FolderInfo("Inbox", "IPF.Note", Root));

                TreeNode node = Assert.Single(window.tvFolders.Nodes.Cast<TreeNode>());
                Assert.Equal("Inbox", node.Text);
                Assert.Equal(3, node.ImageIndex);
                FolderInfoClass kept = Assert.Single(window.lstFolderInfo);
                Assert.Equal("Inbox", kept.FolderName);
                // Parent holds the folder's full path from RetrieveFullPath, root name first,
                // joined by a backslash.
                Assert.Equal("Top of Personal Folders\\Inbox", kept.Parent);
            }
        }

        /// <summary>
        /// IPF.StickyNote maps to icon 4, and IPF.Note.Custom maps to icon 3, the same icon as a
        /// plain IPF.Note folder.
        /// </summary>
        [Theory]
        [InlineData("Sent Notes", "IPF.StickyNote", 4)]
        [InlineData("Projects", "IPF.Note.Custom", 3)]
        public void AddNode_FirstMatchingRuleWinsTheIcon(string name, string containerClass, int imageIndex)
        {
            using (var window = new MainWindow())
            {
                window.AddNode(name, window.tvFolders.Nodes, name, new FolderInfo(name, containerClass, Root));
                Assert.Equal(imageIndex, window.tvFolders.Nodes[0].ImageIndex);
            }
        }

        [Fact]
        public void AddNode_EmptyNameAddsNothing()
        {
            using (var window = new MainWindow())
            {
                // An empty name leaves both the tree and lstFolderInfo untouched, even with a
                // valid container class.
                window.AddNode("", window.tvFolders.Nodes, "", new FolderInfo("", "IPF.Note", Root));
                Assert.Empty(window.tvFolders.Nodes);
                Assert.Empty(window.lstFolderInfo);
            }
        }
    }
}
