/*
 * Creates tables on demand and inserts rows into a SQLite file that the tests then hand to
 * MainWindow. Each helper goes through Exec, which opens a fresh connection per statement, so
 * every call sees what earlier calls wrote and no connection stays open afterwards.
 */
using System.Data.SQLite;

namespace PSTConverterWizard.Tests
{
    /// <summary>
    /// Builds the test's own SQLite store: the given SQL runs with values @p0, @p1, ... as parameters.
    /// </summary>
    static class Store
    {
        public static void Exec(string dbPath, string sql, params object[] values)
        {
            // Opening a connection on a file that does not exist yet creates it, which is how each
            // new store comes into being.
            using (var conn = new SQLiteConnection("Data Source=" + dbPath))
            {
                conn.Open();
                using (SQLiteCommand command = conn.CreateCommand())
                {
                    command.CommandText = sql;
                    // Parameters are named @p0, @p1, ... by position, matching the placeholders
                    // written in the SQL.
                    for (int i = 0; i < values.Length; i++)
                        command.Parameters.AddWithValue("@p" + i, values[i]);
                    command.ExecuteNonQuery();
                }
            }
        }

        public static void AddAccount(string dbPath, int id, int accountId, string localDeviceUID)
        {
            // Using "if not exists" lets several calls add rows to one store without failing on
            // the second create.
            Exec(dbPath, "create table if not exists MailAccounts (id integer, account_name integer, AccountId integer, LocalDeviceUID text)");
            // accountId fills both account_name and AccountId.
            Exec(dbPath, "insert into MailAccounts values (@p0, @p1, @p2, @p3)", id, accountId, accountId, localDeviceUID);
        }

        public static void AddType(string dbPath, int uid, int parentUid, int accountId, string displayName, int typeClass)
        {
            Exec(dbPath, "create table if not exists Types (UID integer, ParentUID integer, AccountID integer, DisplayName text, Class integer)");
            Exec(dbPath, "insert into Types values (@p0, @p1, @p2, @p3, @p4)", uid, parentUid, accountId, displayName, typeClass);
        }

        public static void AddContact(string dbPath, int uid, int parentUid, string displayName, string firstName, string lastName)
        {
            Exec(dbPath, "create table if not exists Contacts (UID integer, ParentUID integer, DisplayName text, FirstName text, LastName text)");
            // ContactProperties is created together with Contacts, so any store with contacts has
            // it even when no property rows are added.
            Exec(dbPath, "create table if not exists ContactProperties (ParentUID integer, PropName integer, Data text)");
            Exec(dbPath, "insert into Contacts values (@p0, @p1, @p2, @p3, @p4)", uid, parentUid, displayName, firstName, lastName);
        }
    }
}
