/*
 * Builds the program's file-system paths: a per-user data root under ApplicationData with Files,
 * Translated and Tmp subfolders, plus table and log paths relative to the working directory. No
 * state is kept, so every helper recomputes the root through mainPath. The helpers only build
 * strings, and init creates the root and its three subfolders when they are absent.
 */
using System.IO;

namespace MelleZo
{
    class PathManager
    {

        private const string MainPath_P1 = "CALVANIA";
        private const string MainPath_P2 = "FTM";
        private const string MainPath_Files = @"Files";
        private const string MainPath_Translated = "Translated";
        private const string MainPath_Tmp = "Tmp";
        private const string logFile = @"FTLog.txt";

        public static string mainPath()
        {
            // Gives <ApplicationData>\CALVANIA\FTM for the current user.
            return Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), MainPath_P1, MainPath_P2);
        }
        public static string interialFile(string file)
        {
            // If file is an absolute path, Path.Combine drops the earlier segments and returns
            // file unchanged.
            return Path.Combine(mainPath(), MainPath_Files, file);
        }
        public static string translatedFile(string file)
        {
            return Path.Combine(mainPath(), MainPath_Translated, file);
        }
        public static string tmpFile(string file)
        {
            return Path.Combine(mainPath(), MainPath_Tmp, file);
        }

        public static string computerTable(string tableName)
        {
            // The leading .\ makes this relative to the current working directory, so the result
            // depends on where the process was started.
            return Path.Combine(@".\", @"Tables\cb", tableName);
        }
        public static string DuxburyTable(string tableName)
        {
            return Path.Combine(@".\", @"Tables\db", tableName);
        }

        public static string LogFilePath()
        {
            // The log lives in the working directory, not under the data root.
            return Path.Combine(@".\", logFile);
        }
        public static string dbPath(string dbName)
        {
            // Database files sit directly in the root, which init creates.
            return Path.Combine(mainPath(), dbName);
        }
        public static void init()
        {
            // CreateDirectory also builds any missing parent folders, so each subfolder call below
            // could create the root on its own.
            if (!Directory.Exists(mainPath()))
            {
                Directory.CreateDirectory(mainPath());
            }
            if (!Directory.Exists(Path.Combine(mainPath(), MainPath_Files)))
            {
                Directory.CreateDirectory(Path.Combine(mainPath(), MainPath_Files));
            }
            if (!Directory.Exists(Path.Combine(mainPath(), MainPath_Translated)))
            {
                Directory.CreateDirectory(Path.Combine(mainPath(), MainPath_Translated));
            }
            if (!Directory.Exists(Path.Combine(mainPath(), MainPath_Tmp)))
            {
                Directory.CreateDirectory(Path.Combine(mainPath(), MainPath_Tmp));
            }
        }
    }
}
