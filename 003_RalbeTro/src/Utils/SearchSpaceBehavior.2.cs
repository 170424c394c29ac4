/*
 * Attaches to a Telerik RadGridView to give search-space grids extended, cell-level selection and
 * their own keyboard commands, plus a context menu with a Delete entry when the grid allows row
 * deletion and is editable. Deleting through the menu or the Delete key removes the items behind
 * the selected cells from the grid's IList source, but both paths stop once one item is left.
 * Ctrl+X copies then deletes, Ctrl+C uses the grid's Copy command, and Enter or Tab begin a
 * new-row insert when the current cell isn't being edited.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using JalleTro;
using System.Windows.Interactivity;

namespace RalbeTro.Utils
{
    /// <summary>
    /// A custom behavior that provides better controls for adding/deleting inputs to/from the grid.
    /// </summary>
    public class SearchSpaceBehavior : Behavior<RadGridView>
    {
        /// <summary>
        /// Settings are applied once, after base.OnAttached has set AssociatedObject;
        /// CanUserDeleteRows and IsReadOnly are read only at this moment, so later changes neither
        /// add nor remove the menu.
        /// </summary>
        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.SelectionMode = SelectionMode.Extended;
            // Extended cell selection lets the user pick cells across many rows; both delete paths
            // remove the row item behind each selected cell.
            AssociatedObject.SelectionUnit = GridViewSelectionUnit.Cell;
            // only allow the keyboard to delete on search space grids
            AssociatedObject.KeyboardCommandProvider = new CustomKeyboardCommandProvider(AssociatedObject);
            // only allow deletion via context menu
            if (AssociatedObject.CanUserDeleteRows == false || AssociatedObject.IsReadOnly == true) return;
            var deleteItem = new MenuItem {Header = "Delete"};
            deleteItem.Click += (sender, args) =>
            {
                var source = AssociatedObject.ItemsSource as IList;
                if (source == null) return;
                // Finds the grid the menu opened on through its PlacementTarget; the cast chain
                // expects the menu item to sit directly in a ContextMenu placed on a RadGridView.
                RadGridView g  = (RadGridView)((ContextMenu)((MenuItem)sender).Parent).PlacementTarget;
                if (g.SelectedCells.Count == 0) return;
                // The selection is copied with ToList before items are removed. With three rows
                // all selected, the first two are removed and the last stays because Count has
                // dropped to 1; cells of one row can repeat the same item.
                foreach(GridViewCellInfo c in g.SelectedCells.ToList())
                {
                    // do not delete row if it is the last one
                    if (source.Count > 1) source.Remove(c.Item);
                }
            };
            var contextMenu = new ContextMenu();
            contextMenu.Items.Add(deleteItem);
            AssociatedObject.ContextMenu = contextMenu;
        }

        internal class CustomKeyboardCommandProvider : DefaultKeyboardCommandProvider
        {
            private readonly GridViewDataControl _owner;

            /// <summary>
            /// Delete and Cut become RelayCommands over this class's methods, while Copy stays the
            /// grid's built-in command.
            /// </summary>
            public CustomKeyboardCommandProvider(GridViewDataControl grid) : base(grid)
            {
                _owner = grid;
                DeleteCommand = new RelayCommand(o => Delete(), "SP Delete");
                CutCommand = new RelayCommand(o => Cut(), "SP Cut");
                CopyCommand = RadGridViewCommands.Copy;
            }

            /// <summary>
            /// Maps keys to commands before falling back to the default provider; Ctrl+C and Ctrl+X
            /// match only when Control is the sole modifier, so Ctrl+Shift+C goes to the base.
            /// </summary>
            public override IEnumerable<ICommand> ProvideCommandsForKey(Key key)
            {
                switch (key)
                {
                    case Key.Delete:
                        return new List<ICommand> { DeleteCommand };
                    case Key.C:
                        if (Keyboard.Modifiers == ModifierKeys.Control)
                        {
                            return new List<ICommand> { CopyCommand };
                        }
                        break;
                    case Key.X:
                        if (Keyboard.Modifiers == ModifierKeys.Control)
                        {
                            return new List<ICommand> { CutCommand };
                        }
                        break;
                    // enable adding a new row with Enter if user still in a cell
                    case Key.Return:
                        // Enter or Tab begin an insert only when a current cell exists and isn't
                        // being edited; during an edit the key goes to the base provider.
                        if (_owner.CurrentCell != null && !_owner.CurrentCell.IsInEditMode)
                            return new List<ICommand> { RadGridViewCommands.BeginInsert };
                        break;
                    case Key.Tab:
                        if (_owner.CurrentCell != null && !_owner.CurrentCell.IsInEditMode)
                            return new List<ICommand> { RadGridViewCommands.BeginInsert };
                        break;
                }
                return base.ProvideCommandsForKey(key);
            }

            public ICommand DeleteCommand { get; set; }

            public ICommand CutCommand { get; set; }

            public ICommand CopyCommand { get; set; }

            /// <summary>
            /// Checks only IsReadOnly, not CanUserDeleteRows, and keeps the last item in the same
            /// way as the context menu.
            /// </summary>
            private void Delete()
            {
                if (_owner.IsReadOnly) return;
                if (!(_owner.ItemsSource is IList source)) return;
                foreach(GridViewCellInfo c in _owner.SelectedCells.ToList())
                {
                    // do not delete row if it is the last one
                    if (source.Count > 1) source.Remove(c.Item);
                }
            }

            /// <summary>
            /// Copies before deleting so the copy is taken while the selected cells still exist.
            /// </summary>
            private void Cut()
            {
                if (_owner.IsReadOnly) return;
                RadGridViewCommands.Copy.Execute(null);
                DeleteCommand.Execute(null);
            }
        }
    }
}
