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
                Assert.True(Directory.Exists(window.strSystemTFtmpDirectoryEXT));
            }
        }

        [Fact]
        public void LoadButton_ShowsMachineThenSourceFolderThenNestedSubfolders()
        {
            string source = Ui.NewFolder();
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
                Ui.ClickAndWaitForTree(window, window.btnLoadFolder);

                TreeNode machine = Assert.Single(window.tvFolders.Nodes.Cast<TreeNode>());
                Assert.Empty(Assert.Single(machine.Nodes.Cast<TreeNode>()).Nodes);
            }
        }
    }
}
