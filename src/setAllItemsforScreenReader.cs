/*
 * Marks the rows of a ListView as chosen or not. Each InterialFile gets the localized mark text in
 * selectedtext. If its row has been generated, the row also gets bold or normal weight, and that
 * text as its UI Automation item status, which screen readers announce. The two bulk methods apply
 * SetItem to every item of the view.
 */
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using MelleZo.Languages;

namespace MelleZo
{
    /// <summary>
    /// Shows each row's mark: bold when marked, and the mark's text (InterialFile.selectedtext) as
    /// the row's status for a screen reader.
    /// </summary>
    class setAllItemsforScreenReader
    {
        private static setAllItemsforScreenReader instance;

        public static setAllItemsforScreenReader getInstance()
        {
            if (instance == null)
                instance = new setAllItemsforScreenReader();
            return instance;
        }

        public void SetAllNotSelected(ListView listView, int column)
        {
            foreach (object item in listView.Items)
                SetItem(listView, item as InterialFile, false);
        }

        public void SetAllSelected(ListView listView, int column)
        {
            foreach (object item in listView.Items)
                SetItem(listView, item as InterialFile, true);
        }

        public void SetItem(ListView listView, InterialFile file, bool selected)
        {
            // Items that are not InterialFile arrive here as null and are passed over.
            if (file == null)
                return;
            file.selectedtext = selected ? Lang.SelectedTitleMB : Lang.DeselectedTitleMB;
            // ContainerFromItem gives null for a row that has not been generated, such as one
            // scrolled out of a virtualizing list; then only the file's text changes.
            ListViewItem row = listView.ItemContainerGenerator.ContainerFromItem(file) as ListViewItem;
            if (row != null)
            {
                row.FontWeight = selected ? FontWeights.Bold : FontWeights.Normal;
                AutomationProperties.SetItemStatus(row, file.selectedtext);
            }
        }
    }
}
