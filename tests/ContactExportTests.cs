/*
 * Checks that ConnectDB, called with true as its last argument, writes vCards for contacts read
 * from a SQLite store that Store builds in a fresh temp folder. Each test passes 7 as the account
 * id, and the results checked are the window's iVCFCount and the lines of the written file.
 */
using System.IO;
using System.Linq;
using PSTConverterWizard;
using Xunit;

namespace PSTConverterWizard.Tests
{
    public class ContactExportTests
    {
        /// <summary>
        /// The account row with id 1 carries AccountId 7, so contacts 100 and 101 (ParentUID 1)
        /// belong to it while contact 200 (ParentUID 2) does not; only contact 100 gets property
        /// rows, numbered 1, 2 and 10.
        /// </summary>
        private static string MakeStore()
        {
            string store = Path.Combine(Ui.NewFolder(), "store.sqlite");
            Store.AddAccount(store, 1, 7, "device-7");
            Store.AddContact(store, 100, 1, "JD", "John", "Doe");
            Store.Exec(store, "insert into ContactProperties values (@p0, @p1, @p2)", 100, 1, "Acme");
            Store.Exec(store, "insert into ContactProperties values (@p0, @p1, @p2)", 100, 2, "jd@example.org");
            Store.Exec(store, "insert into ContactProperties values (@p0, @p1, @p2)", 100, 10, "Met at the fair");
            Store.AddContact(store, 101, 1, "Ann", "Ann", "Lee");
            Store.AddContact(store, 200, 2, "Other", "Other", "Mailbox");
            return store;
        }

        [Fact]
        public void ConnectDB_WritesOneVCardPerContactOfTheAccountsMailbox()
        {
            string store = MakeStore();
            string vcf = Path.Combine(Path.GetDirectoryName(store), "contacts.vcf");
            using (var window = new MainWindow())
            {
                StreamWriter writer = new StreamWriter(vcf);
                Assert.True(window.ConnectDB(store, ref writer, "", false, "", 0, 7, true));
                // Closing flushes the writer, so the file read below holds everything ConnectDB
                // wrote.
                writer.Close();

                string[] lines = File.ReadAllLines(vcf);
                Assert.Equal(2, window.iVCFCount);
                Assert.Equal(2, lines.Count(l => l == "BEGIN:VCARD"));
                Assert.Contains("N:Doe;John;;", lines);
                // The expected FN line keeps a space before and after each of the display, first
                // and last names.
                Assert.Contains("FN: JD John Doe ", lines);
                Assert.Contains("EMAIL:jd@example.org", lines);
                Assert.Contains("NOTE:Met at the fair", lines);
                Assert.Contains("N:Lee;Ann;;", lines);
                // Properties belong to their own contact only.
                Assert.Single(lines, "ORG:Acme");
                Assert.DoesNotContain(lines, l => l.Contains("Mailbox"));
            }
        }

        [Fact]
        public void ConnectDB_ExportsTheContactsOfTheTypesMailboxWhenNoAccountMatches()
        {
            string store = Path.Combine(Ui.NewFolder(), "store.sqlite");
            // No MailAccounts table exists here; the Types row with UID 5, AccountID 7 and Class 1
            // is what ties contact 100 to account 7.
            Store.AddType(store, 5, 0, 7, "Contacts", 1);
            Store.AddContact(store, 100, 5, "JD", "John", "Doe");
            string vcf = Path.Combine(Path.GetDirectoryName(store), "contacts.vcf");
            using (var window = new MainWindow())
            {
                StreamWriter writer = new StreamWriter(vcf);
                Assert.True(window.ConnectDB(store, ref writer, "", false, "", 0, 7, true));
                writer.Close();

                Assert.Equal(1, window.iVCFCount);
                Assert.Contains("N:Doe;John;;", File.ReadAllLines(vcf));
            }
        }

        [Fact]
        public void ConnectDB_ContactsFailsOnAStoreItCannotOpenAndCountsNothingWithoutAWriter()
        {
            using (var window = new MainWindow())
            {
                // With a null writer the first call must fail on a path whose folder does not
                // exist, and the second must succeed yet count nothing.
                StreamWriter writer = null;
                string missing = Path.Combine(Ui.NewFolder(), "none", "store.sqlite");
                Assert.False(window.ConnectDB(missing, ref writer, "", false, "", 0, 7, true));

                Assert.True(window.ConnectDB(MakeStore(), ref writer, "", false, "", 0, 7, true));
                Assert.Equal(0, window.iVCFCount);
            }
        }
    }
}
