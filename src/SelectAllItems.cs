using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;

namespace MelleZo
{
    /// <summary>
    /// Marks every row, or unmarks them all when all are marked already.
    /// </summary>
    class SelectAllItems
    {
        private static SelectAllItems instance;

        public static SelectAllItems getInstance()
        {
            if (instance == null)
                instance = new SelectAllItems();
            return instance;
        }

        /// <summary>
        /// 1 when all rows are now marked, 2 when all are unmarked, 0 for an empty list.
        /// </summary>
        public int changeAllSelected(ListView listView, List<InterialFile> selected)
        {
            if (listView.Items.Count == 0)
                return 0;
            bool allMarked = selected.Count == listView.Items.Count;
            selected.Clear();
            if (allMarked)
                return 2;
            selected.AddRange(listView.Items.OfType<InterialFile>());
            return 1;
        }
    }
}
