/*
 * Sorts a ListView on the column whose header was clicked, keeping for each list view the header
 * it was last sorted by and the arrow adorner drawn on that header. Each call first takes the
 * previous arrow off. It then picks the direction: descending only when the same header is clicked
 * again while it is ascending. Finally it puts a new arrow on the clicked header and replaces the
 * view's sort descriptions with one on the column's binding path.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;

namespace MelleZo
{
    /// <summary>
    /// Sorts a list by the column of a header, ascending first and the other way on the next
    /// click of the same header, with an arrow on that header.
    /// </summary>
    class SortList
    {
        private static SortList instance;
        /// <summary>
        /// Both dictionaries are written together below, so whenever arrows holds a list view,
        /// sortedBy holds it too, which the lookup inside the TryGetValue branch relies on.
        /// </summary>
        private Dictionary<ListView, GridViewColumnHeader> sortedBy = new Dictionary<ListView, GridViewColumnHeader>();
        private Dictionary<ListView, SortListAdorner> arrows = new Dictionary<ListView, SortListAdorner>();

        public static SortList getInstance()
        {
            if (instance == null)
                instance = new SortList();
            return instance;
        }

        public void SortListBy(ListView listView, object header)
        {
            GridViewColumnHeader column = header as GridViewColumnHeader;
            // The sort key is the binding's path, so a column with no Binding as its
            // DisplayMemberBinding gives null and the click changes nothing.
            Binding binding = column == null ? null : column.Column.DisplayMemberBinding as Binding;
            if (binding == null)
                return;

            ListSortDirection direction = ListSortDirection.Ascending;
            SortListAdorner arrow;
            if (arrows.TryGetValue(listView, out arrow))
            {
                AdornerLayer old = AdornerLayer.GetAdornerLayer(sortedBy[listView]);
                if (old != null)
                    old.Remove(arrow);
                // Clicks on Name go ascending, then descending, then ascending again; a click on
                // any other header starts ascending.
                if (sortedBy[listView] == column && arrow.Direction == ListSortDirection.Ascending)
                    direction = ListSortDirection.Descending;
            }
            arrow = new SortListAdorner(column, direction);
            sortedBy[listView] = column;
            arrows[listView] = arrow;
            AdornerLayer layer = AdornerLayer.GetAdornerLayer(column);
            if (layer != null)
                layer.Add(arrow);

            // Cleared first so the view is sorted by this one column only, not on top of the
            // previous key.
            listView.Items.SortDescriptions.Clear();
            listView.Items.SortDescriptions.Add(new SortDescription(binding.Path.Path, direction));
        }
    }
}
