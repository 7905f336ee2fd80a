/*
 * Toggles the highlighted row in the caller's list of marked files and passes the new state to
 * setAllItemsforScreenReader.
 */
using System.Collections.Generic;
using System.Windows.Controls;

namespace MelleZo
{
    /// <summary>
    /// Marks the highlighted row for an operation, or unmarks it when it is marked.
    /// </summary>
    class SelectItemsForOperations
    {
        private static SelectItemsForOperations instance;

        public static SelectItemsForOperations getInstance()
        {
            if (instance == null)
                instance = new SelectItemsForOperations();
            return instance;
        }

        public void Select(ListView listView, List<InterialFile> selected)
        {
            InterialFile file = SingleSelectedItem.getInstance().SelectedItem(listView);
            if (file == null)
                return;
            // Remove returns true when the file was marked, so one call both unmarks it and
            // decides the new state. With no highlighted row, nothing changes.
            bool mark = !selected.Remove(file);
            if (mark)
                selected.Add(file);
            setAllItemsforScreenReader.getInstance().SetItem(listView, file, mark);
        }
    }
}
