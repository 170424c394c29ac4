/*
 * Shows a reformer in the design view and pairs it with a FuelViewModel for the reformer's fuel. A
 * fresh fuel view model is built whenever the component is created or replaced. The FuelViewModel
 * setter disposes whichever one it displaces.
 */
using BelviNia.Model;
using BelviNia.Model.Components;
using BelviNia.Services;
using JalleTro;
using System;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace RalbeTro.Controls.Design
{
    /// <summary>
    /// Interaction logic for ReformerView.xaml
    /// </summary>
    public partial class ReformerView : UserControl
    {
        public ReformerView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// On hyperlink click open URL in broswer.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e">Event including which link was clicked.</param>
        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            AdService.HyperlinkRedirect(e.Uri.AbsoluteUri, "reformer");
            e.Handled = true;
        }
    }//ReformerView

    public class ReformerViewModel : ComponentViewModel<Reformer>
    {
        FuelViewModel _fuelViewModel = null;

        [Properties.UsedImplicitly]
        public ReformerViewModel(Reformer component) : base(component)
        {
            CreateFuelViewModel(component);
        }

        /// <summary>
        /// Fuel is initialised on the new reformer against the problem before it is added, and the
        /// fuel view model is rebuilt last so it binds to the new component.
        /// </summary>
        protected override void OnReplaceComponent(Reformer oldComponent, Reformer newComponent)
        {
            // update original reference
            ControlsViewModel.Homer.Problem.Remove(oldComponent);
            // set up fuel
            FuelUtils.InitFuel(ControlsViewModel.Homer.Problem, newComponent);
            // add
            ControlsViewModel.Homer.Problem.Add(newComponent);

            CreateFuelViewModel(newComponent);
        }

        void CreateFuelViewModel(IFuelComponent component)
        {
            FuelViewModel = new FuelViewModel(ControlsViewModel.Homer.Problem, component, false);
        }

        public FuelViewModel FuelViewModel
        {
            get { return _fuelViewModel; }
            private set
            {
                // Assigning the same instance returns early, so the current view model is never
                // disposed while it stays in use.
                if (ReferenceEquals(_fuelViewModel, value))
                {
                    return;
                }

                _fuelViewModel?.Dispose();
                _fuelViewModel = value;
                RaisePropertyChanged(nameof(FuelViewModel));
            }
        }

        protected override string Spot => "reformer";

        public override void Dispose()
        {
            base.Dispose();
            // Going through the setter with null disposes the current fuel view model and raises a
            // change notification.
            FuelViewModel = null;
        }


    }//ReformerViewModel

}//NameSpace
