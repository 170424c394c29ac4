using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace RalbeTro.Elegant.Control
{
    /// <summary>
    /// Adds functionality to the TreeViewItem such as
    /// AutoExpand of child items and adding images
    /// </summary>
    public class ExtendedTreeViewItem : TreeViewItem
    {
        // Dependency property for the icon
        public static readonly DependencyProperty IconProperty = DependencyProperty.Register("Icon", typeof(Brush), typeof(ExtendedTreeViewItem),
          new PropertyMetadata(null));

        /// <summary>
        /// Brush for highlighting this item, left to the template to use; null by default.
        /// </summary>
        public static readonly DependencyProperty HighlightBrushProperty = DependencyProperty.Register("HighlightBrush", typeof(Brush), typeof(ExtendedTreeViewItem),
          new PropertyMetadata(null));

        // Dependency property for the navigate url
        public static readonly DependencyProperty NavigateProperty = DependencyProperty.Register("Navigate", typeof(string), typeof(ExtendedTreeViewItem),
          new PropertyMetadata((object)null));

        // Template part name that we are going to use for access
        private const string ExpansionButtonName = "PART_ExpansionButton";

        // Variable that is going to keep the reference to the expansion button
        private System.Windows.Controls.Primitives.ButtonBase _expansionButton;

        /// <summary>
        /// Default constructor, we bind the expanded event
        /// </summary>
        public ExtendedTreeViewItem()
        {
            this.Expanded += new RoutedEventHandler(this.ExtendedTreeViewItem_Expanded);
        }

        /// <summary>
        /// Called when the control template is available
        /// </summary>
        public override void OnApplyTemplate()
        {
            // Keep original implementation
            base.OnApplyTemplate();

            // Detach event
            if (_expansionButton != null)
                _expansionButton.Click -= new RoutedEventHandler(this.ExpansionButton_Click);

            // Try to find the button in the new template
            _expansionButton = this.GetTemplateChild(ExtendedTreeViewItem.ExpansionButtonName) as System.Windows.Controls.Primitives.ButtonBase;

            // Attach event
            if (_expansionButton != null)
                _expansionButton.Click += new RoutedEventHandler(this.ExpansionButton_Click);
        }

        /// <summary>
        /// The url to navigate to
        /// </summary>
        public string Navigate
        {
            get { return (string)GetValue(NavigateProperty); }
            set { SetValue(NavigateProperty, value); }
        }

        public Brush Icon
        {
            get { return (Brush)GetValue(IconProperty); }
            set { SetValue(IconProperty, value); }
        }

        public Brush HighlightBrush
        {
            get { return (Brush)GetValue(HighlightBrushProperty); }
            set { SetValue(HighlightBrushProperty, value); }
        }

        /// <summary>
        /// Autoexpand when clicked, close siblings
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ExtendedTreeViewItem_Expanded(object sender, RoutedEventArgs e)
        {
            // Expanded bubbles up from child items, so only react when this item itself was
            // expanded, not a descendant.
            if (e.Source == this)
            {
                ExtendedTreeViewItem extendedTreeViewItem = (ExtendedTreeViewItem)sender;

                // Items with no children never collapse other branches when expanded.
                if (null != extendedTreeViewItem && extendedTreeViewItem.Items.Count > 0)
                {
                    // Parent is the logical parent; the cast throws if it is not a Visual.
                    Visual targetVisual = (Visual)extendedTreeViewItem.Parent;

                    if (null != targetVisual)
                    {
                        List<TreeViewItem> openedSiblings = FindOpenSiblings(targetVisual, this);

                        if (openedSiblings != null && openedSiblings.Count > 0)
                        {
                            // Items are compared by header rather than by reference, so an open
                            // item whose header equals this one's stays expanded.
                            foreach (TreeViewItem item in openedSiblings.Where(item => item.Header != this.Header))
                                item.IsExpanded = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Switch the state
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ExpansionButton_Click(object sender, RoutedEventArgs e)
        {
            if (this.IsExpanded)
            {
                this.IsExpanded = false;
            }
            else
            {
                this.IsExpanded = true;
                // Expanding from the button also selects the item; collapsing leaves selection as
                // it is.
                this.IsSelected = true;
            }

            // Left unhandled so the click still reaches other handlers after the state is toggled.
            e.Handled = false;
        }

        /// <summary>
        /// Discovers currently opened items of the current level
        /// </summary>
        /// <param name="targetVisual">level to search</param>
        /// <param name="thisItem">the activated item</param>
        /// <returns>list of the siblings</returns>
        private List<TreeViewItem> FindOpenSiblings(Visual targetVisual, TreeViewItem thisItem)
        {
            if (null == targetVisual) return null;

            List<TreeViewItem> returnList = new List<TreeViewItem>();

            // Necessary to clear branches that were open but template just reloaded
            FrameworkElement targetElement = targetVisual as FrameworkElement;
            // Applying the template first makes the parent's visual children exist before they are
            // walked.
            if (targetElement != null)
                targetElement.ApplyTemplate();

            Visual targetVisualParent;

            for (int i = 0, targetVisualChildCount = VisualTreeHelper.GetChildrenCount(targetVisual); i < targetVisualChildCount; i++)
            {
                targetVisualParent = VisualTreeHelper.GetChild(targetVisual, i) as System.Windows.Media.Visual;
                TreeViewItem checkItem = targetVisualParent as TreeViewItem;
                // The item that triggered the search is excluded so it never collapses itself.
                if (checkItem != null && checkItem.IsExpanded && checkItem != this)
                {
                    returnList.Add(checkItem);
                }

                // The recursion goes through the whole visual subtree under the parent, so open
                // items at any depth below it are collected, not just direct siblings; a null
                // child returns null and would fail here.
                foreach (TreeViewItem checkVisual in FindOpenSiblings(targetVisualParent, this))
                {
                    if (checkVisual.IsExpanded)
                        returnList.Add(checkVisual);
                }
            }

            return returnList;
        }
    }
}
