using System.Linq;
using System.Windows.Controls;

namespace QualeRo.Views
{
    internal partial class DownloadProjectWindow
    {
        internal partial class BranchTree
        {
            /// <summary>
            /// Puts every recorded shape on a canvas one row per publish event tall and wide enough
            /// for every lane.
            /// </summary>
            private Canvas CreateCanvas()
            {
                var canvas = new Canvas
                {
                    Width = (MARGIN_HORIZONTAL * 2) + (LANE_SPACING * System.Math.Max(_lanes.Count - 1, 0)) + NODE_DIAMETER,
                    Height = _publishEvents.Count * _rowHeight
                };
                foreach (var shape in _shapeInfo.SelectMany(x => x.Shapes))
                {
                    canvas.Children.Add(shape);
                }
                return canvas;
            }
        }
    }
}
