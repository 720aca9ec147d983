/*
 * Reads SQLite mail store databases for a migration wizard and builds the folder tree that the
 * window shows. ConnectDB has three modes, chosen by its flags. With blContacts it writes one
 * account's contacts as vCard 2.1 text to a writer the caller supplies. Without header data it
 * lists a store's account and folder containers into lstEdbContainers. With header data it
 * collects one container's item values into arrDBContainersUIDs. FillTree resets a local data
 * directory and the tree, then loads either a source directory or the files picked in the file
 * dialog; for SQLite files it calls ConnectDB and passes root containers to
 * FillAllFoldersForSQLITE, while AddNode adds one folder node, picks its icon and records it in
 * lstFolderInfo.
 */
using Aspose.Email.Storage.Pst;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Globalization;
using System.IO;
using System.Text;
using System.Windows.Forms;
namespace PSTConverterWizard
{
    public partial class MainWindow : Form
    {
        /// <summary>
        /// Returns false only when the connection cannot be opened, or in the container-listing
        /// mode when the Types query fails. Every other read error is swallowed and the method
        /// returns true, so true does not mean that anything was read. Each read loop checks
        /// blInterrupt and blMigrationStop, so a stop request ends the reading early and the method
        /// still returns true.
        /// </summary>
        public bool ConnectDB(string strDBPath, ref StreamWriter FinalStream, string strContainerID, bool blHeadersData, string strSourcePath, int iContainerID, int iAccountID, bool blContacts)
        {
            AddLog("[CONNECT_DB]------Connect DB", true);
            string strSourceFile = "";
            // strSourceFile is the part after the last backslash, so "C:\\data\\stores.sqlite"
            // gives "stores.sqlite". With no backslash it stays empty.
            int j = strDBPath.LastIndexOf('\\');
            if (j != -1)
            {
                strSourceFile = strDBPath.Substring(j + 1);
            }
            // The contacts mode reads strDBPath. The other two modes switch to strSourcePath, so
            // there strDBPath only feeds the file name taken above.
            if (blContacts)
            {
                //Contacts vCard file
                AddLog("[CONNECT_DB]Connect-Contacts", true);
                // Resetting the counter makes the contact numbers in the log start at 1 on each
                // contacts export.
                iVCFCount = 0;
                SQLiteConnection conn = null;
                try
                {
                    // The connection is read-only, so the export cannot change the source
                    // database. The same connection string is built in all three modes.
                    string connectionString = "Data Source=" + strDBPath + ";Read Only=True;Page Size=65526;Pooling=True;";
                    conn = new SQLiteConnection(connectionString);
                    try
                    {
                        // An open failure returns false before anything is written to FinalStream.
                        conn.Open();
                    }
                    catch
                    {
                        return false;
                    }
                    int nMailboxID = -1;
                    try
                    {
                        // The account ID is appended as a bare number, so a value of 5 gives
                        // "...account_name =5". Only the first row's id is kept because of the
                        // break. A missing table throws into the empty catch and leaves nMailboxID
                        // at -1, which sends control to the Types lookup below.
                        string strMailBoxIDQuery = "Select id from MailAccounts where account_name =";
                        strMailBoxIDQuery += iAccountID;
                        var command = conn.CreateCommand();
                        command.CommandText = strMailBoxIDQuery;
                        SQLiteDataReader sqlite_datareader = command.ExecuteReader();
                        while (sqlite_datareader.Read())
                        {
                            nMailboxID = sqlite_datareader.GetInt32(0);
                            break;
                        }
                    }
                    catch { }
                    // The Types lookup runs only when the account lookup found nothing, so a match
                    // there takes priority.
                    if ((nMailboxID == -1))
                    {
                        // Mailbird is using "Types" table now
                        try
                        {
                            // This selects the top-level entries of class 1, those whose ParentUID
                            // is 0, and takes their UID as the mailbox ID.
                            string strNewFormat = "select UID from Types where Class = 1 and ParentUID = 0";
                            var command = conn.CreateCommand();
                            command.CommandText = strNewFormat;
                            SQLiteDataReader sqlite_datareader = command.ExecuteReader();
                            int iClass = -1;
                            while (sqlite_datareader.Read())
                            {
                                if ((blInterrupt || blMigrationStop))
                                    break;
                                for (int i = 0; i < sqlite_datareader.FieldCount; i++)
                                {
                                    try
                                    {
                                        switch (i)
                                        {
                                            case 0:
                                                nMailboxID = sqlite_datareader.GetInt32(i);
                                                break;
                                            case 2:
                                                iClass = sqlite_datareader.GetInt32(i);
                                                break;
                                        }
                                    }
                                    catch { }
                                }
                            }

                            // StepCount counts the rows read, so the mailbox ID found in the Types
                            // table is kept only when exactly one row matched. The query already
                            // selects Class 1 alone and returns just one column, so iClass is not
                            // read.
                            if (sqlite_datareader.StepCount != 1)
                            {
                                nMailboxID = -1;
                            }
                        }
                        catch { }
                    }

                    // These fields are declared outside the contact loop. The loop resets the ones
                    // it fills, so no values carry over from one contact to the next.
                    int nLocalUID = -1;
                    string strLocalCompanyName = "";
                    string strLocalFullName = "";
                    string strLocalDisplayName = "";
                    string strLocalFirstName = "";
                    string strLocalLastName = "";
                    string strLocalE_email = "";
                    string strLocalEmail = "";
                    string strLocalMobilePhone = "";
                    string strLocalTitle = "";
                    string strLocalCity = "";
                    try
                    {
                        // With no mailbox ID found, no contact query runs and nothing is written
                        // to FinalStream.
                        if (nMailboxID != -1)
                        {
                            // Each row is one contact whose ParentUID is the mailbox ID. Columns 0
                            // to 3 map to UID, display name, first name and last name in the
                            // switch below.
                            string strSQLiteQueryDB = "Select UID, DisplayName, FirstName, LastName from Contacts where ParentUID =";
                            strSQLiteQueryDB += nMailboxID.ToString();
                            string strLocalNote = "";
                            var command = conn.CreateCommand();
                            command.CommandText = strSQLiteQueryDB;
                            SQLiteDataReader sqlite_datareader = command.ExecuteReader();
                            while (sqlite_datareader.Read())
                            {
                                if ((blInterrupt || blMigrationStop))
                                    break;
                                // These are reset for every row, so a column that fails to read,
                                // for example a NULL name that GetString cannot return, stays
                                // empty rather than keeping the previous contact's value.
                                nLocalUID = -1;
                                strLocalDisplayName = "";
                                strLocalFirstName = "";
                                strLocalLastName = "";

                                // Contact:UID
                                for (int i = 0; i < sqlite_datareader.FieldCount; i++)
                                {
                                    if ((blInterrupt || blMigrationStop))
                                        break;
                                    try
                                    {
                                        switch (i)
                                        {
                                            case 0:
                                                nLocalUID = sqlite_datareader.GetInt32(i);
                                                break;
                                            case 1:
                                                strLocalDisplayName = sqlite_datareader.GetString(i);
                                                break;
                                            case 2:
                                                strLocalFirstName = sqlite_datareader.GetString(i);
                                                break;
                                            case 3:
                                                strLocalLastName = sqlite_datareader.GetString(i);
                                                break;
                                        }
                                    }
                                    catch { }
                                }

                                // ContactProperties.Data
                                try
                                {
                                    // The property fields are cleared before each contact's
                                    // property query, so a contact with no properties writes none.
                                    strLocalCompanyName = "";
                                    strLocalE_email = "";
                                    strLocalEmail = "";
                                    strLocalMobilePhone = "";
                                    strLocalTitle = "";
                                    strLocalCity = "";
                                    strLocalNote = "";
                                    // A separate query runs for each contact, keyed by its UID. If
                                    // the UID could not be read, nLocalUID is -1 and the query
                                    // looks for ParentUID -1.
                                    string strSQLiteQueryDB1 = "Select ParentUID, PropName, Data from ContactProperties where ParentUID =";
                                    strSQLiteQueryDB1 += nLocalUID.ToString();
                                    var command1 = conn.CreateCommand();
                                    command1.CommandText = strSQLiteQueryDB1;
                                    SQLiteDataReader sqlite_datareader1 = command1.ExecuteReader();
                                    while (sqlite_datareader1.Read())
                                    {
                                        if ((blInterrupt || blMigrationStop))
                                            break;
                                        // Column 1 is PropName and column 2 is Data. A row that
                                        // fails to read ends the property loop through the empty
                                        // catch below, and any property already read stays in
                                        // place for the vCard.
                                        int iPropName = sqlite_datareader1.GetInt16(1);
                                        // PropName 1 fills the company name, 2 the e-mail and 10
                                        // the note, and other codes are ignored. When a code
                                        // repeats, the later row overwrites the earlier one, so
                                        // the last value wins.
                                        if (iPropName == 1)
                                            strLocalCompanyName = sqlite_datareader1.GetString(2);
                                        else if (iPropName == 2)
                                            strLocalE_email = sqlite_datareader1.GetString(2);
                                        else if (iPropName == 10)
                                            strLocalNote = sqlite_datareader1.GetString(2);
                                    }
                                    // The property reader and its command are released before the
                                    // next contact's query starts on the same connection.
                                    sqlite_datareader1.Close();
                                    command1.Dispose();
                                }
                                catch
                                {
                                }

                                // With a null writer the contact is still read, but no card is
                                // built and iVCFCount does not grow.
                                if ((FinalStream != null))
                                {
                                    string vcf = "BEGIN:VCARD" + System.Environment.NewLine;
                                    // The log shows iVCFCount + 1 before the increment, so the
                                    // first contact is logged as "[1" and the counter ends equal
                                    // to the number of cards written.
                                    AddLog("[CONNECT_DB][Thunderbird]Connect-Contacts----------Contact [" + (iVCFCount + 1), true);
                                    iVCFCount += 1;
                                    vcf += "VERSION:2.1" + System.Environment.NewLine;
                                    // N is written as last; first; with an empty additional name.
                                    // For example, "Doe" and "John" give "N:Doe;John;;".
                                    // strLocalFullName is never assigned, so the else branch can
                                    // only see an empty string.
                                    if (strLocalLastName.Length > 0 || strLocalDisplayName.Length > 0 || strLocalFirstName.Length > 0)
                                    {
                                        vcf += "N:" + strLocalLastName;
                                        vcf += ";" + strLocalFirstName;
                                        vcf += ";";
                                        vcf += ";" + System.Environment.NewLine;
                                    }
                                    else if (strLocalFullName.Length > 0)
                                    {
                                        vcf += "N:" + strLocalFullName;
                                        vcf += System.Environment.NewLine;
                                    }

                                    // FN joins the three names with single spaces and adds a
                                    // leading and a trailing space. For example, display "JD",
                                    // first "John" and last "Doe" give "FN: JD John Doe ". Empty
                                    // parts still add their spaces.
                                    if (!string.IsNullOrEmpty(strLocalDisplayName) ||
                                        !string.IsNullOrEmpty(strLocalFirstName) ||
                                        !string.IsNullOrEmpty(strLocalLastName))
                                    {
                                        vcf += "FN:" + " " + strLocalDisplayName + " " + strLocalFirstName + " " + strLocalLastName + " " + System.Environment.NewLine;
                                    }

                                    // Each non-empty address gets its own EMAIL line, and
                                    // strLocalE_email always comes before strLocalEmail.
                                    if (strLocalE_email.Length > 0)
                                    {
                                        vcf += "EMAIL:" + strLocalE_email + System.Environment.NewLine;
                                    }

                                    if (strLocalEmail.Length > 0)
                                    {
                                        vcf += "EMAIL:" + strLocalEmail + System.Environment.NewLine;
                                    }

                                    // The remaining properties are written only when they are
                                    // non-empty, in a fixed order. The LABEL value ends with a
                                    // semicolon.
                                    if (strLocalMobilePhone.Length > 0)
                                    {
                                        vcf += "NICKNAME:" + strLocalMobilePhone + System.Environment.NewLine;
                                    }

                                    if (strLocalCity.Length > 0)
                                    {
                                        vcf += "LABEL:" + strLocalCity + ";" + System.Environment.NewLine;
                                    }

                                    if (strLocalTitle.Length > 0)
                                    {
                                        vcf += "TITLE:" + strLocalTitle + System.Environment.NewLine;
                                    }

                                    if (strLocalCompanyName.Length > 0)
                                    {
                                        vcf += "ORG:" + strLocalCompanyName + System.Environment.NewLine;
                                    }

                                    if (strLocalNote.Length > 0)
                                    {
                                        vcf += "NOTE:" + strLocalNote + System.Environment.NewLine;
                                    }

                                    // The REV value is UTC time, marked by the literal 'Z'.
                                    vcf += "REV:" + DateTime.UtcNow.ToString("yyyyMMddTHHmmssZ") + System.Environment.NewLine;
                                    vcf += "END:VCARD" + System.Environment.NewLine;
                                    // Each card is written as soon as it is complete, so a stop
                                    // request mid-run leaves whole cards for the contacts already
                                    // done and no partial card.
                                    FinalStream.Write(vcf);
                                }
                            }
                        }
                    }
                    catch { }
                }
                catch { }
                try
                {
                    // Close sits in its own try so that a failure here cannot change the return
                    // value. If the connection was never created, conn is still null and the
                    // resulting exception is caught.
                    conn.Close();
                } catch { }
            }
            else
            {
                strDBPath = strSourcePath;
                // Stored databases list
                if (!blHeadersData && File.Exists(strDBPath))
                {
                    // This runs in the container-listing mode when the file exists. A missing file
                    // falls through to the else branch below, which checks File.Exists again and
                    // reads nothing.
                    SQLiteConnection conn = null;
                    try
                    {
                        string connectionString = "Data Source=" + strDBPath + ";Read Only=True;Page Size=65526;Pooling=True;";
                        conn = new SQLiteConnection(connectionString);
                        try
                        {
                            conn.Open();
                        }
                        catch
                        {
                            return false;
                        }
                        // Check for older format of Mailbird StoreDB [OLD FORMAT]
                        try
                        {
                            // This reads the older layout first. A store without a MailAccounts
                            // table throws into the empty catch, and the Types query below still
                            // runs.
                            var command = conn.CreateCommand();
                            // The account label is LocalDeviceUID, column 1 of this query.
                            command.CommandText = "Select AccountId, LocalDeviceUID from MailAccounts";
                            SQLiteDataReader sqlite_datareader = command.ExecuteReader();

                            while (sqlite_datareader.Read())
                            {
                                // Both values are reset for each row, so a failed read gives ID 0
                                // or an empty label instead of the previous account's values.
                                int iAccId = 0;
                                string strLabel = "";
                                if ((blInterrupt || blMigrationStop))
                                    break;
                                for (int i = 0; i < sqlite_datareader.FieldCount; i++)
                                {
                                    if ((blInterrupt || blMigrationStop))
                                        break;
                                    try
                                    {
                                        switch (i)
                                        {
                                            case 0:
                                                iAccId = sqlite_datareader.GetInt32(i);
                                                break;
                                            case 1:
                                                strLabel = sqlite_datareader.GetString(i);
                                                break;
                                        }
                                    }
                                    catch { }
                                }


                                // Each labeled account adds two containers: a root with container
                                // ID 0 and parent -1, and a "Calendar" child with the fixed ID
                                // 268435455 and parent 0. Both carry the account ID. Rows with an
                                // empty label add nothing.
                                if (strLabel.Length > 0)
                                {
                                    StoreDBContainersTable dbContainer = new StoreDBContainersTable();
                                    dbContainer.szDBPath = strDBPath;
                                    dbContainer.iContainerID = 0;
                                    dbContainer.iParentContainerID = -1;
                                    dbContainer.iAccountID = iAccId;
                                    dbContainer.szLabel = strLabel;
                                    dbContainer.hItemDB = null;
                                    lstEdbContainers.AddLast(dbContainer);
                                    StoreDBContainersTable dbContainer1 = new StoreDBContainersTable();
                                    dbContainer1.szDBPath = strDBPath;
                                    dbContainer1.iContainerID = 268435455;
                                    dbContainer1.iParentContainerID = 0;
                                    dbContainer1.iAccountID = iAccId;
                                    dbContainer1.szLabel = "Calendar";
                                    dbContainer1.hItemDB = null;
                                    lstEdbContainers.AddLast(dbContainer1);
                                }
                            }
                        }
                        catch { }
                        // Mailbird is using "Types" table now
                        try
                        {
                            // The folder label is DisplayName, column 3 of this query.
                            string strSelectQuery = "Select UID, ParentUID, AccountID, DisplayName from Types where Class = 2";
                            // Each class 2 row with a non-empty label becomes one container. Its
                            // UID is the container ID and its ParentUID is the parent, so the
                            // folder hierarchy of the store carries through into lstEdbContainers.
                            var command = conn.CreateCommand();
                            command.CommandText = strSelectQuery;
                            SQLiteDataReader sqlite_datareader = command.ExecuteReader();
                            while (sqlite_datareader.Read())
                            {
                                // These are reset for each row, so an unreadable column gives 0 or
                                // an empty label rather than the previous folder's value.
                                int iAccId = 0;
                                int iItemUID = 0;
                                int iParentUID = 0;
                                string strLabel = "";
                                if ((blInterrupt || blMigrationStop))
                                    break;
                                for (int i = 0; i < sqlite_datareader.FieldCount; i++)
                                {
                                    if ((blInterrupt || blMigrationStop))
                                        break;
                                    try
                                    {
                                        switch (i)
                                        {
                                            case 0:
                                                iItemUID = sqlite_datareader.GetInt32(i);
                                                break;
                                            case 1:
                                                iParentUID = sqlite_datareader.GetInt32(i);
                                                break;
                                            case 2:
                                                iAccId = sqlite_datareader.GetInt32(i);
                                                break;
                                            case 3:
                                                strLabel = sqlite_datareader.GetString(i);
                                                break;
                                        }
                                    }
                                    catch { }
                                }

                                if (strLabel.Length > 0)
                                {
                                    StoreDBContainersTable dbContainer = new StoreDBContainersTable();
                                    dbContainer.szDBPath = strDBPath;
                                    dbContainer.iContainerID = iItemUID;
                                    dbContainer.iParentContainerID = iParentUID;
                                    dbContainer.iAccountID = iAccId;
                                    dbContainer.szLabel = strLabel;
                                    dbContainer.hItemDB = null;

                                    // Both queries append to the same list. A store that has both
                                    // tables therefore contributes both the account roots and the
                                    // Types folders, and the list is not cleared here.
                                    lstEdbContainers.AddLast(dbContainer);
                                }
                            }
                        }
                        catch
                        {
                            // If the Types query fails, the connection is closed and the
                            // method returns false.
                            conn.Close();
                            return false;
                        }
                    }
                    catch { }
                    // This close runs after both queries succeed. On the Types failure path the
                    // method has already closed the connection and returned.
                    try
                    {
                        conn.Close();
                    }
                    catch { }
                }
                else
                {
                    // Extract UIDs
                    ExtractFilesListFrom.Clear();
                    // This branch runs in the header mode, and also in the listing mode when the
                    // file is missing. Either way, the three selection lists are emptied before
                    // anything is read, so a missing file still clears them and returns true.
                    arrSelectedCount.Clear();
                    arrSelectedEmailsUID.Clear();
                    strSourceFile = strSourceFile.Replace("stores.sqlite", "");

                    // In the header mode, a missing file skips all reading and the method returns
                    // true with the lists just cleared.
                    if (File.Exists(strDBPath))
                    {
                        SQLiteConnection conn = null;
                        try
                        {
                            string connectionString = "Data Source=" + strDBPath + ";Read Only=True;Page Size=65526;Pooling=True;";
                            conn = new SQLiteConnection(connectionString);

                            try
                            {
                                conn.Open();
                            }
                            catch
                            {
                                return false;
                            }

                            // Header data
                            if (blHeadersData)
                            {
                                try
                                {
                                    // Data is column 0 of this query; each value is added to
                                    // arrDBContainersUIDs.
                                    string strSelectQuery = "select Data from ItemProperties where PropName = 1 and ParentUID = ";
                                    // The container ID is appended as a bare number, so container
                                    // 42 gives "...ParentUID = 42".
                                    strSelectQuery = strSelectQuery + iContainerID;
                                    var command = conn.CreateCommand();
                                    command.CommandText = strSelectQuery;
                                    SQLiteDataReader sqlite_datareader = command.ExecuteReader();
                                    // arrDBContainersUIDs is not cleared in this method, so each
                                    // call appends its values to whatever earlier calls left
                                    // there.
                                    while (sqlite_datareader.Read())
                                    {
                                        if ((blInterrupt || blMigrationStop))
                                            break;
                                        for (int i = 0; i < sqlite_datareader.FieldCount; i++)
                                        {
                                            if ((blInterrupt || blMigrationStop))
                                                break;
                                            try
                                            {
                                                switch (i)
                                                {
                                                    case 0:
                                                        // A value that cannot be read as Int32 is skipped by
                                                        // the catch, and reading goes on with the next row.
                                                        arrDBContainersUIDs.Add(sqlite_datareader.GetInt32(i));
                                                        break;
                                                }
                                            }
                                            catch { }
                                        }
                                    }
                                }
                                catch { }
                            }
                        }
                        catch { }
                        try
                        {
                            conn.Close();
                        }
                        catch { }
                    }
                }
            }
            // Every path reaches here except the failed opens and the failed Types query,
            // including paths that read nothing.
            return true;
        }

