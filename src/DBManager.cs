/*
 * Stores the library's file records in a SQLite database at PathManager.dbPath("Files.db"), one
 * row per guid. init opens the connection and creates the table, and it must run before any other
 * call. Every write binds all eight fields of the file, whatever the statement uses.
 */
using System.Collections.Generic;
using System.Data.SQLite;

namespace MelleZo
{
    /// <summary>
    /// Keeps the library's files in one SQLite table; each row holds the eight text fields of
    /// InterialFile's string constructor.
    /// </summary>
    class DBManager
    {
        private const string dbName = "Files.db";
        private static DBManager instance;
        private SQLiteConnection connection;

        public static DBManager getInstance()
        {
            if (instance == null)
                instance = new DBManager();
            return instance;
        }

        public void init()
        {
            // A second call to init closes the old connection before opening a new one.
            if (connection != null)
                connection.Close();
            connection = new SQLiteConnection("Data Source=" + PathManager.dbPath(dbName));
            connection.Open();
            // IF NOT EXISTS keeps an existing table and its rows; the null file means no
            // parameters are bound.
            execute("CREATE TABLE IF NOT EXISTS files (guid TEXT PRIMARY KEY, originalPath TEXT, status TEXT, " +
                "translatorID TEXT, name TEXT, translatedName TEXT, creationDate TEXT, modificationDate TEXT)", null);
        }

        public List<InterialFile> getFileList()
        {
            List<InterialFile> list = new List<InterialFile>();
            // The columns are selected by name in the order InterialFile's constructor takes them,
            // so GetString(n) becomes constructor argument n.
            using (SQLiteCommand command = new SQLiteCommand("SELECT guid, originalPath, status, translatorID, name, " +
                "translatedName, creationDate, modificationDate FROM files", connection))
            using (SQLiteDataReader reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    list.Add(new InterialFile(reader.GetString(0), reader.GetString(1), reader.GetString(2), reader.GetString(3),
                        reader.GetString(4), reader.GetString(5), reader.GetString(6), reader.GetString(7)));
                }
            }
            return list;
        }

        public void addFile(InterialFile file)
        {
            // INSERT OR REPLACE overwrites the stored row when a file with the same guid is added
            // again, instead of failing on the primary key.
            execute("INSERT OR REPLACE INTO files VALUES (@guid, @originalPath, @status, @translatorID, @name, " +
                "@translatedName, @creationDate, @modificationDate)", file);
        }

        public void removeFile(InterialFile file)
        {
            // Only @guid matters here, although all eight parameters are bound.
            execute("DELETE FROM files WHERE guid = @guid", file);
        }

        public void renameFile(InterialFile file)
        {
            // Only the two name columns change; status, translator and dates keep their stored
            // values.
            execute("UPDATE files SET name = @name, translatedName = @translatedName WHERE guid = @guid", file);
        }

        private void execute(string sql, InterialFile file)
        {
            using (SQLiteCommand command = new SQLiteCommand(sql, connection))
            {
                if (file != null)
                {
                    command.Parameters.AddWithValue("@guid", file.getGuid());
                    // A null original path is stored as an empty string.
                    command.Parameters.AddWithValue("@originalPath", file.getOriginalPath() ?? "");
                    command.Parameters.AddWithValue("@status", file.getStatus().ToString());
                    // The translator ID is stored as the decimal text of toNumber and the status
                    // as its ToString text; getFileList hands these strings back to InterialFile
                    // unchanged.
                    command.Parameters.AddWithValue("@translatorID", file.getTranslatorID().toNumber().ToString());
                    command.Parameters.AddWithValue("@name", file.Name);
                    command.Parameters.AddWithValue("@translatedName", file.getTranslatedName());
                    command.Parameters.AddWithValue("@creationDate", file.GetCreatedDate());
                    command.Parameters.AddWithValue("@modificationDate", file.GetModificationDate());
                }
                command.ExecuteNonQuery();
            }
        }
    }
}
