// Stands in for Telerik UI for WPF (commercial, not served here): drag and drop. RadTreeView moves its
// items by dragging (before, after or inside another item) and asks DragOver handlers registered with
// DragDropManager whether a drop is allowed; GridViewDragDropBehavior is the overridable drop logic of grids.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Telerik.Windows.Controls.TreeView;
using Telerik.Windows.DragDrop;

namespace Telerik.Windows.DragDrop
{
    public enum DropAction
    {
        None,
        Move,
    }

    /// <summary>Arguments of the DragOver event; Data holds the dragged payload.</summary>
    public class DragEventArgs : RoutedEventArgs
    {
        public DragEventArgs(RoutedEvent routedEvent, object source, IDataObject data) : base(routedEvent, source)
        {
            Data = data;
        }

        public IDataObject Data { get; }

        protected override void InvokeEventHandler(Delegate genericHandler, object genericTarget)
        {
            if (genericHandler is DragEventHandler handler) handler(genericTarget, this);
            else base.InvokeEventHandler(genericHandler, genericTarget);
        }
    }

    public delegate void DragEventHandler(object sender, DragEventArgs e);

    /// <summary>Registers handlers for the drag events the drag sources of this stand-in raise.</summary>
    public static class DragDropManager
    {
        public static readonly RoutedEvent DragOverEvent = EventManager.RegisterRoutedEvent(
            "DragOver", RoutingStrategy.Bubble, typeof(DragEventHandler), typeof(DragDropManager));

        public static void AddDragOverHandler(DependencyObject element, DragEventHandler handler, bool handledEventsToo)
        {
            if (element is UIElement ui) ui.AddHandler(DragOverEvent, handler, handledEventsToo);
        }

        public static void RemoveDragOverHandler(DependencyObject element, DragEventHandler handler)
        {
            if (element is UIElement ui) ui.RemoveHandler(DragOverEvent, handler);
        }
    }

    /// <summary>Reads a payload of a drag's data by its format name.</summary>
    public static class DragDropPayloadManager
    {
        public static object GetDataFromObject(object draggedData, string format)
        {
            if (draggedData is IDataObject data && data.GetDataPresent(format)) return data.GetData(format);
            return null;
        }
    }
}

namespace Telerik.Windows.Controls
{
    public enum DropPosition
    {
        Undefined,
        Before,
        After,
        Inside,
    }

    /// <summary>A tree view whose items can be moved by dragging when IsDragDropEnabled.</summary>
    public class RadTreeView : System.Windows.Controls.TreeView
    {
        public static readonly DependencyProperty IsDragDropEnabledProperty = DependencyProperty.Register(
            "IsDragDropEnabled", typeof(bool), typeof(RadTreeView), new PropertyMetadata(false, (d, e) => ((RadTreeView)d).AllowDrop = (bool)e.NewValue));

        private Point? _pressedAt;
        private RadTreeViewItem _pressedItem;

        static RadTreeView()
        {
            // Keys the default style to WPF's own TreeView, so this tree draws as a plain WPF tree
            // rather than with a Telerik theme.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(RadTreeView), new FrameworkPropertyMetadata(typeof(System.Windows.Controls.TreeView)));
        }

        public bool IsDragDropEnabled
        {
            get => (bool)GetValue(IsDragDropEnabledProperty);
            set => SetValue(IsDragDropEnabledProperty, value);
        }

        protected override DependencyObject GetContainerForItemOverride() => new RadTreeViewItem();

        protected override bool IsItemItsOwnContainerOverride(object item) => item is RadTreeViewItem;

        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonDown(e);
            _pressedAt = e.GetPosition(this);
            _pressedItem = ItemAt(e.OriginalSource as DependencyObject);
        }

