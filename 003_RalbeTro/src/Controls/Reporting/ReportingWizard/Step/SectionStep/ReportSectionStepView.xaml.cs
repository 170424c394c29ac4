/*
 * Lets the user reorder the shared Context.Sections, either by dragging an item onto another or
 * with the move-up and move-down buttons. Pressing the mouse records a start point. Moving past
 * the system drag threshold with the left button held starts a drag that carries the section and
 * its ListView under the "mydata" format, which the drop handler reads back. Reordering acts on
 * the view model's collection rather than on the ListView's items.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using RalbeTro.Controls.Reporting.SectionDesign;

namespace RalbeTro.Controls.Reporting.ReportingWizard.Step.SectionStep
{
    /// <summary>
    /// Interaction logic for ReportSectionStepView.xaml
    /// </summary>
    public partial class ReportSectionStepView : UserControl
    {
        Point _startPoint;

        public ReportSectionStepView()
        {
            InitializeComponent();
        }

        private void List_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _startPoint = e.GetPosition(null);
        }

        private void List_MouseMove(object sender, MouseEventArgs e)
        {
            var mousePos = e.GetPosition(null);
            // Distance from the press point; only a move past SystemParameters' minimum drag
            // distance on either axis counts as a drag, so ordinary clicks still just select.
            var diff = _startPoint - mousePos;

            if (e.LeftButton == MouseButtonState.Pressed
                && (Math.Abs(diff.X) > SystemParameters.MinimumHorizontalDragDistance
                    || Math.Abs(diff.Y) > SystemParameters.MinimumVerticalDragDistance))
            {
                var listView = sender as ListView;
                // OriginalSource is usually an element inside the item template, so the visual
                // tree is walked up to the containing ListViewItem; a press outside any item finds
                // none and no drag starts.
                var item = MyFindAncestor<ListViewItem>((DependencyObject)e.OriginalSource);
                if (item == null) { return; }

                ReportSection section = (ReportSection)listView?.ItemContainerGenerator.ItemFromContainer(item);
                DataObject dataObj = new DataObject("mydata", new Tuple<ReportSection, ListView>(section, listView));
                DragDrop.DoDragDrop(item, dataObj, DragDropEffects.Move);
            }
        }


        private void DropList_Drop(object sender, DragEventArgs e)
        {
            if (!e.Data.GetDataPresent("mydata")) return;
            var draggedSection = (e.Data.GetData("mydata") as Tuple<ReportSection, ListView>)?.Item1;

            var targetSection = (e.OriginalSource as FrameworkElement)?.DataContext as ReportSection;
            var sectionList = (DataContext as ReportSectionStepViewModel)?.Context.Sections;
            // With [A,B,C], dragging A onto C gives index 2, removal leaves [B,C], and inserting
            // at 2 gives [B,C,A]; dragging C onto A gives index 0 and [C,A,B]. Dropping on
            // anything that is not a listed section makes IndexOf return -1, so the else branch
            // appends at the end.
            var targetIndex = sectionList?.IndexOf(targetSection) ?? 0;
            sectionList?.Remove(draggedSection);
            if (targetIndex >= 0 && targetIndex <= sectionList?.Count)
            {
               sectionList?.Insert(targetIndex, draggedSection);
            }
            else
            {
                targetIndex = sectionList?.Count ?? 0;
                sectionList?.Insert(targetIndex, draggedSection);
            }
            e.Handled = true;
        }

        /// <summary>
        /// Returns the start element itself if it already is a T; otherwise it returns the nearest
        /// visual ancestor of type T, or null once the tree root is passed.
        /// </summary>
        static T MyFindAncestor<T>(DependencyObject current) where T : DependencyObject
        {
            do
            {
                if (current is T correct)
                {
                    return correct;
                }
                current = System.Windows.Media.VisualTreeHelper.GetParent(current);
            } while (current != null);
            return null;
        }

        private void MoveUp_OnClick(object sender, RoutedEventArgs e)
        {
            MoveSelected(-1);
        }

        private void MoveDown_OnClick(object sender, RoutedEventArgs e)
        {
            MoveSelected(1);
        }

        private void MoveSelected(int inds)
        {
            ReportSectionStepViewModel vm = DataContext as ReportSectionStepViewModel;
            int selectedInd = ReportSections.SelectedIndex;
            var observableCollectionMoveExtension = vm?.Context.Sections;
            // Rejects moves off either end and the no-selection case (index -1); for example, with
            // three sections, moving index 2 down gives 3 and returns.
            if (selectedInd + inds >= observableCollectionMoveExtension?.Count || selectedInd + inds < 0 || selectedInd < 0) { return; }
            observableCollectionMoveExtension?.Move(selectedInd, selectedInd + inds);
            // The selection follows the moved item and focus returns to the list, so repeated
            // clicks keep moving the same section.
            ReportSections.SelectedIndex = selectedInd + inds;
            ReportSections.Focus();
        }
    }
}
