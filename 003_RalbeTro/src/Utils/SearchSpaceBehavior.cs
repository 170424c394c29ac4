/*
 * Sets up a Telerik RadGridView for cell-by-cell editing of a list. It turns on extended
 * multi-cell selection and installs a keyboard command provider that remaps Delete, Ctrl+C,
 * Ctrl+X, Enter and Tab. Grids that allow deletion and are editable also get a context menu with a
 * Delete entry. Both delete paths remove the items under the selected cells from the grid's
 * ItemsSource list, but stop once one item is left, so they never empty the list. Cut copies
 * through the grid's copy command and then runs the same delete.
 */
using System.Collections;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interactivity;
using JalleTro;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace RalbeTro.Utils
{
    public class SearchSpaceBehavior : Behavior<RadGridView>
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.SelectionMode = System.Windows.Controls.SelectionMode.Extended;
            AssociatedObject.SelectionUnit = GridViewSelectionUnit.Cell;
            AssociatedObject.KeyboardCommandProvider = new CustomKeyboardCommandProvider(AssociatedObject);

            // The menu is added only when the grid allows row deletion and is editable at attach
            // time; later changes to these flags do not add or remove it.
            if (AssociatedObject.CanUserDeleteRows && !AssociatedObject.IsReadOnly) {
                var menuItem = new MenuItem {
                    Header = "Delete"
                };
                menuItem.Click += (sender, args) => {
                    if (!(AssociatedObject.ItemsSource is IList itemsCollection))
                        return;

                    var grid = (RadGridView)((ContextMenu)((MenuItem)sender).Parent).PlacementTarget;
                    if (grid.SelectedCells.Count == 0)
                        return;

                    // The selection is copied with ToList because removing items changes
                    // SelectedCells while it is enumerated. Several selected cells in one row
                    // repeat the same item, and IList.Remove leaves the list unchanged for an item
                    // that is already gone.
                    foreach (var cellInfo in grid.SelectedCells.ToList()) {
                        // Checked before each removal: with three items and all three rows
                        // selected, two are removed and one stays.
                        if (itemsCollection.Count > 1) {
                            itemsCollection.Remove(cellInfo.Item);
                        }
                    }
                };
                var contextMenu = new ContextMenu();
                contextMenu.Items.Add(menuItem);
                AssociatedObject.ContextMenu = contextMenu;
            }
        }

        internal class CustomKeyboardCommandProvider : DefaultKeyboardCommandProvider
        {
            private readonly GridViewDataControl _owner;

            public CustomKeyboardCommandProvider(GridViewDataControl grid) : base(grid)
            {
                _owner = grid;
                DeleteCommand = new RelayCommand(o => Delete(), "SP Delete");
                CutCommand = new RelayCommand(o => Cut(), "SP Cut");
                CopyCommand = RadGridViewCommands.Copy;
            }

            public override System.Collections.Generic.IEnumerable<ICommand> ProvideCommandsForKey(Key key)
            {
                // Delete maps to DeleteCommand whatever modifiers are held. Ctrl+C and Ctrl+X
                // require Control alone, so Ctrl+Shift+C falls through to the default provider.
                switch (key) {
                    case Key.Delete:
                        return new[] { DeleteCommand };
                    case Key.C:
                        if (Keyboard.Modifiers == ModifierKeys.Control) {
                            return new[] { CopyCommand };
                        }
                        break;
                    case Key.X:
                        if (Keyboard.Modifiers == ModifierKeys.Control) {
                            return new[] { CutCommand };
                        }
                        break;
                    case Key.Enter:
                        // Enter or Tab on a cell that is not being edited begins inserting a new
                        // row; while a cell is being edited, the default handling applies.
                        if (_owner.CurrentCell != null && !_owner.CurrentCell.IsInEditMode) {
                            return new[] { RadGridViewCommands.BeginInsert };
                        }
                        break;
                    case Key.Tab:
                        if (_owner.CurrentCell != null && !_owner.CurrentCell.IsInEditMode) {
                            return new[] { RadGridViewCommands.BeginInsert };
                        }
                        break;
                }

                return base.ProvideCommandsForKey(key);
            }

            public ICommand DeleteCommand { get; set; }
            public ICommand CutCommand { get; set; }
            public ICommand CopyCommand { get; set; }

            private void Delete()
            {
                if (_owner.IsReadOnly)
                    return;

                if (!(_owner.ItemsSource is IList itemsCollection))
                    return;

                // Uses the same snapshot-and-keep-one rule as the context menu's Delete entry.
                foreach (var cellInfo in _owner.SelectedCells.ToList()) {
                    if (itemsCollection.Count > 1) {
                        itemsCollection.Remove(cellInfo.Item);
                    }
                }
            }

            private void Cut()
            {
                if (_owner.IsReadOnly)
                    return;
                // The copy runs before the delete, while the selected cells and their items are
                // still in the grid.
                RadGridViewCommands.Copy.Execute(null);
                DeleteCommand.Execute(null);
            }
        }
    }
}
