/*
 * Lets the user edit a file name and applies it according to mode. SetDataToRename must be called
 * before the window loads, and with no file the window closes itself on load. On a bad name the
 * click handler shows a warning and keeps the window open. Otherwise it applies the name and
 * clears Resignation before closing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using MelleZo.Languages;

namespace MelleZo
{
    /// <summary>
    /// Asks a new name: mode 1 renames a library file, mode 2 a reader file, mode 3 gives the name
    /// under which a library file is copied to the reader.
    /// </summary>
    public partial class Rename : Window
    {
        /// <summary>
        /// Upper limit, in characters, on the trimmed name.
        /// </summary>
        private const int maxNameLength = 255;
        private List<InterialFile> list;
        private InterialFile file;
        private int mode;

        /// <summary>
        /// True unless a new name was accepted.
        /// </summary>
        public bool Resignation { get; private set; } = true;

        public Rename()
        {
            InitializeComponent();
            Loaded += (sender, e) =>
            {
                if (file == null)
                {
                    Close();
                    return;
                }
                name_txt.Focus();
                // Selects only the part before the extension, so typing replaces the name and
                // keeps, for example, ".txt".
                name_txt.Select(0, Path.GetFileNameWithoutExtension(name_txt.Text).Length);
            };
        }

        /// <summary>
        /// The list is the one the new name must not be in already.
        /// </summary>
        public void SetDataToRename(List<InterialFile> list, InterialFile file, int mode)
        {
            this.list = list;
            this.file = file;
            this.mode = mode;
            if (file != null)
                name_txt.Text = file.Name;
        }

        private void rename_btn_Click(object sender, RoutedEventArgs e)
        {
            string name = name_txt.Text.Trim();
            string error = null;
            // Checks run in order, and only the first failure is reported: empty or invalid
            // characters, then length, then a case-insensitive clash in the list. The file itself
            // is excluded, so keeping its name or changing only the case passes.
            if (name.Length == 0 || name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
                error = Lang.RenameDialogNameIllegalChar;
            else if (name.Length > maxNameLength)
                error = Lang.RenameDialogNameTooLong;
            else if (list.Exists(f => f != file && String.Compare(f.Name, name, true) == 0))
                error = Lang.FileExistDialogFile + " " + name + " " + Lang.FileExistDialogExists;
            if (error != null)
            {
                new MessageDialogManager(error, Lang.RenameDialogTitle, false, System.Drawing.SystemIcons.Warning);
                new MessageDialog { Owner = this }.ShowDialog();
                return;
            }

            if (mode == 1)
                FileManager.getInstance().renameFile(file, name);
            else if (mode == 2)
                FCPControler.getInstance().changeFile(file, name);
            else if (mode == 3)
            {
                // Mode 3 only records the name and its translated form on the file, and the
                // translator is closed right after.
                ITranslator translator = TranslatorBuilder.getInstance().getTranslator(file.getTranslatorID());
                file.setAlternativeName(name, translator.translateText(name));
                translator.close();
            }
            Resignation = false;
            Close();
        }

        private void cancel_btn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
