using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// SimpleBrfBackTranslator names System.Windows without using a type of it.
namespace System.Windows { }

namespace MelleZo.Tests
{
    /// <summary>
    /// Each test gets its own folders: PathManager's main path under a temporary
    /// XDG_CONFIG_HOME, its table paths under a temporary working folder, and the library
    /// started as MainWindow.Window_Loaded starts it.
    /// </summary>
    public class TestEnvironment : IDisposable
    {
        protected readonly string root = Path.Combine(Path.GetTempPath(), "mellezo-" + Guid.NewGuid().ToString("N"));

        public TestEnvironment()
        {
            Directory.CreateDirectory(root);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", root);
            Environment.CurrentDirectory = root;
            copyTables("cb", PathManager.computerTable(""));
            copyTables("db", PathManager.DuxburyTable(""));

            PathManager.init();
            DBManager.getInstance().init();
            TranslationDicManager.getInstance().init();
            FileManager.getInstance().init(DBManager.getInstance().getFileList());
        }

        static void copyTables(string folder, string target)
        {
            Directory.CreateDirectory(target);
            foreach (string file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Tables", folder)))
                File.Copy(file, Path.Combine(target, Path.GetFileName(file)));
        }

        /// <summary>
        /// A file outside the library, as the user picks it.
        /// </summary>
        protected string userFile(string name, string content)
        {
            string path = Path.Combine(root, name);
            File.WriteAllText(path, content);
            return path;
        }

        public virtual void Dispose()
        {
            Environment.CurrentDirectory = Path.GetTempPath();
            try { Directory.Delete(root, true); } catch { }
        }
    }
}
