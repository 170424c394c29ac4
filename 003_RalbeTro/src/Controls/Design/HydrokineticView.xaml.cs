using BelviNia.Model.Components;
using BelviNia.Services;
using System;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace RalbeTro.Controls.Design
{
    public class HydrokineticViewModel : ComponentViewModel<Hydrokinetic>
    {
        [Properties.UsedImplicitly]
        public HydrokineticViewModel(Hydrokinetic component) : base(component)
        {
            // on property changed
            Component.PropertyChanged += OnComponentPropertyChanged;
        }

        /// <summary>
        /// The handler must move from the old component to the new one; otherwise the old component
        /// keeps the view model alive and the new one's renames never reach the view.
        /// </summary>
        protected override void OnReplaceComponent(Hydrokinetic oldComponent, Hydrokinetic newComponent)
        {
            // remove old event handler and add new one
            oldComponent.PropertyChanged -= OnComponentPropertyChanged;
            // update original reference
            ControlsViewModel.Homer.Problem.Remove(oldComponent);
            // new event handler
            newComponent.PropertyChanged += OnComponentPropertyChanged;
            // add to problem
            ControlsViewModel.Homer.Problem.Add(newComponent);
        }

        /// <summary>
        /// Only Name changes are forwarded; all other property changes are ignored here.
        /// </summary>
        private void OnComponentPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs args)
        {
            // name property of hydro device changed
            if (args.PropertyName == nameof(Hydrokinetic.Name))
            {
                RaisePropertyChanged(nameof(Name));
            }
        }

        protected override string Spot => "hydrokinetic";
 
    }//HydrokineticViewModel

    /// <summary>
    /// Interaction logic for HydrokineticView.xaml
    /// </summary>
    public partial class HydrokineticView : UserControl
    {
        public HydrokineticView()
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
            AdService.HyperlinkRedirect(e.Uri.AbsoluteUri, "hydrokinetic");
            // Marking the event handled keeps WPF from also navigating to the link itself.
            e.Handled = true;
        }
    }//HydrokineticView
}//NameSpace
