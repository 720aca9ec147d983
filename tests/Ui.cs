using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using PSTConverterWizard;
using Xunit;

// Every test makes a Form: run them one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PSTConverterWizard.Tests
{
    static class Ui
    {
        public static string NewFolder()
        {
            return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "pstcw-" + Guid.NewGuid().ToString("N"))).FullName;
        }

        /// <summary>
        /// Clicks the button, then pumps the message loop until FillTree's last step has expanded the tree.
        /// </summary>
        public static void ClickAndWaitForTree(MainWindow window, Button button)
        {
            button.PerformClick();
            DateTime until = DateTime.Now.AddSeconds(30);
            while (!(window.tvFolders.Nodes.Count > 0 && window.tvFolders.Nodes[0].IsExpanded) && DateTime.Now < until)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        /// <summary>
        /// Picks files as a user does: once the open dialog shows, types the quoted names into its
        /// file name box and presses its Open button.
        /// </summary>
        public static void PickFilesAndWaitForTree(MainWindow window, string folder, params string[] names)
        {
            window.ofdEDBFileSelector.InitialDirectory = folder;
            var timer = new System.Windows.Forms.Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f != window);
                if (dialog == null)
                    return;
                timer.Stop();
                dialog.Controls.OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text =
                    string.Join(" ", names.Select(n => "\"" + n + "\""));
                dialog.AcceptButton.PerformClick();
            };
            timer.Start();
            ClickAndWaitForTree(window, window.btnSelectFiles);
            timer.Dispose();
        }
    }
}
