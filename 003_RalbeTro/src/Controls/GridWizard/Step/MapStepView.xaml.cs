/*
 * Lets the user place the wizard's location on a map by clicking it, dragging the marker, or
 * picking an address suggestion. Clicks and drops both end in SetLocation, which forwards the
 * coordinates to whichever view model is the DataContext. A drag runs across three handlers that
 * share the dragging flag, the dragged element and a pixel offset. The press captures the mouse
 * and records them, moves reposition the marker, and the release commits the location and resets
 * them.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Navigation;
using RalbeTro.Controls.Design;
using RalbeTro.Controls.Location;
using BelviNia.Services;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.Map;

namespace RalbeTro.Controls.GridWizard.Step
{
    /// <summary>
    /// Interaction logic for MapStepView.xaml
    /// </summary>
    public partial class MapStepView : UserControl
    {
        public MapStepView()
        {
            InitializeComponent();
        }

        private bool _isDraggingStarted;
        private FrameworkElement _draggedElement;
        private Point _shiftPoint;

        private void Hyperlink_RequestNavigate(object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
        {
            AdService.HyperlinkRedirect(e.Uri.AbsoluteUri, "wizard");
            e.Handled = true;
        }

        private void SetLocation(Telerik.Windows.Controls.Map.Location location)
        {
            // Only the first matching DataContext type receives the coordinates; any other
            // DataContext ignores them.
            var args = new LocationPickerViewModel.SetLocationArgs { Latitude = location.Latitude, Longitude = location.Longitude };
            if (DataContext is LocationPickerViewModel viewModel)
            {
                viewModel.SetLocationCommand.Execute(args);
            }
            else if (DataContext is SetupViewModel setupViewModel)
            {
                setupViewModel.SetLocationCommand.Execute(args);
            }
            else if (DataContext is MapStepViewModel mapstepViewModel)
            {
                mapstepViewModel.LocationPickerViewModel.SetLocationCommand.Execute(args);
                // On the map step a placed point also marks the step ready for next.
                mapstepViewModel.SetReadyForNext(true);
            }
        }

        private void Map_OnMapMouseClick(object sender, MapMouseRoutedEventArgs args)
        {
            Map.Center = args.Location;
            SetLocation(args.Location);
        }

        private void Marker_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs args)
        {
            var el = (FrameworkElement)sender;

            // Capturing the mouse on the map keeps move and release events arriving even when the
            // pointer leaves it.
            Map.CaptureMouse();
            _draggedElement = el;
            _isDraggingStarted = true;

            var point = args.GetPosition(Map);
            var location = MapLayer.GetLocation(el);
            // The offset is the marker's pixel position minus the cursor's, so the marker keeps
            // its grip point under the cursor. For example, a marker at (100, 50) grabbed at (104,
            // 58) gives an offset of (-4, -8).
            _shiftPoint = location.GetPoint(Map);
            _shiftPoint.X -= point.X;
            _shiftPoint.Y -= point.Y;

            // Handling the press keeps it from routing further up the element tree.
            args.Handled = true;
        }

        private void Map_OnMouseMove(object sender, MouseEventArgs args)
        {
            if (!_isDraggingStarted)
            {
                return;
            }

            if (_draggedElement == null)
            {
                return;
            }

            var point = args.GetPosition(Map);

            // Continuing the example, a cursor at (204, 158) puts the marker at pixel (200, 150)
            // before that point is converted to map coordinates.
            point.X += _shiftPoint.X;
            point.Y += _shiftPoint.Y;

            var location = Telerik.Windows.Controls.Map.Location.GetCoordinates(Map, point);

            MapLayer.SetLocation(_draggedElement, location);
        }

        private void Map_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs args)
        {
            if (!_isDraggingStarted)
            {
                return;
            }

            if (_draggedElement == null)
            {
                return;
            }

            var point = args.GetPosition(Map);
            point.X += _shiftPoint.X;
            point.Y += _shiftPoint.Y;

            var location = Telerik.Windows.Controls.Map.Location.GetCoordinates(Map, point);

            MapLayer.SetLocation(_draggedElement, location);
            // Only the release commits the location; moves just reposition the marker on screen.
            Map.Center = location;
            SetLocation(location);

            Map.ReleaseMouseCapture();

            _draggedElement = null;
            _isDraggingStarted = false;
        }

        private void AddressInput_OnTextChanged(object sender, TextChangedEventArgs args)
        {
            if (DataContext is MapStepViewModel viewModel)
            {
                viewModel.UpdatePredictionsCommand.Execute(AddressInput.Text);
            }
            // The dropdown opens on every edit, even when the DataContext is not the map step.
            AddressInput.IsDropDownOpen = true;
        }

        private void AddressInput_OnSelectionChanged(object sender, SelectionChangedEventArgs args)
        {
            if (DataContext is MapStepViewModel viewModel)
            {
                if (AddressInput.SelectedItem is AddressPrediction prediction)
                {
                    viewModel.SelectPredictionCommand.Execute(prediction.Description);
                }
            }
        }
    }
}
