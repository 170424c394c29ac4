/*
 * Handles mouse input on the location picker's map and reports the chosen coordinates to whichever
 * view model is the DataContext. A click anywhere on the map centres it there and sets the
 * location at once. Pressing on a marker starts a drag: the map captures the mouse, and the marker
 * follows the pointer while keeping the offset between the pointer and the marker's anchor.
 * Releasing the button commits the final position, recentres the map and ends the capture.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using Telerik.Windows.Controls.Map;

namespace RalbeTro.Controls.Location
{
    /// <summary>
    /// Interaction logic for LocationPickerView.xaml
    /// </summary>
    public partial class LocationPickerView : UserControl
    {
        private bool _isDraggingStarted;
        private FrameworkElement _draggedElement;
        private Point _shiftPoint;

        public LocationPickerView()
        {
            InitializeComponent();
        }

        private void SetLocation(Telerik.Windows.Controls.Map.Location location)
        {
            var args = new LocationPickerViewModel.SetLocationArgs
            {
                Latitude = location.Latitude,
                Longitude = location.Longitude,
            };

            // Only the two known view model types are served; any other DataContext makes the
            // click or drag a no-op for the model.
            if (DataContext is LocationPickerViewModel lpvm)
            {
                lpvm.SetLocationCommand.Execute(args);
                return;
            }
            if (DataContext is Design.SetupViewModel svm)
            {
                svm.SetLocationCommand.Execute(args);
                return;
            }
        }

        private void Map_OnMapMouseClick(object sender, MapMouseRoutedEventArgs args)
        {
            this.Map.Center = args.Location;
            SetLocation(args.Location);
        }

        void Marker_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs args)
        {
            var draggedElement = (FrameworkElement)sender;
            // The capture is taken on the map rather than the marker, so move and button-up events
            // keep arriving at the map even if the pointer leaves it.
            this.Map.CaptureMouse();
            this._draggedElement = draggedElement;
            this._isDraggingStarted = true;

            Point clickPoint = args.GetPosition(this.Map);
            Telerik.Windows.Controls.Map.Location location = MapLayer.GetLocation(draggedElement);
            // The shift is the marker's anchor minus the click point. For example, an anchor at
            // (200,150) and a click at (205,160) give (-5,-10); moving the pointer to (305,160)
            // then places the marker at (300,150), so it does not jump under the cursor.
            this._shiftPoint = location.GetPoint(this.Map);
            this._shiftPoint.X -= clickPoint.X;
            this._shiftPoint.Y -= clickPoint.Y;

            args.Handled = true;
        }

        void Map_OnMouseMove(object sender, MouseEventArgs args)
        {
            // Moves arriving without an active drag, such as plain hovering, are ignored.
            if (this._isDraggingStarted && this._draggedElement != null)
            {
                Point mouseCoordinates = args.GetPosition(this.Map);
                mouseCoordinates.X += this._shiftPoint.X;
                mouseCoordinates.Y += this._shiftPoint.Y;
                Telerik.Windows.Controls.Map.Location location = Telerik.Windows.Controls.Map.Location.GetCoordinates(this.Map, mouseCoordinates);
                MapLayer.SetLocation(this._draggedElement, location);
            }
        }

        void Map_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs args)
        {
            if (this._isDraggingStarted && this._draggedElement != null)
            {
                Point mouseCoordinates = args.GetPosition(this.Map);
                mouseCoordinates.X += this._shiftPoint.X;
                mouseCoordinates.Y += this._shiftPoint.Y;
                Telerik.Windows.Controls.Map.Location location = Telerik.Windows.Controls.Map.Location.GetCoordinates(this.Map, mouseCoordinates);
                MapLayer.SetLocation(this._draggedElement, location);
                // The model is updated only on release, not on every move, so the asynchronous
                // location lookups run once per drag.
                this.Map.Center = location;
                SetLocation(location);

                this.Map.ReleaseMouseCapture();
                this._draggedElement = null;
                this._isDraggingStarted = false;
            }
        }

    }
}
