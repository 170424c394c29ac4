/*
 * Limits drag and drop in the parameter editor's tree of tabs and parameters. A drag-over handler
 * marks disallowed drops as impossible. Tabs can only be dropped before or after another tab, and
 * never as or before a default tab. Parameters can be dropped inside a tab, or before or after
 * another parameter. An undefined drop position is always refused.
 */
using System.Windows.Controls;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.TreeView;
using Telerik.Windows.DragDrop;

// ReSharper disable once CheckNamespace
namespace RalbeTro.Controls.Design.Extension.ParameterEditor
{
    public partial class ParameterEditorView : UserControl
    {
        public ParameterEditorView()
        {
            InitializeComponent();
            // Passing true makes the handler run even for drag events already marked handled.
            DragDropManager.AddDragOverHandler(Tree, OnDragOver, true);
        }

        static void OnDragOver(object sender, DragEventArgs args)
        {
            if (DragDropPayloadManager.GetDataFromObject(args.Data, TreeViewDragDropOptions.Key) is not TreeViewDragDropOptions option) return;

            var dropPosition = option.DropPosition;
            var dragItem = option.DragSourceItem?.Item;
            var destItem = option.DropTargetItem?.Item;
            // Refusing a drop clears the drop action and, when a tree drag visual is present,
            // shows the drop as impossible.
            var reject = new System.Action(() =>
            {
                option.DropAction = DropAction.None;
                if ((option.DragVisual as TreeViewDragVisual) is not { } visual) return;
                visual.IsDropPossible = false;
            });
            if (dragItem is ParameterEditorViewModel.Tab t)
            {
                if (t.IsDefault)
                {
                    reject();
                    return;
                }
                // Dropping after a default tab is still allowed.
                if (dropPosition == DropPosition.Before && destItem is ParameterEditorViewModel.Tab tab && tab.IsDefault)
                {
                    reject();
                    return;
                }
                if (dropPosition == DropPosition.Inside)
                {
                    reject();
                    return;
                }
                if ((dropPosition == DropPosition.Before || dropPosition == DropPosition.After)
                    && destItem is not ParameterEditorViewModel.Tab)
                {
                    reject();
                    return;
                }
            }
            if (dragItem is ParameterEditorViewModel.Parameter)
            {
                if (dropPosition == DropPosition.Inside && destItem is not ParameterEditorViewModel.Tab)
                {
                    reject();
                    return;
                }
                if ((dropPosition == DropPosition.Before || dropPosition == DropPosition.After)
                    && destItem is not ParameterEditorViewModel.Parameter)
                {
                    reject();
                    return;
                }
            }
            // This check applies to any dragged item, including types other than tabs and
            // parameters, which skip the checks above.
            if (dropPosition == DropPosition.Undefined)
                reject();
        }
    }
}