        protected override void OnPreviewMouseMove(MouseEventArgs e)
        {
            base.OnPreviewMouseMove(e);
            if (!IsDragDropEnabled || e.LeftButton != MouseButtonState.Pressed || _pressedAt == null || _pressedItem == null) return;
            var moved = e.GetPosition(this) - _pressedAt.Value;
            if (Math.Abs(moved.X) < SystemParameters.MinimumHorizontalDragDistance && Math.Abs(moved.Y) < SystemParameters.MinimumVerticalDragDistance) return;
            var options = new TreeViewDragDropOptions { DragSourceItem = _pressedItem, DragVisual = new TreeViewDragVisual() };
            _pressedAt = null;
            var data = new DataObject();
            data.SetData(TreeViewDragDropOptions.Key, options);
            System.Windows.DragDrop.DoDragDrop(this, data, DragDropEffects.Move);
        }

        protected override void OnDragOver(System.Windows.DragEventArgs e)
        {
            base.OnDragOver(e);
            var options = Evaluate(e);
            e.Effects = options == null || options.DropAction == DropAction.None ? DragDropEffects.None : DragDropEffects.Move;
            e.Handled = true;
        }

        protected override void OnDrop(System.Windows.DragEventArgs e)
        {
            base.OnDrop(e);
            var options = Evaluate(e);
            e.Handled = true;
            if (options == null || options.DropAction == DropAction.None || options.DropPosition == DropPosition.Undefined) return;
            Move(options);
        }

        /// <summary>Finds the target item and position under the mouse, then lets the DragOver handlers accept or refuse.</summary>
        private TreeViewDragDropOptions Evaluate(System.Windows.DragEventArgs e)
        {
            if (!(DragDropPayloadManager.GetDataFromObject(e.Data, TreeViewDragDropOptions.Key) is TreeViewDragDropOptions options)) return null;
            var target = ItemAt(e.OriginalSource as DependencyObject);
            options.DropTargetItem = target;
            options.DropAction = DropAction.Move;
            if (options.DragVisual is TreeViewDragVisual visual) visual.IsDropPossible = true;
            if (target == null || target == options.DragSourceItem || IsInside(target, options.DragSourceItem))
            {
                options.DropPosition = DropPosition.Undefined;
            }
            else
            {
                var header = target.HeaderElement ?? target;
                var y = e.GetPosition(header).Y;
                var height = Math.Max(1, header.ActualHeight);
                options.DropPosition = y < height / 4 ? DropPosition.Before : y > height * 3 / 4 ? DropPosition.After : DropPosition.Inside;
            }
            RaiseEvent(new Telerik.Windows.DragDrop.DragEventArgs(DragDropManager.DragOverEvent, this, e.Data));
            return options;
        }

        private static bool IsInside(DependencyObject element, DependencyObject ancestor)
        {
            for (var current = element; current != null; current = VisualTreeHelper.GetParent(current))
                if (current == ancestor) return true;
            return false;
        }

        private static RadTreeViewItem ItemAt(DependencyObject element)
        {
            while (element != null && !(element is RadTreeViewItem))
                element = element is Visual || element is System.Windows.Media.Media3D.Visual3D ? VisualTreeHelper.GetParent(element) : LogicalTreeHelper.GetParent(element);
            return element as RadTreeViewItem;
        }

        /// <summary>Moves the dragged item from its list to the target's list (before/after) or into the target's children (inside).</summary>
        private void Move(TreeViewDragDropOptions options)
        {
            var source = options.DragSourceItem;
            var target = options.DropTargetItem;
            var sourceList = ListOf(ItemsControlFromItemContainer(source));
            var item = source.Item;
            IList targetList;
            int index;
            if (options.DropPosition == DropPosition.Inside)
            {
                targetList = ListOf(target);
                index = targetList?.Count ?? 0;
            }
            else
            {
                var parent = ItemsControlFromItemContainer(target);
                targetList = ListOf(parent);
                index = parent == null ? -1 : parent.ItemContainerGenerator.IndexFromContainer(target);
                if (options.DropPosition == DropPosition.After) index++;
            }
            if (sourceList == null || targetList == null || sourceList.IsReadOnly || targetList.IsReadOnly || index < 0) return;
            var oldIndex = sourceList.IndexOf(item);
            if (oldIndex < 0) return;
            sourceList.RemoveAt(oldIndex);
            if (sourceList == targetList && oldIndex < index) index--;
            targetList.Insert(Math.Min(index, targetList.Count), item);
        }

