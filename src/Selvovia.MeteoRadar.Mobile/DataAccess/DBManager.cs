/*
 * Opens one SQLite async connection from the parameters, either an in-memory database or a file at
 * the given directory and name, and exposes it as Conn for the repositories to share. The true
 * argument is the sqlite-net option that stores DateTime values as ticks.
 */
using SQLite;
using System;
using System.IO;
using System.Threading.Tasks;

namespace Selvovia.MeteoRadar.Mobile.DataAccess
{
    public class DbManager
    {
        SQLiteAsyncConnection _conn;
        public SQLiteAsyncConnection Conn { get { return _conn; } }

        public class Parameters
        {
            public string DbFileName { get; set; }
            public string DbFullDirectoryPath { get; set; }
            public bool UseMemoryDb { get; set; }
        }

        public DbManager(DbManager.Parameters dbParameters)
        {

            string databasePath = null;
            if (dbParameters.UseMemoryDb)
            {
                databasePath = ":memory:";
            }
            else
            {
                databasePath = Path.Combine(dbParameters.DbFullDirectoryPath, dbParameters.DbFileName);
            }

            _conn = new SQLiteAsyncConnection(databasePath, true);
        }

        internal async Task<int> TruncateTable(string tableName)
        {
                // SQLite has no TRUNCATE, so all rows are deleted instead; inner quotes are
                // doubled to keep the name a single quoted identifier, so a"b becomes "a""b".
                // Returns the number of rows removed.
                return await _conn.ExecuteAsync($"DELETE FROM \"{tableName?.Replace("\"", "\"\"")}\"");
        }
    }
}
