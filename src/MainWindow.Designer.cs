namespace PSTConverterWizard
{
    partial class MainWindow
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.txtThunderbird = new System.Windows.Forms.TextBox();
            this.btnLoadFolder = new System.Windows.Forms.Button();
            this.btnSelectFiles = new System.Windows.Forms.Button();
            this.tvFolders = new System.Windows.Forms.TreeView();
            this.ofdEDBFileSelector = new System.Windows.Forms.OpenFileDialog();
            this.SuspendLayout();
            //
            // txtThunderbird
            //
            this.txtThunderbird.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.txtThunderbird.Location = new System.Drawing.Point(12, 14);
            this.txtThunderbird.Name = "txtThunderbird";
            this.txtThunderbird.Size = new System.Drawing.Size(380, 20);
            this.txtThunderbird.TabIndex = 0;
            //
            // btnLoadFolder
            //
            this.btnLoadFolder.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnLoadFolder.Location = new System.Drawing.Point(398, 12);
            this.btnLoadFolder.Name = "btnLoadFolder";
            this.btnLoadFolder.Size = new System.Drawing.Size(85, 23);
            this.btnLoadFolder.TabIndex = 1;
            this.btnLoadFolder.Text = "Load folder";
            this.btnLoadFolder.Click += new System.EventHandler(this.btnLoadFolder_Click);
            //
            // btnSelectFiles
            //
            this.btnSelectFiles.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSelectFiles.Location = new System.Drawing.Point(489, 12);
            this.btnSelectFiles.Name = "btnSelectFiles";
            this.btnSelectFiles.Size = new System.Drawing.Size(85, 23);
            this.btnSelectFiles.TabIndex = 2;
            this.btnSelectFiles.Text = "Select files";
            this.btnSelectFiles.Click += new System.EventHandler(this.btnSelectFiles_Click);
            //
            // tvFolders
            //
            this.tvFolders.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.tvFolders.Location = new System.Drawing.Point(12, 44);
            this.tvFolders.Name = "tvFolders";
            this.tvFolders.Size = new System.Drawing.Size(562, 406);
            this.tvFolders.TabIndex = 3;
            //
            // ofdEDBFileSelector
            //
            this.ofdEDBFileSelector.Filter = "Store files (*.edb;*.sqlite;*.sqlitedb)|*.edb;*.sqlite;*.sqlitedb";
            this.ofdEDBFileSelector.Multiselect = true;
            //
            // MainWindow
            //
            this.ClientSize = new System.Drawing.Size(586, 462);
            this.Controls.Add(this.txtThunderbird);
            this.Controls.Add(this.btnLoadFolder);
            this.Controls.Add(this.btnSelectFiles);
            this.Controls.Add(this.tvFolders);
            this.Name = "MainWindow";
            this.Text = "PSTConverterWizard";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        public System.Windows.Forms.TextBox txtThunderbird;
        public System.Windows.Forms.Button btnLoadFolder;
        public System.Windows.Forms.Button btnSelectFiles;
        public System.Windows.Forms.TreeView tvFolders;
        public System.Windows.Forms.OpenFileDialog ofdEDBFileSelector;
    }
}