        private static IList ListOf(ItemsControl control) =>
            control == null ? null : control.ItemsSource as IList ?? (control.ItemsSource == null ? control.Items : null);
    }

    public class RadTreeViewItem : TreeViewItem
    {
        static RadTreeViewItem()
        {
            // As with the tree, items take WPF's TreeViewItem style here instead of a Telerik
            // theme.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(RadTreeViewItem), new FrameworkPropertyMetadata(typeof(TreeViewItem)));
        }

        /// <summary>The data item this container shows.</summary>
        public object Item
        {
            get
            {
                var owner = ItemsControlFromItemContainer(this);
                var item = owner?.ItemContainerGenerator.ItemFromContainer(this);
                return item == null || item == DependencyProperty.UnsetValue ? this : item;
            }
        }

        internal FrameworkElement HeaderElement => GetTemplateChild("PART_Header") as FrameworkElement;

        protected override DependencyObject GetContainerForItemOverride() => new RadTreeViewItem();

        protected override bool IsItemItsOwnContainerOverride(object item) => item is RadTreeViewItem;
    }
}

namespace Telerik.Windows.Controls.TreeView
{
    /// <summary>What a tree drag is doing: the dragged and target items, where it would land, and whether it may.</summary>
    public class TreeViewDragDropOptions
    {
        public const string Key = "TreeViewDragDropOptions";

        public RadTreeViewItem DragSourceItem { get; set; }

        public RadTreeViewItem DropTargetItem { get; set; }

        public DropPosition DropPosition { get; set; }

        public DropAction DropAction { get; set; }

        public object DragVisual { get; set; }
    }

    /// <summary>The drag cue; IsDropPossible false marks a refused drop.</summary>
    public class TreeViewDragVisual
    {
        /// <summary>
        /// A plain object in this stub, unlike Telerik, where TreeViewDragVisual is a control shown
        /// as the drag cue; nothing here draws it, and the tree's drop reads only DropAction and
        /// DropPosition, so this flag has no effect on the move.
        /// </summary>
        public bool IsDropPossible { get; set; }
    }
}

namespace Telerik.Windows.DragDrop.Behaviors
{
    /// <summary>A drop of grid rows: the dragged items, the destination list and where in it they go (-1 = at the end).</summary>
    public class GridViewDragDropState
    {
        public IEnumerable DraggedItems { get; set; }

        public IList SourceItemsSource { get; set; }

        public IList DestinationItemsSource { get; set; }

        public int InsertIndex { get; set; } = -1;
    }

    /// <summary>The drop logic of a grid: Drop puts the dragged items into the destination, DragDropCompleted takes them out of the source.</summary>
    public class GridViewDragDropBehavior
    {
        public virtual void Drop(GridViewDragDropState state)
        {
            if (state.DestinationItemsSource == null || state.DraggedItems == null) return;
            var index = state.InsertIndex;
            foreach (var item in state.DraggedItems.Cast<object>().ToList())
            {
                if (index < 0) state.DestinationItemsSource.Add(item);
                else state.DestinationItemsSource.Insert(index++, item);
            }
        }

        public virtual void DragDropCompleted(GridViewDragDropState state)
        {
            if (state.SourceItemsSource == null || state.DraggedItems == null) return;
            foreach (var item in state.DraggedItems.Cast<object>().ToList())
                if (state.SourceItemsSource != state.DestinationItemsSource) state.SourceItemsSource.Remove(item);
        }
    }
}
