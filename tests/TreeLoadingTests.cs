/*
 * Drives the shown MainWindow through its two buttons and checks the tree it builds: a
 * machine-name root, one node for the source folder, and under it either that folder's subfolders
 * or each picked store's accounts and folders. Ui pumps messages until the root node is expanded,
 * so the assertions run on a finished tree.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PSTConverterWizard;
using Xunit;

namespace PSTConverterWizard.Tests
{
    public class TreeLoadingTests
    {
        [Fact]
        public void Start_ShowsTheTreeTheSourceBoxAndBothButtons()
        {
            using (var window = new MainWindow())
            {
                window.Show();
                Assert.True(window.tvFolders.Visible && window.txtThunderbird.Visible);
                Assert.True(window.btnLoadFolder.Visible && window.btnSelectFiles.Visible);
                // Creating the window must also leave its strSystemTFtmpDirectoryEXT folder on
                // disk.
                Assert.True(Directory.Exists(window.strSystemTFtmpDirectoryEXT));
            }
        }

        [Fact]
        public void LoadButton_ShowsMachineThenSourceFolderThenNestedSubfolders()
        {
            string source = Ui.NewFolder();
            // A nests A1 so the test can check that subfolders of subfolders are added and
            // expanded too.
            Directory.CreateDirectory(Path.Combine(source, "A", "A1"));
            Directory.CreateDirectory(Path.Combine(source, "B"));
            using (var window = new MainWindow())
            {
                window.Show();
                window.txtThunderbird.Text = source;
                Ui.ClickAndWaitForTree(window, window.btnLoadFolder);

                TreeNode machine = Assert.Single(window.tvFolders.Nodes.Cast<TreeNode>());
                Assert.Equal(Environment.MachineName, machine.Text);
                TreeNode folder = Assert.Single(machine.Nodes.Cast<TreeNode>());
                Assert.Equal(source, folder.Text);
                // Sibling order is not asserted, so the texts are sorted before comparing.
                Assert.Equal(new[] { "A", "B" }, folder.Nodes.Cast<TreeNode>().Select(n => n.Text).OrderBy(t => t));
                TreeNode a = folder.Nodes.Cast<TreeNode>().Single(n => n.Text == "A");
                Assert.Equal("A1", Assert.Single(a.Nodes.Cast<TreeNode>()).Text);
                Assert.True(folder.IsExpanded && a.IsExpanded);
            }
        }

        [Fact]
        public void LoadButton_WithAnEmptyBoxAddsNoSubfolders()
        {
            using (var window = new MainWindow())
            {
                window.Show();
                // With txtThunderbird left empty the source node still appears, but it has no
                // children.
                Ui.ClickAndWaitForTree(window, window.btnLoadFolder);

                TreeNode machine = Assert.Single(window.tvFolders.Nodes.Cast<TreeNode>());
                Assert.Empty(Assert.Single(machine.Nodes.Cast<TreeNode>()).Nodes);
            }
        }

        private static string[] Texts(TreeNode node)
        {
            return node.Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray();
        }

        [Fact]
        public void SelectFiles_ShowsEachStoresAccountsAndFoldersAndEachEdbFile()
        {
            string folder = Ui.NewFolder();
            string store = Path.Combine(folder, "store.sqlite");
            // Account AccountId 7 on device-7 owns three Types rows: Inbox and Mailbox at the top
            // (ParentUID 0), and Projects under Inbox.
            Store.AddAccount(store, 1, 7, "device-7");
            Store.AddType(store, 10, 0, 7, "Inbox", 2);
            Store.AddType(store, 11, 10, 7, "Projects", 2);
            Store.AddType(store, 12, 0, 7, "Mailbox", 1);
            File.WriteAllText(Path.Combine(folder, "mail.edb"), "");
            using (var window = new MainWindow())
            {
                window.Show();
                Ui.PickFilesAndWaitForTree(window, folder, "store.sqlite", "mail.edb");

                TreeNode machine = Assert.Single(window.tvFolders.Nodes.Cast<TreeNode>());
                Assert.Equal(Environment.MachineName, machine.Text);
                TreeNode source = Assert.Single(machine.Nodes.Cast<TreeNode>());
                Assert.Equal(folder, source.Text);
                // The account node is named by its LocalDeviceUID and the .edb file by its name
                // without extension.
                Assert.Equal(new[] { "device-7", "mail" }, Texts(source).OrderBy(t => t));
                TreeNode account = source.Nodes.Cast<TreeNode>().Single(n => n.Text == "device-7");
                // Calendar comes first and is present though no Types row names it; the Class 1
                // Mailbox row is left out of the tree.
                Assert.Equal(new[] { "Calendar", "Inbox" }, Texts(account));
                // Nodes[1] is Inbox, so Projects, with ParentUID 10, nests under it.
                Assert.Equal(new[] { "Projects" }, Texts(account.Nodes[1]));
            }
        }

        [Fact]
        public void SelectFiles_StoreWithoutTypesTableStillShowsItsAccountAndCalendar()
        {
            string folder = Ui.NewFolder();
            // Only a MailAccounts table is written, so this store has no Types table at all.
            Store.AddAccount(Path.Combine(folder, "old.sqlitedb"), 1, 3, "device-3");
            using (var window = new MainWindow())
            {
                window.Show();
                Ui.PickFilesAndWaitForTree(window, folder, "old.sqlitedb");

                TreeNode source = window.tvFolders.Nodes[0].Nodes[0];
                Assert.Equal(new[] { "device-3" }, Texts(source));
                // Calendar is the single child still added under the account.
                Assert.Equal(new[] { "Calendar" }, Texts(source.Nodes[0]));
            }
        }
    }
}
