/*
 * Adds spreadsheet-style editing to a Telerik grid: extended selection by cell, and a keyboard
 * command provider that maps Delete, Ctrl+C, Ctrl+X, and Return or Tab outside edit mode to
 * commands, passing other keys to Telerik's default handling. Delete removes the rows under the
 * selected cells when the grid allows row deletion and its ItemsSource is an IList; otherwise it
 * clears each cell's bound property. Cut copies first and then runs the same delete. A Delete
 * context menu is added only to editable grids that allow row deletion.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using JalleTro;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace RalbeTro.Utils
{
    // Gets rather complicated because command bindings do not work when used outside of Telerik Grid.
    public class SpreadSheetBehavior : System.Windows.Interactivity.Behavior<GridViewDataControl>
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            var parent = AssociatedObject;
            parent.SelectionMode = System.Windows.Controls.SelectionMode.Extended;
            parent.SelectionUnit = GridViewSelectionUnit.Cell;
            parent.KeyboardCommandProvider = new SpreadSheetKeyboardCommandProvider(parent);
            // The early return skips only the menu; the keyboard provider set above stays in place
            // even on read-only grids.
            if (!parent.CanUserDeleteRows || parent.IsReadOnly) return;

            var deleteItem = new System.Windows.Controls.MenuItem { Header = "Delete" };
            // The click handler casts KeyboardCommandProvider back to this provider type, so
            // replacing the provider later would make the cast throw when the menu item is
            // clicked.
            deleteItem.Click += (sender, args) => ((SpreadSheetKeyboardCommandProvider)parent!.KeyboardCommandProvider).DeleteCommand.Execute(null);
            var cm = new System.Windows.Controls.ContextMenu();
            cm.Items.Add(deleteItem);
            parent!.ContextMenu = cm;

        }
        
        internal class SpreadSheetKeyboardCommandProvider : DefaultKeyboardCommandProvider
        {
            private readonly GridViewDataControl _owner;

            public SpreadSheetKeyboardCommandProvider(GridViewDataControl owner) : base(owner)
            {
                _owner = owner;
                DeleteCommand =new RelayCommand(o => Delete(), "SS Delete");
                CutCommand = new RelayCommand(o => Cut(), "SS Cut");
                // Copy is Telerik's built-in grid command, while Delete and Cut are RelayCommands
                // wrapping the local methods below.
                CopyCommand = RadGridViewCommands.Copy;
            }

            public override IEnumerable<ICommand> ProvideCommandsForKey(Key key)
            {
                switch (key)
                {
                    case Key.Delete:
                        return new List<ICommand> { DeleteCommand };
                    // The modifier test is an exact match, so Ctrl+Shift+C falls through to the
                    // base provider.
                    case Key.C when Keyboard.Modifiers == ModifierKeys.Control:
                        return new List<ICommand> { CopyCommand };
                    case Key.X when Keyboard.Modifiers == ModifierKeys.Control:
                        return new List<ICommand> { CutCommand };
                    // The property pattern is also false when CurrentCell is null, so Return with
                    // no current cell goes to the base provider.
                    case Key.Return when _owner.CurrentCell is { IsInEditMode: false }:
                        return new List<ICommand> { RadGridViewCommands.BeginInsert };
                    case Key.Tab when _owner.CurrentCell is { IsInEditMode: false }:
                        return new List<ICommand> { RadGridViewCommands.BeginInsert };
                }
                return base.ProvideCommandsForKey(key);
            }

            public ICommand DeleteCommand { get; set; }
            public ICommand CutCommand { get; set; }
            public ICommand CopyCommand { get; set; }
            
            private void Delete()
            {
                if (_owner.IsReadOnly) return;
                var itemsToRemove = new List<object>();
                var items = _owner.ItemsSource as IList;
                foreach (var cell in _owner.SelectedCells)
                {
                    if (cell.Column is not GridViewDataColumn { IsReadOnly: false } column) continue;
                    if (column.DataMemberBinding?.Path?.Path == null) continue;
                    if (_owner.CanUserDeleteRows && items != null)
                    {
                        // Each selected cell adds its row, so a row with three selected cells is
                        // listed three times; the Contains filter below runs lazily, so after the
                        // first removal the duplicates no longer match and are skipped.
                        itemsToRemove.Add(cell.Item);
                    }
                    else
                    {
                        var propertyName = column.DataMemberBinding.Path.Path;
                        cell.Item.SetValue(propertyName, null);
                    }
                }

                if (items != null)
                {
                    foreach (var item in itemsToRemove.Where(items.Contains))
                    {
                        items.Remove(item);
                    }
                }
                // Clearing the selection afterwards means no selected cell keeps referring to a
                // removed row.
                _owner.SelectedCells.Clear();
            }

            private void Cut()
            {
                if (_owner.IsReadOnly) return;
                // Copy has to run before Delete, while the selected cells still hold their values.
                RadGridViewCommands.Copy.Execute(null);
                DeleteCommand.Execute(null);
            }
        }
    }
}
