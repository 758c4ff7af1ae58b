/*
 * Plain data types shared by the views: a label and value pair for combo boxes, the field set a
 * project publish dialog starts from, and a palette that gives each branch name a brush.
 * ComboboxObject returns its Label from ToString, so a combo box with no item template displays
 * the label.
 */
using QualeRo.Controls;
using QualeRo.Models;
using QualeRo.Properties;
using System.Collections.Generic;
using System.Windows.Media;

namespace QualeRo.Views
{
    public class ComboboxObject
    {
        public string Label { get; }
        public object Value { get; } 
        /// <summary>
        /// Stays null when the two-argument constructor is used.
        /// </summary>
        public string Product { get; }

        public ComboboxObject(string label, object value)
        {
            Label = label;
            Value = value;
        }

        public ComboboxObject(string label, object value, string product) : this(label, value)
        {
            Product = product;
        }

        public override string ToString()
        {
            return Label;
        }
    }

    /// <summary>
    /// Public fields rather than properties; any member a caller does not fill stays null or false.
    /// </summary>
    public class CentralProjectPublishDialogFields
    {
        public List<ComboboxObject> Servers;
        public string ProjectUUID;
        public string InstanceUUID;
        public string CoordinateSystem;
        public List<ComboboxObject> Stages;
        public List<ComboboxObject> Branches;
        public bool IsNewProject;
        public string CurrentBranchName;
    }

    public static class BranchTreeColourPalette
    {
        public static List<Brush> Brushes = new List<Brush>()
        {
            new SolidColorBrush(Colors.DarkBlue),
            new SolidColorBrush(Colors.Black),
            new SolidColorBrush(Colors.Purple),
            new SolidColorBrush(Colors.Cyan),
            new SolidColorBrush(Colors.Orange),
            new SolidColorBrush(Colors.Green),
        };

        /// <summary>
        /// Fixed greys kept apart from the cycling palette.
        /// </summary>
        public static Brush EnabledBrush = new SolidColorBrush(Color.FromRgb(50, 50, 50));
        public static Brush DisabledBrush = new SolidColorBrush(Color.FromRgb(184, 184, 184));

        /// <summary>
        /// Cycles through Brushes by position. With six brushes, branch index 7 gets Brushes[7 -
        /// 6*1], which is Brushes[1], the black brush. Duplicate names, or a branch already named
        /// __dummy_branch__, make Dictionary.Add throw.
        /// </summary>
        public static Dictionary<string, Brush> CreateBranchBrushes(List<string> branches)
        {
            var currIndex = 0;
            var count = 0;
            var output = new Dictionary<string, Brush>();

            foreach (var branch in branches)
            {
                currIndex = count / Brushes.Count;
                output.Add(branch, Brushes[count - Brushes.Count * currIndex]);
                count += 1;
            }

            // Added even when branches is empty, so the result always holds at least this entry.
            output.Add("__dummy_branch__", new SolidColorBrush(Colors.DarkOrange)); //NOTE: Assigning the dummy-branch a single color for now (to avoid cycling through orange every for each dummy-branch.)

            return output;
        }
    }
}
