using System.ComponentModel;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace MelleZo
{
    /// <summary>
    /// Adorner that draws a small black triangle near the right edge of its element, vertically
    /// centered, pointing up for ascending and down for descending sort. Nothing is drawn when the
    /// element is narrower than 20.
    /// </summary>
    public class SortListAdorner : Adorner
    {
        static Geometry ascGeometry =Geometry.Parse("M 0 4 L 3.5 0 L 7 4 Z");
        static Geometry descGeometry = Geometry.Parse("M 0 0 L 3.5 4 L 7 0 Z");

        public ListSortDirection Direction { get; private set; }


        public SortListAdorner(UIElement element, ListSortDirection dir) : base(element)
        {
            this.Direction = dir;
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);

            if (AdornedElement.RenderSize.Width < 20)
                return;

            // The triangle is 7 by 4 units. A 100 by 25 element offsets it to (85, 10), so it
            // spans x 85 to 92 and leaves 8 units of margin on the right.
            TranslateTransform transform = new TranslateTransform
                (
                    AdornedElement.RenderSize.Width - 15,
                    (AdornedElement.RenderSize.Height - 5) / 2
                );
            drawingContext.PushTransform(transform);

            Geometry geometry = ascGeometry;
            if (this.Direction == ListSortDirection.Descending)
                geometry = descGeometry;
            drawingContext.DrawGeometry(Brushes.Black, null, geometry);

            // Pops the transform pushed above so later drawing is not shifted.
            drawingContext.Pop();
        }
    }
}
