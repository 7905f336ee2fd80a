/*
 * Builds a details text for the one highlighted row of a list and shows it in a modal
 * MessageDialog, or shows a warning when no row is highlighted. The text travels through
 * MessageDialogManager's static fields, so the manager is filled before the dialog is created.
 */
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using MelleZo.Languages;

namespace MelleZo
{
    /// <summary>
    /// Shows the name, extension, size and date of the highlighted row.
    /// </summary>
    class FileDetails
    {
        private static FileDetails instance;

        public static FileDetails getInstance()
        {
            if (instance == null)
                instance = new FileDetails();
            return instance;
        }

        public void Details(ListView listView)
        {
            // A null result means no row is highlighted and picks the warning branch.
            InterialFile file = SingleSelectedItem.getInstance().SelectedItem(listView);
            if (file == null)
                new MessageDialogManager(Lang.NoItemSelectedMB, Lang.NoItemSelectedTitleMB, false, SystemIcons.Warning);
            else
                new MessageDialogManager(Lang.DetailsDialogNameLabel + " " + file.Name + Environment.NewLine +
                    Lang.DetailsDialogExtLabel + " " + file.Extension + Environment.NewLine +
                    Lang.DetailsDialogSizeLabel + " " + file.FileSize + Environment.NewLine +
                    Lang.DetailsDialogModDateLabel + " " + file.ModificationDate,
                    Lang.DetailsDialogDialogTitle, false, SystemIcons.Information);
            // Both branches only store text, and this single call shows whichever was stored. The
            // list's window owns the dialog, so it stays above that window.
            new MessageDialog { Owner = Window.GetWindow(listView) }.ShowDialog();
        }
    }
}
