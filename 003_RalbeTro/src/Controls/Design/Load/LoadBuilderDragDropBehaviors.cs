/*
 * Drop adds a clone of each ICloneable dragged item, appending when the insert index is -1; other
 * items are skipped. The second behaviour overrides DragDropCompleted with an empty body.
 */
using Telerik.Windows.DragDrop.Behaviors;

namespace RalbeTro.Controls.Design.Load
{
    class LoadBuilderDragDropBehaviour : GridViewDragDropBehavior
    {
        public override void Drop(GridViewDragDropState state)
        {
            int insertIndex = state.InsertIndex;

            foreach (var item in state.DraggedItems)
            {
                if (item is System.ICloneable)
                {
                    var clonedLoad = (item as System.ICloneable).Clone();

                    if (insertIndex == -1)
                    {
                        state.DestinationItemsSource.Add(clonedLoad);
                    }
                    else
                    {
                        state.DestinationItemsSource.Insert(insertIndex, clonedLoad);
                        // Advancing the index keeps several dropped items in their dragged order.
                        insertIndex++;
                    }
                }
            }
        }
    }

    class LoadEquipmentBaseDragDropBehaviour : GridViewDragDropBehavior
    {
        public override void DragDropCompleted(GridViewDragDropState state)
        {
        }
    }
}