        /// <summary>
        /// Rebuilds the folder tree from scratch. Tree changes go through tvFolders.Invoke, which
        /// runs AddToTree on the control's UI thread, so this method can be called from a worker
        /// thread. Any exception during the build is swallowed, which leaves the tree as far as it
        /// got.
        /// </summary>
        public void FillTree()
        {
            // Create current data directory
            string strCurrentPath = strSystemTFtmpDirectoryEXT;
            // The local data directory is deleted and recreated on each call so that it starts
            // empty. A failure here is swallowed and the tree is still built.
            strCurrentPath += "C__LocalData\\";
            try
            {
                if (!Directory.Exists(strCurrentPath))
                {
                    Directory.CreateDirectory(strCurrentPath);
                }
                else
                {
                    // Remove data directory
                    Directory.Delete(strCurrentPath, true);
                    Directory.CreateDirectory(strCurrentPath);
                }
            }
            catch { }
            try
            {
                // alTreeNodes is cleared before any node is added, so it holds only the nodes
                // built in this pass.
                alTreeNodes.Clear();
                if (!blMultipleFilesMigration)
                {
                    // In the single-source case the tree gets a root named after the machine,
                    // using image 21, and a node for strSourceDirectory below it. Source folders
                    // are then loaded under that node.
                    tvFolders.Invoke(new Add(AddToTree), new object[] { null, Environment.MachineName, 21, 21 });
                    // AddToTree stores the node it creates in this.tn, so the field is read right
                    // after each Invoke to get the new parent node.
                    TreeNode tn = this.tn;
                    tvFolders.Invoke(new Add(AddToTree), new object[] { tn, strSourceDirectory, 0, 0 });
                    tn = this.tn;
                    // The selection and container lists are emptied before LoadSourceFolders, so
                    // entries from an earlier tree cannot mix with the new one.
                    ListOfSelectedMessages.Clear();
                    arrSelectedEmailsUID.Clear();
                    lstEdbContainers.Clear();
                    LoadSourceFolders(txtThunderbird.Text, tn);
                    FillAllFolders();
                }
                else
                {
                    string NodeFolder = string.Empty;

                    // In the multi-file case the parent directory is taken from the first selected
                    // file only. Every file is then added under that one node, whatever directory
                    // it sits in.
                    string[] arrFilesNames = ofdEDBFileSelector.FileNames;
                    int iFilesCount = arrFilesNames.Length;
                    if (arrFilesNames.Length != 0)
                    {
                        int lastIndex = arrFilesNames[0].LastIndexOf(Path.DirectorySeparatorChar);
                        // If the first file name has no separator, no nodes are added. The
                        // dialog's file name and strSelectedPath are still set below, and
                        // FillAllFolders still runs.
                        if (lastIndex != -1)
                        {
                            strSourceDirectory = arrFilesNames[0].Substring(0, lastIndex);
                            tvFolders.Invoke(new Add(AddToTree), new object[] { null, Environment.MachineName, 21, 21 });
                            TreeNode tn = this.tn;
                            tvFolders.Invoke(new Add(AddToTree), new object[] { tn, strSourceDirectory, 0, 0 });
                            tn = this.tn;

                            for (int x = 0; x < iFilesCount; x++)
                            {
                                NodeFolder = arrFilesNames[x];
                                string fileName = string.Empty;
                                int iFileNameIndex = NodeFolder.LastIndexOf(Path.DirectorySeparatorChar);
                                if (iFileNameIndex != -1)
                                {
                                    fileName = NodeFolder.Substring(iFileNameIndex + 1);
                                }
                                // Only names longer than five characters are checked, and a
                                // trailing ".edb" is then removed. For example, "mail.edb" becomes
                                // "mail", while "a.edb", at exactly five characters, keeps its
                                // extension.
                                if (fileName.Length > 5)
                                {
                                    string strEDBExt = fileName.Substring(fileName.Length - 4, 4);
                                    if (strEDBExt == ".edb")
                                        fileName = fileName.Replace(".edb", "");
                                }
                                // The extension test is case-insensitive, so "Store.SQLITE" counts
                                // as a database. Any other file becomes a single node with images
                                // 19 and 20.
                                if (NodeFolder.ToLower().EndsWith(".sqlite") || NodeFolder.ToLower().EndsWith(".sqlitedb"))
                                {
                                    // sqlite database
                                    ListOfSelectedMessages.Clear();
                                    arrSelectedEmailsUID.Clear();
                                    lstEdbContainers.Clear();
                                    StreamWriter FinalUnified = null;
                                    bReadingMailbirdDB = true;
                                    iParseDB = 1;
                                    // These arguments select the container-listing mode: no header
                                    // data, no contacts, and IDs of -1. The null writer is never
                                    // touched in this mode, and the result is ignored, so a file
                                    // that fails to open simply adds no folders.
                                    ConnectDB(NodeFolder, ref FinalUnified, "", false, NodeFolder, -1, -1, false);
                                    foreach (StoreDBContainersTable dbNodeCont1 in lstEdbContainers)
                                    {
                                        // Only root containers with parent -1 start a subtree. In
                                        // the code above, these come from the older account-table
                                        // layout, one for each labeled account.
                                        if (dbNodeCont1.iParentContainerID == -1)
                                        {
                                            FillAllFoldersForSQLITE(tn, -1, dbNodeCont1.iAccountID);
                                        }
                                    }
                                }
                                else
                                {
                                    tvFolders.Invoke(new Add(AddToTree), new object[] { tn, fileName, 19, 20 });
                                }
                            }
                        }
                        // The first selected file becomes the dialog's file name and
                        // strSelectedPath before FillAllFolders runs.
                        ofdEDBFileSelector.FileName = arrFilesNames[0];
                        strSelectedPath = ofdEDBFileSelector.FileName;
                        FillAllFolders();
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Adds one folder node keyed by ParentFolder and records the folder's name and full parent
        /// path in lstFolderInfo. An empty value adds nothing. An exception from the class tests or
        /// from RetrieveFullPath, for example on a null folderInfo, is swallowed after the node is
        /// already added, so the node stays in the tree without a lstFolderInfo entry.
        /// </summary>
        public void AddNode(string ParentFolder, TreeNodeCollection nodes, string value, FolderInfo folderInfo)
        {
            try
            {
                if (value.Length > 0)
                {
                    TreeNode nNode = nodes.Add(ParentFolder, value);
                    // The tests run in order and the first match wins. For example, "Sent Notes"
                    // gets the sent icon rather than the note icon, and an "IPF.Note" class that
                    // no name test matches counts as inbox.
                    if (value.ToLower().Trim().Contains("inbox"))
                    {
                        // Each name test uses the lowercased, trimmed value, and the tests match
                        // substrings. For example, "My Inbox 2" gets image 3, and "Contact"
                        // without an s does not match the contacts test.
                        nodes[nodes.Count - 1].ImageIndex = 3;
                    }
                    else if (value.ToLower().Trim().Contains("sent"))
                    {
                        nodes[nodes.Count - 1].ImageIndex = 4;
                    }
                    else if (value.ToLower().Trim().Contains("archive"))
                    {
                        nodes[nodes.Count - 1].ImageIndex = 5;
                    }
                    else if (value.ToLower().Trim().Contains("legacy"))
                    {
                        nodes[nodes.Count - 1].ImageIndex = 8;
                    }
                    else if (value.ToLower().Trim().Contains("outbox") || folderInfo.ContainerClass == "IPF.Outbox")
                    {
                        nodes[nodes.Count - 1].ImageIndex = 2;
                    }
                    else if (value.ToLower().Trim().Contains("journal"))
                    {
                        nodes[nodes.Count - 1].ImageIndex = 14;
                    }
                    else if (value.ToLower().Trim().Contains("note"))
                    {
                        nodes[nodes.Count - 1].ImageIndex = 17;
                    }
                    else if (value.ToLower().Trim().Contains("task"))
                    {
                        nodes[nodes.Count - 1].ImageIndex = 18;
                    }
                    else if (value.ToLower().Trim().Contains("contacts"))
                    {
                        nodes[nodes.Count - 1].ImageIndex = 9;
                    }
                    else if (value.ToLower().Trim().Contains("calendar"))
                    {
                        nodes[nodes.Count - 1].ImageIndex = 13;
                    }
                    else if (value.ToLower().Trim().Contains("deleted"))
                    {
                        nodes[nodes.Count - 1].ImageIndex = 6;
                    }
                    else if (folderInfo.ContainerClass.IndexOf("IPF.Note", 0) == 0)
                    {
                        nodes[nodes.Count - 1].ImageIndex = 3;
                    }
                    // The record pairs the shown folder name with the parent path from folderInfo,
                    // so two folders with the same name under different parents give different
                    // entries.
                    FolderInfoClass folderPath = new FolderInfoClass()
                    {
                        FolderName = value,
                        Parent = folderInfo.RetrieveFullPath()
                    };
                    lstFolderInfo.Add(folderPath);
                }
            }
            catch
            {
            }
        }
    }
}
