/*
 * A WinForms form builds a folder tree in tvFolders, and a helper rewrites strings by substring
 * replacement. The button handlers clear the tree and start FillTree on a background thread. Tree
 * nodes are added on the UI thread through Invoke and the Add delegate. Control.Invoke waits for
 * the call to finish, and AddToTree stores the new node in the shared field tn. Because of this,
 * the recursive loaders read tn straight after each Invoke and use it as the parent for the next
 * level. AddLog appends lines to Log.txt in a working folder under the temp path, which the
 * constructor creates.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace PSTConverterWizard
{
    public partial class MainWindow : System.Windows.Forms.Form
    {
		/// <summary>
		/// Same signature as AddToTree, so it can wrap that method for tvFolders.Invoke with the
		/// arguments passed as an object array.
		/// </summary>
		public delegate void Add(TreeNode parent, string text, int imageIndex, int selectedImageIndex);

		public int iVCFCount = 0;
		public int iParseDB = 0;
		public bool blInterrupt = false;
		public bool blMigrationStop = false;
		public bool blMultipleFilesMigration = false;
		public bool bReadingMailbirdDB = false;
		public string strSourceDirectory = "";
		public string strSelectedPath = "";
		public string strSystemTFtmpDirectoryEXT = "";
		/// <summary>
		/// Hand-off slot written by AddToTree on the UI thread and read by the loaders on the
		/// worker thread. Any Invoke of AddToTree overwrites it, so it is read at once after each
		/// call.
		/// </summary>
		public TreeNode tn = null;
		/// <summary>
		/// Flat list of containers that FillAllFoldersForSQLITE scans by parent and account id to
		/// rebuild the hierarchy.
		/// </summary>
		public LinkedList<StoreDBContainersTable> lstEdbContainers = new LinkedList<StoreDBContainersTable>();
		public List<int> arrDBContainersUIDs = new List<int>();
		public List<FolderInfoClass> lstFolderInfo = new List<FolderInfoClass>();
		public ArrayList ExtractFilesListFrom = new ArrayList();
		public ArrayList arrSelectedCount = new ArrayList();
		public ArrayList arrSelectedEmailsUID = new ArrayList();
		public ArrayList ListOfSelectedMessages = new ArrayList();
		public ArrayList alTreeNodes = new ArrayList();

		public MainWindow()
		{
			// Must come first, because it creates tvFolders and the other designer controls that
			// the rest of the form uses.
			InitializeComponent();
			// Working folder of the program under the system temp folder, ending in a separator.
			strSystemTFtmpDirectoryEXT = Path.Combine(Path.GetTempPath(), "PSTConverterWizard") + Path.DirectorySeparatorChar;
			// Does nothing when the folder already exists. Creating it up front lets AddLog append
			// to Log.txt without building the path itself.
			Directory.CreateDirectory(strSystemTFtmpDirectoryEXT);
		}

		private void btnLoadFolder_Click(object sender, EventArgs e)
		{
			// Clears the tree on the UI thread before the worker starts, so a new load does not
			// add nodes under those of an earlier one.
			tvFolders.Nodes.Clear();
			blMultipleFilesMigration = false;
			// The path is read from the text box here, on the UI thread, so the worker thread gets
			// it from a plain field and not from the control.
			strSourceDirectory = txtThunderbird.Text;
			// Background threads do not keep the process alive, so closing the form ends a load
			// that is still running.
			new Thread(FillTree) { IsBackground = true }.Start();
		}

		private void btnSelectFiles_Click(object sender, EventArgs e)
		{
			// Only an OK result starts a load; cancelling leaves the tree and
			// blMultipleFilesMigration as they were.
			if (ofdEDBFileSelector.ShowDialog() == DialogResult.OK)
			{
				tvFolders.Nodes.Clear();
				// Unlike the folder button, this path leaves strSourceDirectory unchanged, so it
				// keeps whatever value an earlier load set.
				blMultipleFilesMigration = true;
				new Thread(FillTree) { IsBackground = true }.Start();
			}
		}

		/// <summary>
		/// Adds a node under parent (at the root when parent is null) and keeps it in tn. Runs on
		/// the UI thread through tvFolders.Invoke.
		/// </summary>
		public void AddToTree(TreeNode parent, string text, int imageIndex, int selectedImageIndex)
		{
			// A null parent means a top-level node.
			TreeNodeCollection nodes = (parent == null) ? tvFolders.Nodes : parent.Nodes;
			// The name serves as both key and text. TreeNodeCollection allows duplicate keys, so
			// two folders with the same name both appear. The returned node goes into tn for the
			// caller to use as the next parent.
			tn = nodes.Add(text, text, imageIndex, selectedImageIndex);
		}

		/// <summary>
		/// Appends a line to the log file of the working folder, after the date and time when
		/// blDateTime is set.
		/// </summary>
		public void AddLog(string strLog, bool blDateTime)
		{
			// Any I/O error, for example a locked or missing log file, is swallowed so logging
			// never interrupts the caller.
			try
			{
				// Prefixes a 24-hour local timestamp in yyyy-MM-dd HH:mm:ss form, followed by a
				// space.
				if (blDateTime)
					strLog = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + strLog;
				// Plain concatenation works only because strSystemTFtmpDirectoryEXT already ends
				// with a directory separator.
				File.AppendAllText(strSystemTFtmpDirectoryEXT + "Log.txt", strLog + Environment.NewLine);
			}
			catch { }
		}

		/// <summary>
		/// Adds a node for each subfolder of strPath under parent, recursively.
		/// </summary>
		public void LoadSourceFolders(string strPath, TreeNode parent)
		{
			// A missing path adds nothing, whether it is the starting folder or a subfolder
			// removed while the scan runs.
			if (!Directory.Exists(strPath))
				return;
			// Exceptions from GetDirectories, such as access denied, are not caught here and reach
			// the caller.
			foreach (string strFolder in Directory.GetDirectories(strPath))
			{
				// Invoke runs AddToTree on the UI thread and returns only when it is done. The
				// node text is the last path segment, so for a folder B inside the source folder
				// the node reads just B.
				tvFolders.Invoke(new Add(AddToTree), new object[] { parent, Path.GetFileName(strFolder), 0, 0 });
				// this.tn now holds the node just added, so recursion places children under it.
				// With B containing C, C is added under B before B's next sibling is visited. The
				// recursion depth equals the folder depth.
				LoadSourceFolders(strFolder, this.tn);
			}
		}

		/// <summary>
		/// Last step of loading: expands the whole tree.
		/// </summary>
		public void FillAllFolders()
		{
			// ExpandAll touches the control, so it too is marshalled to the UI thread.
			tvFolders.Invoke(new MethodInvoker(tvFolders.ExpandAll));
		}

		/// <summary>
		/// Adds the containers of lstEdbContainers that have this parent and account under parent,
		/// each with its own children.
		/// </summary>
		public void FillAllFoldersForSQLITE(TreeNode parent, int iParentContainerID, int iAccountID)
		{
			// Each call scans the whole list, so building the tree costs the list length times the
			// number of nodes added. The parent links must form a tree, or the recursion does not
			// end.
			foreach (StoreDBContainersTable dbContainer in lstEdbContainers)
			{
				// Both ids must match, so a container under the same parent id but in another
				// account is skipped. For example, a call with parent id 0 and account 1 adds a
				// container with id 5, then recurses to find the containers whose parent id is 5
				// in account 1.
				if (dbContainer.iParentContainerID == iParentContainerID && dbContainer.iAccountID == iAccountID)
				{
					tvFolders.Invoke(new Add(AddToTree), new object[] { parent, dbContainer.szLabel, 0, 0 });
					// tn is the node just created for this container, set by the synchronous
					// Invoke above, and it becomes the parent for its children.
					FillAllFoldersForSQLITE(this.tn, dbContainer.iContainerID, iAccountID);
				}
			}
		}

		/// <summary>
		/// Rewrites value in place through one branch at most, chosen by which marker substring is
		/// found first. When no marker matches, value is left as it was.
		/// </summary>
		private void CustomFixForTrickyCharacters(ref string value)
		{
			// Every exception is swallowed. A null value throws on IndexOf and stays null. The
			// replacement branches assign value step by step, so any steps that finished before a
			// throw remain applied.
			try
			{
				// String.IndexOf with a string argument compares using the current culture, not
				// ordinally.
				if (value.IndexOf(StringTable.Get(48935), 0) >= 0)
				{
					string text = value.Replace(StringTable.Get(48935), "");
					// The last two characters are dropped after the marker is removed. If fewer
					// than two remain, Substring throws and value is left unchanged.
					text = text.Substring(0, text.Length - 2);
					// Invalid base64 throws FormatException. Because value is assigned only after
					// decoding succeeds, it stays untouched in that case.
					byte[] bytes = Convert.FromBase64String(text);
					// The decoded bytes are read as UTF-8.
					value = Encoding.UTF8.GetString(bytes);
				}
				else if (value.IndexOf(StringTable.Get(48956), 0) >= 0)
				{
					// Both markers are required. If only the outer one is present, nothing
					// changes, and the third branch is not tried because this is an else-if chain.
					if (value.IndexOf(StringTable.Get(48977), 0) >= 0)
					{
						// The marker is removed first. Each following Replace sees the output of
						// the ones before it, so a pattern later in the chain can match text
						// produced earlier, and reordering the lines can change the result.
						value = value.Replace(StringTable.Get(48977), "");
						value = value.Replace(StringTable.Get(48980), StringTable.Get(48989));
						value = value.Replace(StringTable.Get(48992), StringTable.Get(49001));
						value = value.Replace(StringTable.Get(49004), StringTable.Get(49013));
						value = value.Replace(StringTable.Get(49016), StringTable.Get(49025));
						value = value.Replace(StringTable.Get(49028), StringTable.Get(49037));
						value = value.Replace(StringTable.Get(49040), StringTable.Get(49049));
						value = value.Replace(StringTable.Get(49052), StringTable.Get(49061));
						value = value.Replace(StringTable.Get(49064), StringTable.Get(49073));
						value = value.Replace(StringTable.Get(49076), StringTable.Get(49085));
						value = value.Replace(StringTable.Get(49088), StringTable.Get(49097));
						value = value.Replace(StringTable.Get(49100), StringTable.Get(49109));
						value = value.Replace(StringTable.Get(49112), StringTable.Get(49121));
						// Removes this sequence outright instead of mapping it to another string.
						value = value.Replace(StringTable.Get(49124), "");
						value = value.Replace(StringTable.Get(49133), StringTable.Get(49142));
						value = value.Replace(StringTable.Get(49145), StringTable.Get(49154));
						value = value.Replace(StringTable.Get(49157), StringTable.Get(49166));
						value = value.Replace(StringTable.Get(49169), StringTable.Get(49178));
						value = value.Replace(StringTable.Get(49181), StringTable.Get(49190));
						value = value.Replace(StringTable.Get(49193), StringTable.Get(49202));
						value = value.Replace(StringTable.Get(49205), StringTable.Get(49214));
						value = value.Replace(StringTable.Get(49217), StringTable.Get(49226));
						value = value.Replace(StringTable.Get(49229), StringTable.Get(49238));
						value = value.Replace(StringTable.Get(49241), StringTable.Get(49250));
						value = value.Replace(StringTable.Get(49253), StringTable.Get(49262));
						value = value.Replace(StringTable.Get(49265), StringTable.Get(49274));
						value = value.Replace(StringTable.Get(49277), StringTable.Get(49286));
						value = value.Replace(StringTable.Get(49289), StringTable.Get(49298));
						value = value.Replace(StringTable.Get(49301), StringTable.Get(49310));
						value = value.Replace(StringTable.Get(49313), StringTable.Get(49322));
						value = value.Replace(StringTable.Get(49325), StringTable.Get(49334));
						value = value.Replace(StringTable.Get(49337), StringTable.Get(49346));
						value = value.Replace(StringTable.Get(49349), StringTable.Get(49358));
						value = value.Replace(StringTable.Get(49361), StringTable.Get(49370));
						value = value.Replace(StringTable.Get(49373), StringTable.Get(49382));
						value = value.Replace(StringTable.Get(49385), StringTable.Get(49394));
						value = value.Replace(StringTable.Get(49397), StringTable.Get(49406));
						value = value.Replace(StringTable.Get(49409), StringTable.Get(49418));
						value = value.Replace(StringTable.Get(49421), StringTable.Get(49430));
						value = value.Replace(StringTable.Get(49433), StringTable.Get(49442));
						value = value.Replace(StringTable.Get(49445), StringTable.Get(49454));
						value = value.Replace(StringTable.Get(49457), StringTable.Get(49466));
						value = value.Replace(StringTable.Get(49469), StringTable.Get(49478));
						value = value.Replace(StringTable.Get(49481), StringTable.Get(49490));
						value = value.Replace(StringTable.Get(49493), StringTable.Get(49502));
						value = value.Replace(StringTable.Get(49505), StringTable.Get(49514));
						value = value.Replace(StringTable.Get(49517), StringTable.Get(49526));
						value = value.Replace(StringTable.Get(49529), StringTable.Get(49538));
						value = value.Replace(StringTable.Get(49541), StringTable.Get(49550));
						value = value.Replace(StringTable.Get(49553), StringTable.Get(49562));
						value = value.Replace(StringTable.Get(49565), StringTable.Get(49574));
						value = value.Replace(StringTable.Get(49577), StringTable.Get(49586));
						value = value.Replace(StringTable.Get(49589), StringTable.Get(49598));
						value = value.Replace(StringTable.Get(49601), StringTable.Get(49610));
						value = value.Replace(StringTable.Get(49613), StringTable.Get(49622));
						// Another outright removal within the same mapping chain.
						value = value.Replace(StringTable.Get(49625), "");
						value = value.Replace(StringTable.Get(49634), StringTable.Get(49643));
						value = value.Replace(StringTable.Get(49646), StringTable.Get(49655));
						value = value.Replace(StringTable.Get(49658), StringTable.Get(49667));
						value = value.Replace(StringTable.Get(49670), StringTable.Get(49679));
						value = value.Replace(StringTable.Get(49682), StringTable.Get(49691));
						value = value.Replace(StringTable.Get(49694), StringTable.Get(49703));
						value = value.Replace(StringTable.Get(49706), StringTable.Get(49715));
						value = value.Replace(StringTable.Get(49718), StringTable.Get(49727));
						value = value.Replace(StringTable.Get(49730), StringTable.Get(49739));
						value = value.Replace(StringTable.Get(49742), StringTable.Get(49751));
						value = value.Replace(StringTable.Get(49754), StringTable.Get(49763));
						value = value.Replace(StringTable.Get(49766), StringTable.Get(49775));
						value = value.Replace(StringTable.Get(49778), StringTable.Get(49787));
						value = value.Replace(StringTable.Get(49790), StringTable.Get(49799));
						value = value.Replace(StringTable.Get(49802), StringTable.Get(49811));
						value = value.Replace(StringTable.Get(49814), StringTable.Get(49823));
						value = value.Replace(StringTable.Get(49826), StringTable.Get(49835));
						value = value.Replace(StringTable.Get(49838), StringTable.Get(49847));
						value = value.Replace(StringTable.Get(49850), StringTable.Get(49859));
						value = value.Replace(StringTable.Get(49862), StringTable.Get(49871));
						value = value.Replace(StringTable.Get(49874), StringTable.Get(49883));
						value = value.Replace(StringTable.Get(49886), StringTable.Get(49895));
						value = value.Replace(StringTable.Get(49898), StringTable.Get(49907));
						value = value.Replace(StringTable.Get(49910), StringTable.Get(49919));
						value = value.Replace(StringTable.Get(49922), StringTable.Get(49931));
						value = value.Replace(StringTable.Get(49934), StringTable.Get(49943));
						value = value.Replace(StringTable.Get(49946), StringTable.Get(49955));
						value = value.Replace(StringTable.Get(49958), StringTable.Get(49967));
						value = value.Replace(StringTable.Get(49970), StringTable.Get(49979));
						value = value.Replace(StringTable.Get(49982), StringTable.Get(49991));
						value = value.Replace(StringTable.Get(49994), StringTable.Get(50003));
						value = value.Replace(StringTable.Get(50006), StringTable.Get(50015));
						value = value.Replace(StringTable.Get(50018), StringTable.Get(50027));
						value = value.Replace(StringTable.Get(50030), StringTable.Get(50039));
						value = value.Replace(StringTable.Get(50042), StringTable.Get(50051));
						value = value.Replace(StringTable.Get(50054), StringTable.Get(50063));
						value = value.Replace(StringTable.Get(50066), StringTable.Get(50075));
						value = value.Replace(StringTable.Get(50078), StringTable.Get(50087));
						value = value.Replace(StringTable.Get(50090), StringTable.Get(50099));
						value = value.Replace(StringTable.Get(50102), StringTable.Get(50111));
						// From this point on, the chain removes sequences or does the final single
						// mapping.
						value = value.Replace(StringTable.Get(50114), "");
						// This string is also the replacement target of two replacements in the
						// next branch, which turns their sequences into it instead of removing it.
						value = value.Replace(StringTable.Get(50133), "");
						// Runs last, so it also maps any matching text that the earlier
						// replacements in this branch produced.
						value = value.Replace(StringTable.Get(5790), StringTable.Get(24242));
					}
				}
				else if (value.IndexOf(StringTable.Get(29159), 0) >= 0)
				{
					// Many replacement targets in this branch use the same table entries as the
					// branch above, for example 49562. This keeps both branches
					// producing identical output for matching input.
					value = value.Replace(StringTable.Get(50136), StringTable.Get(50133));
					// This branch uses only its marker for selection and does not remove the
					// marker first, unlike the branch above.
					value = value.Replace(StringTable.Get(50147), StringTable.Get(49562));
					value = value.Replace(StringTable.Get(50158), StringTable.Get(49574));
					value = value.Replace(StringTable.Get(50169), StringTable.Get(49586));
					value = value.Replace(StringTable.Get(50180), StringTable.Get(49598));
					value = value.Replace(StringTable.Get(50191), StringTable.Get(49610));
					value = value.Replace(StringTable.Get(50202), StringTable.Get(49622));
					value = value.Replace(StringTable.Get(50213), StringTable.Get(49643));
					value = value.Replace(StringTable.Get(50224), StringTable.Get(49655));
					value = value.Replace(StringTable.Get(50235), StringTable.Get(49667));
					value = value.Replace(StringTable.Get(50246), StringTable.Get(49679));
					value = value.Replace(StringTable.Get(50257), StringTable.Get(49691));
					// Removes the sequence without mapping it.
					value = value.Replace(StringTable.Get(50268), "");
					value = value.Replace(StringTable.Get(50279), StringTable.Get(49739));
					value = value.Replace(StringTable.Get(50290), StringTable.Get(49751));
					value = value.Replace(StringTable.Get(50301), StringTable.Get(49763));
					value = value.Replace(StringTable.Get(50312), StringTable.Get(49775));
					value = value.Replace(StringTable.Get(50323), StringTable.Get(49787));
					value = value.Replace(StringTable.Get(50334), StringTable.Get(49799));
					value = value.Replace(StringTable.Get(50345), "");
					value = value.Replace(StringTable.Get(50356), StringTable.Get(49823));
					value = value.Replace(StringTable.Get(50367), StringTable.Get(49835));
					value = value.Replace(StringTable.Get(50378), StringTable.Get(49847));
					value = value.Replace(StringTable.Get(50389), StringTable.Get(49859));
					value = value.Replace(StringTable.Get(50400), StringTable.Get(49871));
					value = value.Replace(StringTable.Get(50411), StringTable.Get(49883));
					value = value.Replace(StringTable.Get(50422), StringTable.Get(49895));
					value = value.Replace(StringTable.Get(50433), StringTable.Get(49907));
					value = value.Replace(StringTable.Get(50444), StringTable.Get(49919));
					value = value.Replace(StringTable.Get(50455), StringTable.Get(50133));
					value = value.Replace(StringTable.Get(50466), StringTable.Get(49943));
					value = value.Replace(StringTable.Get(50477), StringTable.Get(49955));
					value = value.Replace(StringTable.Get(50488), StringTable.Get(49967));
					value = value.Replace(StringTable.Get(50499), StringTable.Get(49979));
					value = value.Replace(StringTable.Get(50510), StringTable.Get(49991));
					value = value.Replace(StringTable.Get(50521), StringTable.Get(50003));
					value = value.Replace(StringTable.Get(50532), "");
					value = value.Replace(StringTable.Get(50543), StringTable.Get(50027));
					value = value.Replace(StringTable.Get(50554), StringTable.Get(50039));
					value = value.Replace(StringTable.Get(50565), StringTable.Get(50051));
					value = value.Replace(StringTable.Get(50576), StringTable.Get(50063));
					value = value.Replace(StringTable.Get(50587), StringTable.Get(50075));
					value = value.Replace(StringTable.Get(50598), StringTable.Get(50111));
					// Starts a run of mostly pure removals, with only a few mappings mixed in.
					value = value.Replace(StringTable.Get(50609), "");
					value = value.Replace(StringTable.Get(50620), "");
					value = value.Replace(StringTable.Get(50631), "");
					value = value.Replace(StringTable.Get(50642), "");
					value = value.Replace(StringTable.Get(50653), "");
					value = value.Replace(StringTable.Get(50664), "");
					value = value.Replace(StringTable.Get(50675), "");
					value = value.Replace(StringTable.Get(50686), StringTable.Get(49097));
					value = value.Replace(StringTable.Get(50697), "");
					value = value.Replace(StringTable.Get(50708), "");
					value = value.Replace(StringTable.Get(50719), StringTable.Get(13591));
					value = value.Replace(StringTable.Get(50730), "");
					value = value.Replace(StringTable.Get(50741), "");
					value = value.Replace(StringTable.Get(50752), "");
					value = value.Replace(StringTable.Get(50763), "");
					value = value.Replace(StringTable.Get(50774), "");
					value = value.Replace(StringTable.Get(50785), "");
					value = value.Replace(StringTable.Get(50796), "");
					value = value.Replace(StringTable.Get(50807), "");
					value = value.Replace(StringTable.Get(50818), "");
					value = value.Replace(StringTable.Get(50829), StringTable.Get(49286));
					value = value.Replace(StringTable.Get(50840), "");
					value = value.Replace(StringTable.Get(50851), "");
					value = value.Replace(StringTable.Get(50862), "");
					// From here the steps map sequences to other strings again, with one removal
					// at the end.
					value = value.Replace(StringTable.Get(50873), StringTable.Get(50884));
					value = value.Replace(StringTable.Get(50887), StringTable.Get(3307));
					value = value.Replace(StringTable.Get(50898), StringTable.Get(50909));
					value = value.Replace(StringTable.Get(50912), StringTable.Get(50923));
					// Produces the string that the last replacement of the branch above takes as
					// input.
					// This branch does not apply that later mapping.
					value = value.Replace(StringTable.Get(50926), StringTable.Get(5790));
					value = value.Replace(StringTable.Get(50937), StringTable.Get(50948));
					value = value.Replace(StringTable.Get(50953), StringTable.Get(50964));
					value = value.Replace(StringTable.Get(50967), StringTable.Get(28947));
					value = value.Replace(StringTable.Get(50978), StringTable.Get(50989));
					value = value.Replace(StringTable.Get(50992), StringTable.Get(51003));
					value = value.Replace(StringTable.Get(51006), StringTable.Get(51017));
					// The replacement is this branch's own selection marker, so a second call on
					// the result can enter this branch again.
					value = value.Replace(StringTable.Get(51020), StringTable.Get(29159));
					value = value.Replace(StringTable.Get(51031), StringTable.Get(31515));
					value = value.Replace(StringTable.Get(51042), StringTable.Get(28953));
					value = value.Replace(StringTable.Get(51053), StringTable.Get(29259));
					// The output is the inner marker checked by the second branch. On its own it
					// does not select that branch on a later call, which also needs the outer
					// marker.
					value = value.Replace(StringTable.Get(51064), StringTable.Get(48977));
					value = value.Replace(StringTable.Get(51075), StringTable.Get(29106));
					value = value.Replace(StringTable.Get(51086), StringTable.Get(51097));
					value = value.Replace(StringTable.Get(51100), StringTable.Get(51111));
					value = value.Replace(StringTable.Get(51114), StringTable.Get(51125));
					// The final removal of the chain. Nothing after it rewrites value.
					value = value.Replace(StringTable.Get(51128), "");
				}
			}
			catch
			{
			}
		}
	}
}
