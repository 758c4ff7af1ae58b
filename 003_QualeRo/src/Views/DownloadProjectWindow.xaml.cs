/*
 * Runs a borderless dialog in which choosing a server connects through the presenter and fills the
 * project list, choosing a project loads its publish events, and choosing a revision recolours the
 * branch graph before Download writes the full event's data files and manifest into a cache
 * folder. Publish events are kept newest first, and a descendant map is built from their parent
 * links. BranchTree lays out nodes, lines and curves on an off-screen Canvas with one row per
 * event, and CreateImages slices that canvas into one bitmap per grid row. ProjectRevision turns
 * each event into a row from its bitmap, the enable-status map that tints its border, the
 * local-copy folders and ToolTipVisibilityHelper. Selecting a row resets every enable flag, lets
 * ColourCanvas re-enable and colour the related shapes, and rebuilds all rows from the new images.
 * Presenter must be set before any handler runs, and IsValid turns true only after a download
 * completes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using QualeRo.Presenters;
using QualeRo.Settings;
using QualeRo.Utils;
using QualeRo.Utils.Central;
using Ixritra.Id.Client.API.DataContracts;
using Newtonsoft.Json;
using Garsavia.Central.Client.API;
using Garsavia.Central.Client.API.DataContracts;

namespace QualeRo.Views
{
    using CentralProject = Garsavia.Central.Client.API.DataContracts.CentralProject;
    /// <summary>
    /// DownloadProjectWindow class that handles the download revisions/publish events window
    /// </summary>
    internal partial class DownloadProjectWindow : Window, DownloadProjectView
    {
        /// <summary>
        /// <see cref="DownloadProjectPresenter"/>
        /// </summary>
        private DownloadProjectPresenter _presenter;

        /// <summary>
        /// <see cref="List{T}"/> of type <see cref="CentralPublishEventSlim"/>
        /// </summary>
        private List<CentralPublishEventSlim> _publishEvents;

        /// <summary>
        /// <see cref="Canvas"/> object that stores the generated visual tree
        /// </summary>
        private Canvas _branchTree;

        /// <summary>
        /// <see cref="Dictionary{TKey, TValue}"/> of type string and <see cref="Brush"/>
        /// </summary>
        private Dictionary<string, Brush> _branchColours;

        /// <summary>
        /// <see cref="List{T}"/> of type <see cref="ShapeInfo"/>
        /// </summary>
        private List<ShapeInfo> _shapeInfo;

        /// <summary>
        /// <see cref="Dictionary{TKey, TValue}"/> of type id (int) and a list of parent ids (list of int)
        /// </summary>
        private Dictionary<int, List<int>> _publishEventParentHeirarchy;

        /// <summary>
        /// <see cref="List{T}"/> of type <see cref="BitmapImage"/>, this is all the images generated
        /// from the <see cref="_branchTree"/>
        /// </summary>
        private List<BitmapImage> _nodeImages;

        /// <summary>
        /// <see cref="Dictionary{TKey, TValue}"/> of type id (int) and enabled status (bool)
        /// </summary>
        private Dictionary<int, bool> _publishEventEnableStatus;

        /// <summary>
        /// selected <see cref="CentralPublishEventSlim"/>
        /// </summary>
        private CentralPublishEventSlim _selectedPublishEvent;

        /// <summary>
        /// Selected project uuid
        /// </summary>
        private string _projectUUID;

        /// <summary>
        /// Selected <see cref="ProjectRevision"/> from the <see cref="ProjectRevisions"/> <see cref="DataGrid"/>
        /// </summary>
        private ProjectRevision _selectedRevision;

        /// <summary>
        ///  bool storing whether to block events that occur when a user selects a series of items in the list
        /// </summary>
        private bool blockEvents = false;

        /// <summary>
        /// <see cref="ObservableCollection{T}"/> of type <see cref="ProjectRevision"/>
        /// </summary>
        public ObservableCollection<ProjectRevision> DataGridItemsSource { get; set; }

        /// <summary>
        /// Index of the selected <see cref="ProjectRevision"/> from the <see cref="ProjectRevisions"/> <see cref="DataGrid"/>
        /// </summary>
        private int _selectedIndex = -1;

        /// <summary>
        /// Dictionary of local copies
        /// </summary>
        private Dictionary<string, List<string>> _localCopies { get; set; } = new Dictionary<string, List<string>>();

        /// <summary>
        /// Class that represents a ProjectRevision to use in the download projects <see cref="DataGrid"/>
        /// </summary>
        internal class ProjectRevision
        {
            /// <summary>
            /// Image of the branch graph
            /// </summary>
            public ImageSource Graph { get; set; }

            /// <summary>
            /// Border colour
            /// </summary>
            public Brush Enabled { get; set; }

            /// <summary>
            /// Id of the publish event
            /// </summary>
            public int Id { get; set; }

            /// <summary>
            /// List of data browser names
            /// </summary>
            public List<string> Local { get; set; }

            /// <summary>
            /// Version locked bool
            /// </summary>
            public bool IsVersionLocked { get; set; }

            /// <summary>
            /// Version locked icon image
            /// </summary>
            public ImageSource Locked { get; set; }

            /// <summary>
            /// Whether this publish has a project icon or not
            /// </summary>
            public ImageSource Project { get; set; }

            /// <summary>
            /// Project size
            /// </summary>
            public string Size { get; set; }

            /// <summary>
            /// Project stage
            /// </summary>
            public string ProjectStage { get; set; }

            /// <summary>
            /// Colour of the project stage
            /// </summary>
            public Brush StageColour { get; set; }

            /// <summary>
            /// Branch name
            /// </summary>
            public string Branch { get; set; }

            /// <summary>
            /// Publish date
            /// </summary>
            public string Date { get; set; }

            /// <summary>
            /// User name
            /// </summary>
            public string User { get; set; }

            /// <summary>
            /// Revsion note
            /// </summary>
            public string RevisionNote { get; set; }

            /// <summary>
            /// Visibility of the app version tooltip
            /// </summary>
            public Visibility AppVersionToolTipVisible { get; set; }

            /// <summary>
            /// Visibility of the project stage tooltip
            /// </summary>
            public Visibility ProjectStageToolTipVisible { get; set; }

            /// <summary>
            /// Visibility of the branch tooltip
            /// </summary>
            public Visibility BranchToolTipVisible { get; set; }

            /// <summary>
            /// Visibility of the date tooltip
            /// </summary>
            public Visibility DateToolTipVisible { get; set; }

            /// <summary>
            /// Visibility of the user tooltip
            /// </summary>
            public Visibility UserToolTipVisible { get; set; }

            /// <summary>
            /// Visibility of the revision note tooltip
            /// </summary>
            public Visibility RevisionNoteToolTipVisible { get; set; }

            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="revision"><see cref="CentralPublishEventSlim"/></param>
            /// <param name="projectStages"><see cref="List{T}"/> of type <see cref="CentralProjectStage"/></param>
            /// <param name="index">From enumeration index</param>
            /// <param name="images">Images</param>
            /// <param name="enabled">>Enabled toggles</param>
            /// <param name="localCopies">Local copies of project data</param>
            /// <param name="toolTipVisibilityHelper"><see cref="ToolTipVisibilityHelper"/> object to data
            /// that helps toggle tooltip visibilities</param>
            internal ProjectRevision(CentralPublishEventSlim revision, List<CentralProjectStage> projectStages, int index, List<BitmapImage> images, Dictionary<int, bool> enabled, Dictionary<string, List<string>> localCopies, ToolTipVisibilityHelper toolTipVisibilityHelper)
            {
                // Every revision's stage_id must match a stage in projectStages: the
                // FirstOrDefault result is dereferenced on the next line and again for the name,
                // with no null check.
                var selectedProjectStage = projectStages.FirstOrDefault(x => x.id == revision.stage_id);
                // geo_colour components are scaled by 255 and rounded, and the first three become
                // the stage dot's RGB bytes. For example 0.5 gives 127.5, which Math.Round's
                // default to-even rounding makes 128. At least three components are required.
                var colour = selectedProjectStage.geo_colour.Select(x => Math.Round(x * 255)).ToList();

                // index is the row position handed out by SetUpDataGrid, so the row shows the
                // strip of the branch canvas that CreateImages cropped for that row.
                Graph = images[index];
                // enabled must hold every revision id. It is all true after a project loads and is
                // rewritten on each row selection, which is what tints the graph cell's right
                // border.
                Enabled = enabled[revision.id] ? BranchTreeColourPalette.EnabledBrush : BranchTreeColourPalette.DisabledBrush;
                Id = revision.id;
                // Local copies are keyed by the revision id as a folder-name string. A revision
                // with no cached folder gets an empty list, so the Local dropdown is blank rather
                // than null.
                Local = localCopies.TryGetValue(revision.id.ToString(), out var currentLocalCopy) ? currentLocalCopy : new List<string>();
                // Only status 1 counts as unlocked; any other status locks the row, and
                // ProjectRevision_SelectionChanged then keeps the Download button disabled.
                IsVersionLocked = revision.status != 1;
                Locked = new BitmapImage(new Uri("../Resources/" + (IsVersionLocked ? "branch-locked.png" : "branch-unlocked.png"), UriKind.Relative));
                // A missing size shows as "0". Otherwise the size is rounded to one decimal, so
                // 12.345 becomes "12.3", formatted with the current culture's decimal separator
                // and followed directly by the translated unit.
                Size = (revision.project_size.HasValue ? Math.Round(revision.project_size.Value, 1).ToString() : "0") + _("MB");
                // The project icon stays null unless the revision has a project and its dehydrated
                // flag has a value; true picks the dehydrated icon and false the complete one.
                Project = revision.has_project ? revision.project_dehydrated.HasValue ? new BitmapImage(new Uri("../Resources/" + (revision.project_dehydrated.Value ? "project-dehydrated.png" : "project-complete.png"), UriKind.Relative)) : null : null;
                ProjectStage = selectedProjectStage.name;
                // The casts to byte rely on each scaled component lying within 0 to 255.
                StageColour = new SolidColorBrush(Color.FromRgb((byte)colour[0], (byte)colour[1], (byte)colour[2]));
                Branch = revision.branch_name;
                // "G" is the general date with long time, formatted in the current culture.
                Date = revision.timestamp.ToString("G");
                User = revision.user_name;
                RevisionNote = revision.description;

                // Each tooltip is shown only when its text is wider than its column. The names
                // passed here must match the DataGrid column headers exactly, because the helper
                // indexes Columns by header text.
                ProjectStageToolTipVisible = toolTipVisibilityHelper.IsToolTipVisibile("Project Stage", ProjectStage) ? Visibility.Visible : Visibility.Hidden;
                BranchToolTipVisible = toolTipVisibilityHelper.IsToolTipVisibile("Branch", Branch) ? Visibility.Visible : Visibility.Hidden;
                DateToolTipVisible = toolTipVisibilityHelper.IsToolTipVisibile("Date", Date) ? Visibility.Visible : Visibility.Hidden;
                UserToolTipVisible = toolTipVisibilityHelper.IsToolTipVisibile("User", User) ? Visibility.Visible : Visibility.Hidden;
                RevisionNoteToolTipVisible = toolTipVisibilityHelper.IsToolTipVisibile("Revision Note", RevisionNote) ? Visibility.Visible : Visibility.Hidden;
            }
        }

        /// <summary>
        /// Class that helps toggle the visibility of tooltips in the <see cref="ProjectRevisions"/> <see cref="DataGrid"/>
        /// </summary>
        internal class ToolTipVisibilityHelper
        {
            /// <summary>
            /// <see cref="Dictionary{TKey, TValue}"/> of type column name (string) and column width (double) for project
            /// revision datagrid
            /// </summary>
            internal Dictionary<string, double> Columns { get; set; }

            /// <summary>
            /// Font size of the text in the project revision datagrid
            /// </summary>
            internal double FontSize { get; set; }

            /// <summary>
            /// Checks whether the tooltip for a given <param name="column"></param> should be visible based
            /// on the <paramref name="text"/> and the column widths
            /// </summary>
            /// <param name="column">Column name</param>
            /// <param name="text">Text of the cell</param>
            /// <returns>bool for whether the tooltip should be visible</returns>
            internal bool IsToolTipVisibile(string column, string text)
            {
                // Measuring with unbounded space gives the text's natural single-line width. The
                // three trailing spaces make text that would only nearly reach the divider count
                // as overflowing. Only FontSize is copied from the grid, so other font settings
                // are this TextBlock's defaults. An unknown column name throws
                // KeyNotFoundException.
                var textBlock = new TextBlock()
                {
                    FontSize = this.FontSize,
                    Text = text + "   "
                }; // the spaces at the end of the text are so that the text doesnt get too close to the column divider

                // measure the desired size of the text block cell width
                textBlock.Measure(new Size(Double.MaxValue, Double.MaxValue));

                // checks whether the desired size of the cell is greater than the widiht of the column
                return textBlock.DesiredSize.Width > Columns[column];
            }
        }

        /// <summary>
        /// Class to represent the branch tree as a collection of visual objects
        /// </summary>
        internal partial class BranchTree
        {
            /// <summary>
            /// <see cref="List{T}"/> of type <see cref="CentralPublishEventSlim"/> that contains all the defined publish events
            /// for a project
            /// </summary>
            private List<CentralPublishEventSlim> _publishEvents;

            /// <summary>
            /// <see cref="Dictionary{TKey, TValue}"/> of type int and a list of ints (<see cref="CentralPublishEventSlim.id"/>)
            /// whose values contain the parent hierarchy ids of a given publish event with id that corresponds to the key (int)
            /// </summary>
            private Dictionary<int, List<int>> _publishEventParentHeirarchies;

            /// <summary>
            /// <see cref="List{T}"/> of type <see cref="Lane"/> that represents all the branch lanes used for generating
            /// the branch tree visual
            /// </summary>
            private List<Lane> _lanes;

            /// <summary>
            /// <see cref="List{T}"/> of type <see cref="ShapeInfo"/> that stores all the <see cref="Shape"/>
            /// objects that create the branch tree visual. This is retrieved after <see cref="Canvas"/>
            /// is generated from calling <see cref="CreateCanvas()"/> at the end of the <see cref="CreateBranchTree()"/> method.
            /// This is used if a the toggle on the data browser items changes to re-colour the branch tree visual.
            /// </summary>
            private List<ShapeInfo> _shapeInfo;

            /// <summary>
            /// Height of each row in the <see cref="ProjectRevisions"/> <see cref="DataGrid"/>
            /// </summary>
            private int _rowHeight;

            /// <summary>
            /// Horizontal spacing (in pixels) for branch lanes in the visual
            /// </summary>
            private const int LANE_SPACING = 20;

            /// <summary>
            /// Node diameter in pixels
            /// </summary>
            private const int NODE_DIAMETER = 10;

            /// <summary>
            /// Node radius in given pixels
            /// </summary>
            private const int NODE_RADIUS = NODE_DIAMETER / 2;

            /// <summary>
            /// Horizontal spacing (in pixels) for margin for branch visual
            /// </summary>
            private const int MARGIN_HORIZONTAL = 8;

            /// <summary>
            /// Vertical spacing (in pixels) for margin for branch visual derived from div
            /// </summary>
            private int MARGIN_VERTICAL;

            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="publishEvents"><see cref="List{T}"/> of type <see cref="CentralPublishEventSlim"/> that contains all the defined publish events
            /// for a project</param>
            /// <param name="parentHeirarchies"><see cref="Dictionary{TKey, TValue}"/> of type int and a list of ints (<see cref="CentralPublishEventSlim.id"/>)
            /// whose values contain the parent hierarchy ids of a given publish event with id that corresponds to the key (int)</param>
            /// <param name="rowHeight">Height of each row in the <see cref="ProjectRevisions"/> <see cref="DataGrid"/></param>
            internal BranchTree(List<CentralPublishEventSlim> publishEvents, Dictionary<int, List<int>> parentHeirarchies, int rowHeight)
            {
                // Lanes and shapes start empty for each tree. One BranchTree is built per project
                // load, and CreateBranchTree fills these lists once.
                _lanes = new List<Lane>();
                _shapeInfo = new List<ShapeInfo>();
                // The working list is an ascending-id copy, so the layout's row i is the i-th
                // lowest id, and the caller's newest-first list keeps its own order.
                _publishEvents = publishEvents.OrderBy(x => x.id).ToList();
                _publishEventParentHeirarchies = parentHeirarchies;
                _rowHeight = rowHeight;
                // Places node tops so a 10-pixel node sits near the middle of its row. With the
                // grid's RowHeight of 30 this is 15 - 5 = 10, so a node in row 2 spans y 70 to 80.
                MARGIN_VERTICAL = (rowHeight / 2) - NODE_RADIUS;
            }

            /// <summary>
            /// Function that generates the lanes and the node objects and then returnes them to a <see cref="Canvas"/>
            /// object for drawing
            /// </summary>
            /// <returns>Tuple containing the <see cref="Canvas"/> object and a <see cref="List{T}"/> of type
            /// <see cref="ShapeInfo"/></returns>
            internal Tuple<Canvas, List<ShapeInfo>> CreateBranchTree()
            {
                // the top nodes (parent id is null) will determine their own lanes since they are all on seperate branches
                var topNodes = _publishEvents.Where(x => x.parent_id == null).ToList();
                // Counts the roots placed so far, and doubles as each root's lane number, so roots
                // occupy lanes 0, 1, 2 and so on in sorted order.
                var topNodeCount = 0;

                // Sorting only matters with two or more roots; SortNodesByHeight would return a
                // single root unchanged anyway.
                if (topNodes.Count > 1)
                {
                    // Roots whose subtree reaches the highest id come first and take the leftmost
                    // lanes.
                    topNodes = this.SortNodesByHeight(topNodes);
                }

                // iterate through top nodes
                foreach (CentralPublishEventSlim node in topNodes)
                {
                    // A node's row is its position in the ascending-id list; CreateImages flips
                    // the picture so that the grid's newest-first rows get their own strips.
                    var nodeIndex = _publishEvents.FindIndex(x => x.id == node.id); // get the index of the node

                    // store the node visual object
                    var objectInfo = new Ellipse()
                    {
                        Width = NODE_DIAMETER,
                        Height = NODE_DIAMETER,
                        Fill = BranchTreeColourPalette.DisabledBrush
                    };

                    // Each root gets its own column 20 pixels apart after an 8-pixel margin. For
                    // example, the second root (count 1) in row 4 with row height 30 sits at left
                    // 28, top 10 + 120 = 130.
                    Canvas.SetLeft(objectInfo, MARGIN_HORIZONTAL + (LANE_SPACING * topNodeCount));
                    Canvas.SetTop(objectInfo, MARGIN_VERTICAL + nodeIndex * _rowHeight);

                    // Root lanes are marked as parent lanes, so DetermineLaneNumber never reuses
                    // them for branches. Each lane starts at the root's row and holds the root's
                    // id.
                    var currentLane = new Lane(topNodeCount, nodeIndex, true, new List<int>()
                    {
                        node.id
                    });

                    // Every event gets exactly one ShapeInfo; for roots it is created here,
                    // holding the node circle. Later steps for the same event look it up by id and
                    // append to it.
                    _shapeInfo.Add(new ShapeInfo(
                        new List<Shape>() { objectInfo },
                        node.branch_name,
                        node.id
                    ));
                    _lanes.Add(currentLane);
                    topNodeCount += 1;
                }

                // iterate through all the publish events to generate the elements
                foreach (var publishEvent in _publishEvents)
                {
                    // Children of this event are found by parent_id on each pass, so the whole
                    // loop is quadratic in the number of events.
                    var childNodes = _publishEvents.Where(x => x.parent_id == publishEvent.id).ToList();
                    // The event must already sit on a lane, placed there as a root or when its
                    // parent was processed. Walking in ascending id order meets this only if every
                    // parent has a lower id than its children.
                    var lane = _lanes.FirstOrDefault(x => x.PublishEventIds.Contains(publishEvent.id));
                    var currentLaneNumber = lane.LaneNumber;
                    var currentLayerNumber = lane.LayerNumber;

                    // With several children, the one whose subtree reaches furthest continues
                    // straight down this lane and the rest branch off to other lanes.
                    if (childNodes.Count > 1)
                    {
                        childNodes = this.SortNodesByHeight(childNodes);
                    }

                    // start drawing
                    // if parent id is not null, draw the node circle on the parent id path line
                    // if parent id is null we can ignore this as we've already pre-drawn these above
                    if (publishEvent.parent_id != null)
                    {
                        // store node
                        var objectInfo = new Ellipse()
                        {
                            Width = NODE_DIAMETER,
                            Height = NODE_DIAMETER,
                            Fill = BranchTreeColourPalette.DisabledBrush
                        };
                        // The lane's LayerNumber was moved to this event's row when the parent was
                        // handled, so the circle lands on the event's own row.
                        Canvas.SetLeft(objectInfo, MARGIN_HORIZONTAL + (LANE_SPACING * currentLaneNumber));
                        Canvas.SetTop(objectInfo, MARGIN_VERTICAL + (_rowHeight * currentLayerNumber));

                        // Appends to the ShapeInfo created when the parent linked this child, so
                        // the circle is recoloured together with the line or curve leading into
                        // it.
                        _shapeInfo.FirstOrDefault(x => x.PublishEventId == publishEvent.id).Shapes.Add(objectInfo);
                    }

                    // connect lines to all the child nodes
                    foreach (var child in childNodes)
                    {
                        // Working copies of the parent's lane and row, advanced while drawing this
                        // child's connector without moving the parent's own position.
                        var tempLaneNumber = currentLaneNumber;
                        var tempLayerNumber = currentLayerNumber;

                        // if the first child, draw from current node down (no branching)
                        if (child.id == childNodes.First().id)
                        {
                            // Straight connector for the first child, running from 1 pixel below
                            // the parent circle to 1 pixel above the next row's circle. Parent row
                            // 2 at row height 30 gives y 81 to 99.
                            var verticalLine = new Line()
                            {
                                Stroke = BranchTreeColourPalette.DisabledBrush,
                                X1 = NODE_RADIUS + MARGIN_HORIZONTAL + tempLaneNumber * LANE_SPACING,
                                X2 = NODE_RADIUS + MARGIN_HORIZONTAL + tempLaneNumber * LANE_SPACING,
                                Y1 = MARGIN_VERTICAL + (tempLayerNumber++) * _rowHeight + NODE_DIAMETER + 1,
                                Y2 = MARGIN_VERTICAL + (tempLayerNumber) * _rowHeight - 1
                            };
                            // Records the first child's ShapeInfo with its incoming segment. The
                            // child's own circle is added to it later, when the loop reaches the
                            // child.
                            _shapeInfo.Add(new ShapeInfo(
                                new List<Shape>() { verticalLine }, child.branch_name, child.id));
                            // Lane numbers equal list positions, so this updates the single lane:
                            // it now ends one row lower and records the child as lying on it.
                            _lanes.Where(x => x.LaneNumber == tempLaneNumber).ToList().ForEach(x =>
                            {
                                x.LayerNumber = tempLayerNumber;
                                x.PublishEventIds.Add(child.id);
                            });
                        }
                        // else we branch
                        else
                        {
                            // determine which lane the child is going on and whether we need to move to a new one
                            var childLaneNumber = DetermineLaneNumber(child, tempLayerNumber);

                            // path info to draw a diagonal line to the new lane child is on
                            var path = new System.Windows.Shapes.Path();
                            var pathGeometry = new PathGeometry();
                            // The curve starts 1 pixel right of the parent circle at its vertical
                            // centre. Lane 0 in row 2 gives (19, 75), since the circle spans x 8
                            // to 18.
                            var pathStartPoint = new Point(NODE_RADIUS + MARGIN_HORIZONTAL + NODE_RADIUS + 1 + tempLaneNumber * LANE_SPACING, MARGIN_VERTICAL + NODE_RADIUS + (tempLayerNumber++) * _rowHeight);
                            // The curve ends at the top edge of the next row, at the centre x of
                            // the child's lane. Lane 1 after row 2 gives (33, 90).
                            var targetpoint = new Point(NODE_RADIUS + MARGIN_HORIZONTAL + childLaneNumber * LANE_SPACING, (tempLayerNumber) * _rowHeight);
                            // The control point lies 85% of the way across and 25% of the way
                            // down, so the curve swings sideways first and then drops into the new
                            // lane. From (19, 75) to (33, 90) it is (30.9, 78.75).
                            var quadraticBezierSegment = new QuadraticBezierSegment(DetermineControlPoint(pathStartPoint, targetpoint), targetpoint, true);

                            // add to path and add to the object info
                            path.Stroke = BranchTreeColourPalette.DisabledBrush;
                            pathGeometry.Figures.Add(new PathFigure { StartPoint = pathStartPoint });
                            pathGeometry.Figures.FirstOrDefault().Segments.Add(quadraticBezierSegment);
                            path.Data = pathGeometry;

                            // draw a new children at the new lane
                            var verticalLine = new Line()
                            {
                                Stroke = BranchTreeColourPalette.DisabledBrush,
                                X1 = NODE_RADIUS + MARGIN_HORIZONTAL + childLaneNumber * LANE_SPACING,
                                X2 = NODE_RADIUS + MARGIN_HORIZONTAL + childLaneNumber * LANE_SPACING,
                                Y1 = _rowHeight * tempLayerNumber,
                                Y2 = MARGIN_VERTICAL + _rowHeight * tempLayerNumber - 1
                            };
                            // DetermineLaneNumber has already added an empty ShapeInfo for this
                            // child, so the curve and the short drop from the row top to 1 pixel
                            // above the circle attach to it.
                            _shapeInfo.FirstOrDefault(x => x.PublishEventId == child.id).Shapes.AddRange(new List<Shape>() { path, verticalLine });

                            // set the temp lane number to this new child lane number
                            tempLaneNumber = childLaneNumber;
                        }

                        // draw a line to the next child if its nearer above
                        var nextChildIndex = _publishEvents.FindIndex(x => x.id == child.id);
                        // If the child's row is further down than the row just below the parent,
                        // the lane line is extended down to it. Parent row 2 and child row 5 give
                        // a line from y 99 to 159, ending just above the circle at 160.
                        if (tempLayerNumber < nextChildIndex)
                        {
                            var verticalLine = new Line()
                            {
                                Stroke = BranchTreeColourPalette.DisabledBrush,
                                X1 = NODE_RADIUS + MARGIN_HORIZONTAL + tempLaneNumber * LANE_SPACING,
                                X2 = NODE_RADIUS + MARGIN_HORIZONTAL + tempLaneNumber * LANE_SPACING,
                                Y1 = MARGIN_VERTICAL + _rowHeight * tempLayerNumber - 1,
                                Y2 = MARGIN_VERTICAL + _rowHeight * nextChildIndex - 1
                            };

                            // add mesh and path to next child and save it
                            _shapeInfo.FirstOrDefault(x => x.PublishEventId == child.id).Shapes.Add(verticalLine);
                            // Moving the lane to the child's row is what later puts the child's
                            // circle on that row, rather than directly below its parent.
                            _lanes.FirstOrDefault(x => x.LaneNumber == tempLaneNumber).LayerNumber = nextChildIndex;
                        }
                    }
                }

                // Returns the canvas built by CreateCanvas together with the shape list, which the
                // window keeps so ColourCanvas can restyle and re-add the same shapes.
                return Tuple.Create(CreateCanvas(), _shapeInfo);
            }

            /// <summary>
            /// Orders sibling events by the highest id in each one's subtree, highest first. Events
            /// 1 to 4 with 2 and 4 under 1 and 3 under 2 score 2 as 3 and 4 as its own 4, so 4
            /// comes first and 2 branches.
            /// </summary>
            private List<CentralPublishEventSlim> SortNodesByHeight(List<CentralPublishEventSlim> publishEvents)
            {
                // The hierarchy lists are sorted ascending, so the last entry is the highest
                // descendant id; a leaf falls back to its own id. Every sorted id must have an
                // entry in the hierarchy map.
                var tallestNodesForBranch = _publishEventParentHeirarchies
                    .Where(x => publishEvents.Select(y => y.id).Contains(x.Key))
                    .ToDictionary(x => x.Key, x => x.Value.Count > 0 ? x.Value.LastOrDefault() : x.Key);

                // OrderByDescending is a stable sort, so siblings with equal scores keep their
                // incoming order.
                return publishEvents.OrderByDescending(x => tallestNodesForBranch[x.id]).ToList();
            }

            /// <summary>
            /// Determines the lane number given the publish event and the currnet layer number
            /// </summary>
            /// <param name="publishEvent"><see cref="CentralPublishEventSlim"/></param>
            /// <param name="layerNumber">Layer number</param>
            /// <returns>New lane number</returns>
            private int DetermineLaneNumber(CentralPublishEventSlim publishEvent, int layerNumber)
            {
                // Counts the lanes checked before a match, so it ends as the matching lane's
                // index, or as _lanes.Count when nothing matches.
                var newLaneNumber = 0;
                // Stays null unless an existing lane qualifies for reuse.
                Lane laneToAdd = null;

                // loop through all the lanes and determine if the child node already has a lane
                foreach (var lane in _lanes)
                {
                    // the lane has to be above (lower layer #) and 
                    // a child of the current publish event
                    // but it cannot be a parent lane (those are never recycled)
                    if (!lane.IsParentLane &&
                        lane.LayerNumber < layerNumber &&
                        _publishEventParentHeirarchies.Any(x =>
                        {
                            // A lane qualifies only if some event has both this child and the
                            // lane's first event among its descendants, meaning they share an
                            // ancestor.
                            return x.Value.Contains(publishEvent.id) &&
                            x.Value.Contains(lane.PublishEventIds.FirstOrDefault());
                        })
                    )
                    {
                        // The first qualifying lane in list order wins, so branches reuse the
                        // leftmost suitable column.
                        laneToAdd = lane;
                        break;
                    }

                    // Incremented only for lanes that fail the test, which keeps the count equal
                    // to the lane index.
                    newLaneNumber++;
                }

                // if no lane found we need to make a new one
                if (laneToAdd == null)
                {
                    // The new lane takes the next free number and starts on the row below the
                    // parent. It is not a parent lane, so later branches may reuse it.
                    var newLane = new Lane(newLaneNumber, layerNumber + 1, false, new List<int>() { publishEvent.id });
                    _lanes.Add(newLane);
                    newLaneNumber = newLane.LaneNumber;
                }
                else
                {
                    // else add the node to a lane that is suitable
                    _lanes.Where(x => x.LaneNumber == newLaneNumber).ToList().ForEach(x =>
                    {
                        // The reused lane now ends on the row below the parent and records this
                        // child as its latest event.
                        x.LayerNumber = layerNumber + 1;
                        x.PublishEventIds.Add(publishEvent.id);
                    });
                }

                // save this info for shape information retrieval for toggling
                _shapeInfo.Add(new ShapeInfo(new List<Shape>(), publishEvent.branch_name, publishEvent.id));

                // The caller draws the curve into this lane and continues the child's vertical
                // line along it.
                return newLaneNumber;
            }

            /// <summary>
            /// Determines the control point for the <see cref="QuadraticBezierSegment"/> from <paramref name="point1"/>
            /// to <paramref name="point2"/>
            /// </summary>
            /// <param name="point1"><see cref="Point"/></param>
            /// <param name="point2"><see cref="Point"/></param>
            /// <returns><see cref="Point"/></returns>
            private Point DetermineControlPoint(Point point1, Point point2)
            {
                // Interpolates 85% along x and 25% along y from point1 to point2; the worked
                // values are at the curve built in CreateBranchTree.
                return new Point(
                    0.85 * (point2.X - point1.X) + point1.X,
                    0.25 * (point2.Y - point1.Y) + point1.Y
                );
            }
        }

        /// <summary>
        /// Class that data for a given lane 
        /// </summary>
        internal class Lane
        {
            /// <summary>
            /// Lane number
            /// </summary>
            internal int LaneNumber { get; set; }

            /// <summary>
            /// Layer number
            /// </summary>
            internal int LayerNumber { get; set; }

            /// <summary>
            /// Whether this lane is a parent lane (one that is one of the topmost nodes without a parent)
            /// </summary>
            internal bool IsParentLane { get; set; }

            /// <summary>
            /// <see cref="List{T}"/> of type int mapping to the publish event ids that are on a given lane
            /// </summary>
            internal List<int> PublishEventIds { get; set; }

            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="laneNumber">Lane number</param>
            /// <param name="layerNumber">Layer number</param>
            /// <param name="isParentLane">Whether this lane is a parent lane (one that is one of the topmost nodes without a parent)</param>
            /// <param name="publishEventIds"><see cref="List{T}"/> of type int mapping to the publish event ids that are on a given lane</param>
            internal Lane(int laneNumber, int layerNumber, bool isParentLane, List<int> publishEventIds)
            {
                // LaneNumber always equals the lane's position in BranchTree's lane list, because
                // lanes are only appended and numbered by count. DetermineLaneNumber depends on
                // this.
                LaneNumber = laneNumber;
                LayerNumber = layerNumber;
                IsParentLane = isParentLane;
                // The id list is kept by reference and appended to as events join the lane. Its
                // first entry is the one used to test whether the lane can be reused.
                PublishEventIds = publishEventIds;
            }
        }

        /// <summary>
        /// Class that stores the visual objects for a single publish event (eg. branch path, node circle)
        /// </summary>
        internal class ShapeInfo
        {
            /// <summary>
            /// <see cref="List{T}"/> of type <see cref="Shape"/> that contains the visual object that relate
            /// to the publish event
            /// </summary>
            internal List<Shape> Shapes { get; set; }

            /// <summary>
            /// Branch name the visual object relates to
            /// </summary>
            internal string Branch { get; set; }

            /// <summary>
            /// Publish event id
            /// </summary>
            internal int PublishEventId { get; set; }

            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="shapes"><see cref="List{T}"/> of type <see cref="Shape"/> that contains the visual object that relate
            /// to the publish event</param>
            /// <param name="branch">Branch name the visual object relates to</param>
            /// <param name="publishEventId">Publish event id</param>
            internal ShapeInfo(List<Shape> shapes, string branch, int publishEventId)
            {
                // Shapes is kept by reference: the tree builder appends segments and circles to it
                // after construction, and ColourCanvas restyles the same objects.
                Shapes = shapes;
                Branch = branch;
                PublishEventId = publishEventId;
            }
        }

        /// <summary>
        /// Construtor
        /// </summary>
        public DownloadProjectWindow()
        {
            InitializeComponent();

            // Binding to the window itself makes DataGridItemsSource reachable from XAML bindings;
            // the grid is also given its ItemsSource directly in code.
            DataContext = this;

            QualeRo.Utils.DwmDropShadow.DropShadowToWindow(this);
        }

        /// <summary>
        /// Value for the presenter
        /// </summary>
        internal DownloadProjectPresenter Presenter
        {
            get => _presenter;
            set
            {
                // Setting a presenter immediately marks its result invalid, so it counts as not
                // completed until DownloadButton_Click succeeds.
                _presenter = value;
                UpdatePresenter(false);
            }
        }

        /// <summary>
        /// Sets up the initial window state
        /// </summary>
        public void ShowInitialState()
        {
            // Until a server is picked, the revisions area is collapsed and project choice and
            // download are disabled.
            RevisionsPanel.Visibility = Visibility.Collapsed;
            NoDataToDownload.Visibility = Visibility.Collapsed;
            DownloadButton.IsEnabled = false;
            ProjectComboBox.IsEnabled = false;
        }

        /// <summary>
        /// Populates the server dropdown
        /// </summary>
        /// <param name="servers"><see cref="List{T}"/> of type <see cref="Ixritra.Id.Client.API.DataContracts.CentralServer"/></param>
        /// <param name="instanceUUID">Instance ID (server id) string</param>
        public void PopulateServerDropdown(List<Ixritra.Id.Client.API.DataContracts.CentralServer> servers, string instanceUUID, string projectUUID)
        {
            // Servers without a display name are skipped. The source is a lazy query, so each
            // enumeration creates new ComboboxObject wrappers, which is why the preselection below
            // matches by index.
            var comboBoxSource = servers.Where(x => !string.IsNullOrWhiteSpace(x.display_name)).Select(x => new ComboboxObject(x.display_name, x));
            _projectUUID = projectUUID;

            // The handler is detached while the item source changes, so replacing the items cannot
            // trigger a connection.
            ServerComboBox.SelectionChanged -= ServerList_SelectionChanged;
            ServerComboBox.ItemsSource = comboBoxSource;
            ServerComboBox.SelectionChanged += ServerList_SelectionChanged;
            ServerComboBox.Text = _("Select Server");

            // An empty instance id leaves no server chosen and the placeholder text stays.
            // Otherwise the matching server is selected with the handler attached, so the
            // connection starts right away.
            if (string.IsNullOrEmpty(instanceUUID))
            {
                ServerComboBox.SelectedItem = null;
            } else
            {
                // new Guid throws FormatException on a malformed id string, and an unknown id
                // makes FindIndex return -1, which leaves nothing selected.
                ServerComboBox.SelectedIndex = comboBoxSource.ToList().FindIndex(x => ((Ixritra.Id.Client.API.DataContracts.CentralServer)x.Value).instance_id == new Guid(instanceUUID));
            }
        }

        /// <summary>
        /// Updates the presenter
        /// </summary>
        /// <param name="isValid">Whether the result is valid</param>
        private void UpdatePresenter(bool isValid)
        {
            // The setter dereferences _presenter, so Presenter must be assigned before Cancel or
            // Download are used.
            _presenter.IsValid = isValid;
        }

        /// <summary>
        /// Selection changed event handler for <see cref="ServerComboBox"/>
        /// </summary>
        /// <param name="sender">Object that called this method</param>
        /// <param name="e"><see cref="SelectionChangedEventArgs"/></param>
        private async void ServerList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Reads the newly selected wrapper; its Value holds the server object.
            var combobox = (sender as ComboBox).SelectedItem as ComboboxObject;
            var server = ((Ixritra.Id.Client.API.DataContracts.CentralServer)combobox.Value);

            // Both pickers are disabled and old revisions hidden while the connection is in
            // progress, so no second selection can start a competing connection.
            ServerPanel.IsEnabled = false;
            ProjectPanel.IsEnabled = false;
            RevisionsPanel.Visibility = Visibility.Collapsed;

            bool success;
            CentralClientError error;
            try
            {
                (success, error) = await Presenter.ConnectToServer(server.instance_id.ToString());
            }
            finally
            {
                // The server picker is re-enabled even when ConnectToServer throws, so the user
                // can pick again.
                ServerPanel.IsEnabled = true;
            }

            // On failure the project picker stays disabled and its old list is left in place.
            if (!success)
            {
                this.DisplayMessage(_("Central Error"), _f($"Failed to connect to: {server.display_name}. {error.ErrorResponse}"));
                return;
            }

            // Clears rows from any earlier project before the new project list is shown.
            ProjectRevisions.ItemsSource = new ObservableCollection<ProjectRevision>();

            ProjectPanel.IsEnabled = true;
            DownloadButton.IsEnabled = false;

            // Projects without a name are dropped. As with servers, the wrapper list is recreated
            // on each enumeration.
            var comboBoxSource = Presenter.Projects.Where(x => !string.IsNullOrWhiteSpace(x.name)).Select(x => new ComboboxObject(x.name, x) { });

            // Replacing the items with the handler detached avoids loading revisions for a project
            // that was only cleared.
            ProjectComboBox.SelectionChanged -= ProjectList_SelectionChanged;
            ProjectComboBox.ItemsSource = comboBoxSource;
            ProjectComboBox.SelectionChanged += ProjectList_SelectionChanged;
            ProjectComboBox.Text = _("Select one");

            // A project id given earlier to PopulateServerDropdown, or set by the last chosen
            // project, is selected again on the new server. That selection fires
            // ProjectList_SelectionChanged and loads its revisions.
            if (string.IsNullOrEmpty(_projectUUID))
            {
                ProjectComboBox.SelectedItem = null;
            } else
            {
                ProjectComboBox.SelectedIndex = comboBoxSource.ToList().FindIndex(x => ((CentralProject)x.Value).uuid == new Guid(_projectUUID));
            }

            // The picker stays disabled when the server has no projects at all.
            ProjectComboBox.IsEnabled = Presenter.Projects.Any();
        }

        /// <summary>
        /// Selection changed event handler for <see cref="ProjectComboBox"/>
        /// </summary>
        /// <param name="sender">Object that called this method</param>
        /// <param name="e"><see cref="SelectionChangedEventArgs"/></param>
        private async void ProjectList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Suppresses ProjectRevision_SelectionChanged while the grid is reset and refilled, so
            // clearing the selection does not try to colour a graph that isn't built yet.
            blockEvents = true;

            var combobox = (sender as ComboBox).SelectedItem as ComboboxObject;
            var project = ((CentralProject)combobox.Value);
            _projectUUID = project.uuid.ToString();

            DownloadButton.IsEnabled = false;

            // The project id is stored before loading, so later cache lookups and downloads use
            // this project.
            var publishEvents = await Presenter.GetPublishEvents(project);
            // Newest first: the grid shows events in descending id order, and this list drives row
            // order, image count and the local-copy lookup.
            _publishEvents = publishEvents.items.OrderByDescending(x => x.id).ToList();

            // reset the selected items
            ProjectRevisions.SelectedItem = null;
            // Clears the remembered selection so SetUpDataGrid does not restore a row index from
            // the previous project.
            _selectedRevision = null;
            _selectedIndex = -1;

            // With no events the grid is hidden and the empty-data message shown instead.
            if (_publishEvents == null || !_publishEvents.Any())
            {
                RevisionsPanel.Visibility = Visibility.Visible;
                ProjectRevisions.Visibility = Visibility.Collapsed;
                NoDataToDownload.Visibility = Visibility.Visible;

                return;
            }

            // The branch colour map must contain every branch name in this project, because
            // ColourCanvas indexes it directly.
            _branchColours = await Presenter.GetBranchBrushes(project);

            // setup branch tree
            // all the publish events enabled initially
            _publishEventEnableStatus = _publishEvents.ToDictionary(x => x.id, x => true);

            // determine all the parent hierarchies of each publish event
            _publishEventParentHeirarchy = new Dictionary<int, List<int>>();
            // Builds each event's full descendant list in ascending order. ColourCanvas uses the
            // map to find ancestors and descendants, and BranchTree uses it for sorting and lane
            // reuse.
            foreach (var publish in _publishEvents)
            {
                // Events 1 to 4 with 2 and 4 under 1 and 3 under 2 give 1 → [2, 3, 4], 2 → [3], 3
                // → [] and 4 → [].
                _publishEventParentHeirarchy.Add(publish.id,
                CreatePublishEventHeirarchy(new List<int>(), publish.id).OrderBy(x => x).ToList());
            }

            // draw the canvas
            SetUpVisualTree();
            SetUpDataGrid();
            blockEvents = false;
        }

        /// <summary>
        /// Sets up the visual tree objects (only occurs when first loaded or when user moves between projects)
        /// </summary>
        private void SetUpVisualTree()
        {
            // The previous project's canvas is emptied before a new one replaces it.
            if (_branchTree != null)
            {
                _branchTree.Children.Clear();
            }

            if (_publishEvents != null && _publishEvents.Any())
            {
                // RowHeight (30 from the XAML) becomes the tree's row pitch, so each canvas row
                // lines up with one grid row's image.
                var branchTree = new BranchTree(_publishEvents, _publishEventParentHeirarchy, (int)ProjectRevisions.RowHeight);

                var results = branchTree.CreateBranchTree();
                // The canvas is kept for recolouring and slicing, and the shape list for restyling
                // in ColourCanvas.
                _branchTree = results.Item1;
                _shapeInfo = results.Item2;

                // The canvas is laid out before SetUpDataGrid renders it into images.
                SizeCanvasAndCreateMarginLines();
            }
        }

        /// <summary>
        /// Adds two invisible lines along the canvas's top and left edges, then measures, arranges
        /// and updates layout at the canvas's own Width and Height. The canvas is never placed in
        /// the window, so this layout pass is what lets CreateImages render it. Width and Height
        /// must be set.
        /// </summary>
        private void SizeCanvasAndCreateMarginLines()
        {
            // The line spans the full width at y 0; being Hidden, it still takes part in layout
            // but draws nothing.
            var upperLine = new Line
            {
                Visibility = System.Windows.Visibility.Hidden,
                Stroke = BranchTreeColourPalette.DisabledBrush,
                X1 = 0,
                X2 = _branchTree.Width,
                Y1 = 0,
                Y2 = 0
            };
            _branchTree.Children.Add(upperLine);

            var leftLine = new Line
            {
                Visibility = System.Windows.Visibility.Hidden,
                Stroke = BranchTreeColourPalette.DisabledBrush,
                X1 = 0,
                X2 = 0,
                Y1 = 0,
                Y2 = _branchTree.Height
            };
            _branchTree.Children.Add(leftLine);

            // Uses the canvas's explicit size, so the layout pass matches the bitmap size used in
            // CreateImages.
            var canvasSize = new Size(_branchTree.Width, _branchTree.Height);
            _branchTree.Measure(canvasSize);
            _branchTree.Arrange(new Rect(canvasSize));
            _branchTree.UpdateLayout();
        }

        /// <summary>
        /// Sets up the <see cref="ProjectRevisions"/> <see cref="DataGrid"/>
        /// </summary>
        private void SetUpDataGrid()
        {
            // show the data grid
            NoDataToDownload.Visibility = Visibility.Collapsed;
            // Both the grid and its panel are shown, undoing the empty-project state.
            ProjectRevisions.Visibility = Visibility.Visible;
            RevisionsPanel.Visibility = Visibility.Visible;

            // Images must exist before rows are built, because each ProjectRevision picks its
            // image by row index.
            CreateImages();

            // The index is advanced inside the Select lambda, which the collection enumerates in
            // order, so row i gets image i.
            var index = 0;
            // Local copies are read from a folder named after the project inside the download
            // cache.
            var root = System.IO.Path.Combine(Store.Instance.DownloadCachePath, _projectUUID);
            if (Directory.Exists(root))
            {
                // Maps each revision folder name to its subfolder names in numeric order, so "2"
                // comes before "10". Every subfolder name must parse as an integer, otherwise
                // int.Parse throws FormatException.
                _localCopies = new DirectoryInfo(root).GetDirectories().ToDictionary(x => x.Name, x => x.GetDirectories().Select(d => d.Name).OrderBy(y => int.Parse(y)).ToList());
            }

            // Column widths are read by header text, using each column's fixed width from the
            // XAML, for example Branch at 100.
            var tooltipVisibilityHelper = new ToolTipVisibilityHelper()
            {
                FontSize = ProjectRevisions.FontSize,
                Columns = ProjectRevisions.Columns.ToDictionary(y => y.Header.ToString(), y => y.Width.Value)
            };

            // Each rebuild creates new rows, so the grid picks up changed images and border
            // brushes without per-row change notifications.
            DataGridItemsSource = new ObservableCollection<ProjectRevision>(_publishEvents.Select(x =>
            {
                return new ProjectRevision(x, Presenter.Stages, index++, _nodeImages, _publishEventEnableStatus, _localCopies, tooltipVisibilityHelper);
            }));
            ProjectRevisions.ItemsSource = DataGridItemsSource;

            // Replacing ItemsSource clears the selection, so the remembered index is restored with
            // the handler detached. Otherwise restoring it would recolour and rebuild the grid
            // again.
            if (_selectedRevision != null && _selectedIndex != -1)
            {
                ProjectRevisions.SelectionChanged -= ProjectRevision_SelectionChanged;
                ProjectRevisions.SelectedIndex = _selectedIndex;
                ProjectRevisions.SelectionChanged += ProjectRevision_SelectionChanged;
            }
        }

        /// <summary>
        /// Creates a set of images (one for each row) of the current <see cref="_branchTree"/> and orders
        /// them to the number of rows in the <see cref="ProjectRevisions"/> data grid (index based)
        /// </summary>
        private void CreateImages()
        {
            // copying the canvas visual to a visual brush
            var bmp = new RenderTargetBitmap((int)_branchTree.Width, (int)_branchTree.Height, 96d, 96d, System.Windows.Media.PixelFormats.Default);
            // The canvas is drawn through a VisualBrush into a DrawingVisual, then rendered into a
            // 96-DPI bitmap so one pixel equals one layout unit.
            var dv = new DrawingVisual();
            using (DrawingContext ctx = dv.RenderOpen())
            {
                // The tree lays rows out oldest first and the grid lists them newest first, so the
                // picture is flipped top to bottom: strip i then holds the grid's row i.
                ctx.PushTransform(new ScaleTransform(1, -1, 0, _branchTree.Height / 2));
                var vb = new VisualBrush(_branchTree);
                ctx.DrawRectangle(vb, null, new Rect(new Point(), new Size(_branchTree.Width, _branchTree.Height)));
            }

            // rendering the visual brush to our render target bitmap
            bmp.Render(dv);

            // cropping my render target image to get sections I want
            _nodeImages = new List<BitmapImage>();
            // One strip per event. CreateCanvas makes the canvas exactly Count × RowHeight tall,
            // so the flipped rows line up with the strips and stay inside the bitmap.
            for (int i = 0; i < _publishEvents.Count; i++)
            {
                // calculate the Y offeset of the image
                double offset = ProjectRevisions.RowHeight * (i);

                // crop the specific part from our render target image
                var croppedImage = new CroppedBitmap(
                    bmp,
                    new System.Windows.Int32Rect(0, (int)offset, (int)_branchTree.Width, (int)ProjectRevisions.RowHeight)
                );

                // convert it from the render target bitmap to a proper BitmapImage
                PngBitmapEncoder encoder = new PngBitmapEncoder();
                // Row i is cut from y = i × RowHeight, so row 3 at height 30 is Int32Rect(0, 90,
                // width, 30). The strip is encoded as PNG so it can load as a standalone
                // BitmapImage.
                encoder.Frames.Add(BitmapFrame.Create(croppedImage));
                using (MemoryStream memoryStream = new MemoryStream())
                {
                    encoder.Save(memoryStream);
                    memoryStream.Seek(0, SeekOrigin.Begin);
                    var bitmapImage = new BitmapImage();
                    bitmapImage.BeginInit();
                    // OnLoad decodes the image fully during EndInit, so the memory stream can be
                    // disposed at the end of the using block.
                    bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                    bitmapImage.StreamSource = memoryStream;
                    bitmapImage.EndInit();
                    _nodeImages.Add(bitmapImage);
                }
            }
        }

        /// <summary>
        /// Colours the visual tree lanes and nodes based on which project revision is selected
        /// on the downloads window
        /// </summary>
        private void ColourCanvas()
        {
            // Requires a selected row; the row's Id finds the matching publish event.
            var selectedPublishEvent = _publishEvents.FirstOrDefault(x => x.id == ((ProjectRevision)ProjectRevisions.SelectedItem).Id);

            // get parent nodes with the relevant branch name
            var parentNodes = _publishEventParentHeirarchy.Where(x => x.Value.Contains(selectedPublishEvent.id));
            // These are the selected event's descendants, and the map entries whose descendant
            // lists contain it are its ancestors.
            var parentOrder = _publishEventParentHeirarchy[selectedPublishEvent.id];

            // All shapes are removed and re-added in their recorded order with new colours.
            _branchTree.Children.Clear();
            _selectedPublishEvent = selectedPublishEvent;

            // iterate through all the shapes and colouring the ones on the same branch used
            // by the selected row
            foreach (var shape in _shapeInfo)
            {
                foreach (var s in shape.Shapes)
                {
                    // Shapes unrelated to the selection keep the disabled brush and their event's
                    // enable flag stays false.
                    Brush currentBranchColour = BranchTreeColourPalette.DisabledBrush;

                    // A shape is highlighted when its branch name matches the selected event's
                    // branch, ignoring case, or when it belongs to an ancestor. Descendants on
                    // other branches stay disabled.
                    if (string.Equals(shape.Branch, selectedPublishEvent.branch_name, StringComparison.OrdinalIgnoreCase) ||
                        parentNodes.Any(x => x.Key == shape.PublishEventId))
                    {
                        // if the shape belongs to a child of the selected event generate a new colour to keep the
                        // sequence as varied as possible
                        if (parentOrder.Contains(shape.PublishEventId))
                        {
                            // Collects the selected branch and every ancestor's branch, so a
                            // descendant on the selected branch gets a colour none of those use.
                            var currentBranches = new List<string>() { selectedPublishEvent.branch_name };
                            currentBranches.AddRange(
                                _shapeInfo.Where(info => parentNodes.Select(x => x.Key).Contains(info.PublishEventId))
                                .Select(x => x.Branch).Distinct());

                            // The first colour key not already in use is chosen; when every key is
                            // in use this is null.
                            var colourIKey = _branchColours.Keys.FirstOrDefault(x => !currentBranches.Contains(x));

                            // With no unused colour left, the shape falls back to its own branch's
                            // colour.
                            colourIKey = string.IsNullOrEmpty(colourIKey) ? shape.Branch : colourIKey;
                            currentBranchColour = _branchColours[colourIKey];
                        }
                        // if we're on a node that's a parent of the selected event, we set the branch colour
                        // to the branch colour of the selected event's branch, this way we get the
                        // selected coloured path flowing from selected event to parent
                        else if (parentNodes.Any(x => x.Key == shape.PublishEventId))
                        {
                            // Ancestors take the selected event's branch colour, so the path from
                            // the selected event back to its roots appears in one colour.
                            currentBranchColour = _branchColours[_shapeInfo.FirstOrDefault(x => x.PublishEventId == selectedPublishEvent.id).Branch];
                        }
                        else
                        {
                            // colour the branch with the same colour as its branch
                            currentBranchColour = _branchColours[shape.Branch];
                        }
                        // Marks the event enabled, which gives its row the enabled border once the
                        // grid is rebuilt. The flag is set once per highlighted shape, so repeats
                        // do no harm.
                        _publishEventEnableStatus[shape.PublishEventId] = true;
                    }

                    // Every shape is re-added, highlighted or not, so the graph stays complete.
                    ColourAndAddElement(s, currentBranchColour);
                }
            }
            // Layout has to run again after the children change, so the following image render
            // reflects the new colours.
            SizeCanvasAndCreateMarginLines();
        }

        /// <summary>
        /// Colours the shape with the passed colour and then adds it to the <see cref="Canvas"/>
        /// object used to draw the graph visuals
        /// </summary>
        /// <param name="shape"><see cref="Shape"/></param>
        /// <param name="nodeColour"><see cref="Brush"/></param>
        private void ColourAndAddElement(Shape shape, Brush nodeColour)
        {
            // Lines and curves take colour only from Stroke.
            shape.Stroke = nodeColour;
            // Only node circles are filled, because a path with a fill would shade the area under
            // the curve.
            if (shape is Ellipse)
            {
                shape.Fill = nodeColour;
            }
            _branchTree.Children.Add(shape);
        }

        /// <summary>
        /// Creates the heirarchy of publishing events of a given id. This is used to understand which ids
        /// should be highlighted when a user selects a publishing event in the downloads datagrid.
        /// </summary>
        /// <param name="childIds"><see cref="List{T}"/> of ints of child ids</param>
        /// <param name="publishId">Id of the publish to create heirarchy of</param>
        /// <returns><see cref="List{T}"/> of ints (publish event ids) of the resulting heirarchy</returns>
        private List<int> CreatePublishEventHeirarchy(List<int> childIds, int publishId)
        {
            // Recursively collects every descendant, each child followed by its own descendants.
            // Parent links must contain no cycle, because the recursion keeps no visited set.
            var children = _publishEvents.Where(x => x.parent_id == publishId).ToList();
            foreach (CentralPublishEventSlim child in children)
            {
                childIds.Add(child.id);
                // Each recursive call starts a fresh list, and its results are appended after the
                // child that led to them.
                childIds.AddRange(CreatePublishEventHeirarchy(new List<int>(), child.id));
            }
            // A leaf returns the list it was given, which is empty for top-level calls.
            return childIds;
        }

        /// <summary>
        /// Selection changed event handler for <see cref="ProjectRevisions"/>
        /// </summary>
        /// <param name="sender">Object that called this method</param>
        /// <param name="e"><see cref="SelectionChangedEventArgs"/></param>
        private void ProjectRevision_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // if events blocked
            if (blockEvents) return;
            // Selection changes that clear the grid arrive with no item and are ignored.
            if (ProjectRevisions.SelectedItem != null)
            {
                // Locked revisions can be selected and highlighted but not downloaded.
                DownloadButton.IsEnabled = !((ProjectRevision)ProjectRevisions.SelectedItem).IsVersionLocked;

                // colour the canvas
                _publishEventEnableStatus = _publishEvents.ToDictionary(x => x.id, x => false);
                // All enable flags were just reset to false. The selection is remembered so
                // SetUpDataGrid can restore it after rebuilding the rows.
                _selectedRevision = (ProjectRevision)ProjectRevisions.SelectedItem;
                _selectedIndex = ProjectRevisions.SelectedIndex;
                // Recolouring must happen before the grid is rebuilt, because the new row images
                // are cut from the recoloured canvas.
                ColourCanvas();
                // The rebuild re-slices the canvas and recreates the rows with the updated border
                // flags.
                SetUpDataGrid();
            }
        }

        /// <summary>
        /// Click event handler for <see cref="DownloadButton"/>
        /// </summary>
        /// <param name="sender">Object that called this method</param>
        /// <param name="e"><see cref="RoutedEventArgs"/></param>
        private async void DownloadButton_Click(object sender, RoutedEventArgs e)
        {
            // Nothing happens until a row has been selected.
            if (_selectedRevision == null)
            {
                return;
            }

            // _selectedPublishEvent was set by ColourCanvas for the same selection, and its full
            // record is needed for the manifest and data-file requests.
            var eventFull = await Presenter.GetPublishEvent(_selectedPublishEvent);
            var publishEvent = eventFull;
            if (publishEvent == null)
            {
                this.DisplayMessage(_("Download Project"), _("Failed to download selected publish event"));
                return;
            }

            // The manifest call returns an error text alongside the result, shown after the
            // message when the manifest is null.
            var (manifest, error) = await Presenter.GetProjectManifest(publishEvent);
            var manifestString = error;
            if (manifest == null)
            {
                this.DisplayMessage(_("Download Project"), _("Failed to download project manifest\n\n" + manifestString));
                return;
            }

            // The generic data file list is required; a null result stops the download before any
            // folder is used.
            var generics = await Presenter.GetProjectGenerics(publishEvent);
            var serverEventId = manifest.event_id.ToString();
            if (serverEventId == null || generics == null)
            {
                this.DisplayMessage(_("Download Project"), _("Failed to get project data files"));
                return;
            }

            // The presenter receives the event id and download folder before the data files are
            // requested.
            Presenter.EventId = serverEventId;

            // The folder is derived from the project id and the event id.
            var fileDownloadStoreFolder = CentralUtils.GetDownloadFolder(_projectUUID.ToString(), publishEvent.id.ToString());
            Presenter.DownloadPath = fileDownloadStoreFolder;

            // The full project and branch records are needed to build the downloaded revision
            // description and to label the data download.
            var clientProject = Presenter.Projects.FirstOrDefault(x => x.uuid.ToString() == _projectUUID);
            var centralBranches = await Presenter.GetProjectBranchesAsync(clientProject);
            // First throws InvalidOperationException if the event's branch id is not among the
            // project's branches.
            var clientBranch = centralBranches.First(b => b.id == publishEvent.branch_id);
            // The server comes from the server picker's current selection, which must still hold a
            // server.
            var centralServer = CentralClientUtils.ToCentralServer(GetSelectedComboBoxValue<Ixritra.Id.Client.API.DataContracts.CentralServer>(ServerComboBox));

            // The data files are requested into the same folder where the manifest is written
            // next.
            Presenter.DownloadProjectDataFiles(manifest, generics, fileDownloadStoreFolder, clientProject, centralServer.Display_name, clientBranch.branch_name);

            // The manifest is saved as JSON in the download folder under the fixed name
            // "project.manifest".
            var manifestText = JsonConvert.SerializeObject(manifest);
            var manifestPath = System.IO.Path.Combine(fileDownloadStoreFolder, "project.manifest");
            File.WriteAllText(manifestPath, manifestText);

            // The downloaded revision records the selected row together with its branch, project
            // and server.
            Presenter.DownloadedRevision = _selectedPublishEvent.ToCentralRevision(clientBranch.ToCentralBranch(clientProject.ToCentralProject(centralServer)));

            // The result is marked valid only after every step succeeded; any early return leaves
            // it false.
            UpdatePresenter(true);
            Close();
        }

        /// <summary>
        /// Click event handler for <see cref="CancelButton"/>
        /// </summary>
        /// <param name="sender">Object that called this method</param>
        /// <param name="e"><see cref="RoutedEventArgs"/></param>
        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            // The result is marked invalid before closing, so the caller treats the dialog as
            // cancelled.
            UpdatePresenter(false);
            Close();
        }

        /// <summary>
        /// Event handler for window 'PreviewKeyDown' events
        /// </summary>
        /// <param name="sender">Object that called this method</param>
        /// <param name="e"><see cref="KeyEventArgs"/></param>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Escape key needs to be done using Preview event. Otherwise the key gets eaten by the object that currently has focus
            if (e.Key == Key.Escape)
            {
                // Escape closes without calling UpdatePresenter, so IsValid keeps its last value.
                Close();
            }
        }

        /// <summary>
        /// Handles dragging the form from top bar via left mouse button
        /// </summary>
        /// <param name="sender">Object that called this method</param>
        /// <param name="e"><see cref="MouseButtonEventArgs"/></param>
        private void Background_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove throws InvalidOperationException unless the left button is down, so other
            // states are ignored.
            if (e.ButtonState != MouseButtonState.Pressed) return;

            DragMove();
        }

        /// <summary>
        /// Displays the given <paramref name="message"/>
        /// </summary>
        /// <param name="title">Message title</param>
        /// <param name="message">Message text</param>
        private void DisplayMessage(string title, string message)
        {
            // the system tray presenter used to show the message
            var eventManager = QualeRoApplication.SystemTrayIconPresenter.Value;

            // only show the message when the presenter is available and connected
            if (eventManager != null && eventManager.IsConnected)
            {
                // method that shows a message box over the existing view
                Func<string, string, MessagePresenter.Buttons, MessagePresenter.ResultTypes> showMessageBoxOverExistingView = eventManager.ShowMessageBoxOverExistingView;

                // invoke the method on the application's thread
                var application = QualeRoApplication.MainApplication.Value;
                // The message appears only when the tray presenter is connected and the main
                // application exists; otherwise nothing is shown.
                if (application != null)
                {
                    // The message box is shown on the application's dispatcher thread and waits
                    // for the call to return.
                    application.Dispatcher.Invoke(showMessageBoxOverExistingView, title, message, MessagePresenter.Buttons.OK);
                }
            }
        }

        /// <summary>
        /// Translates the given text mapped to <paramref name="text"/> when called. This is so that
        /// we do not end up encapsulating multiple times the same phrase. Call this method whenever
        /// declaring a non-dynamic language string.
        /// </summary>
        /// <param name="text">Text to translate</param>
        /// <returns>Translated string</returns>
        private string _n(string text)
        {
            // Returns the text unchanged.
            return text;
        }

        /// <summary>
        /// Translates the given text into the language selected by the user.
        /// </summary>
        /// <param name="text">Text to translate</param>
        /// <returns>Translated string</returns>
        private static string _(string text)
        {
            // Looks up the text in the user's current language on every call.
            return Translate.TranslateString(text, Translate.GetCurrentLanguage());
        }

        /// <summary>
        /// Gets the multilanguage string associated with <paramref name="text"/> and the given language
        /// and adds in any formatted arguments. This is typically used for formatted ('naughty') multilingual strings.
        /// </summary>
        /// <param name="text">Multilingual text to translate</param>
        /// <returns>Translated string</returns>
        public static string _f(FormattableString text)
        {
            // Translates the format and its inserted arguments in the current language.
            return Translate.TranslateFormattableString(text, Translate.GetCurrentLanguage());
        }

        /// <summary>
        /// Gets the selected combobox value of type <typeparamref name="T"/>
        /// </summary>
        /// <typeparam name="T">Return object type</typeparam>
        /// <param name="comboBoxObj">The <see cref="ComboBox"/> to read the selected value from</param>
        /// <returns>Selected value as <typeparamref name="T"/></returns>
        private T GetSelectedComboBoxValue<T>(object comboBoxObj) where T : class => ((comboBoxObj as ComboBox).SelectedItem as ComboboxObject)?.Value as T;
    }
}
