/*
 * Edits a Controller component for the library's create view and exposes it as Component to the
 * shared ComponentCreateViewModel base. Assigning Controller does three things: it subscribes to
 * the controller's change events, builds the parameter view model for external controllers, and
 * rebuilds the Capabilities list. It then signals every binding to refresh. Five commands act on
 * the assigned controller. Two open modal editors and rebuild the matching view model only when
 * the editor returns true, and three edit the external controller's extension libraries in place.
 * The commands read Controller, so it must be assigned before they run.
 */
using RalbeTro.Controls.Design;
using RalbeTro.Controls.Design.Extension;
using RalbeTro.Controls.Design.Extension.CapabilityEditor;
using RalbeTro.Controls.Design.Extension.ParameterEditor;
using RalbeTro.Controls.Design.SystemControl;
using RalbeTro.Properties;
using BelviNia.Extensions;
using BelviNia.Model;
using BelviNia.Model.Components;
using JalleTro;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace RalbeTro.Controls.Library.Components
{
    public class ControllerComponentCreateViewModel : ComponentCreateViewModel<Controller>
    {
        private Controller _controller = null;

        /// <summary>
        /// Holds one CapabilitiesViewModel per entry in Controller.Capabilities.Components, and
        /// UpdateCapabilitiesViewModel rebuilds it from scratch.
        /// </summary>
        public ObservableCollection<CapabilitiesViewModel> Capabilities { get; } = new ObservableCollection<CapabilitiesViewModel>();

        public ControllerComponentCreateViewModel()
        {
            EditParametersCommand = new RelayCommand(
                this.EditParameters,
                "ControllerCVM EditParameters");

            EditCapabilitiesCommand = new RelayCommand(
                this.EditCapabilities,
                "ControllerCVM EditCapabilities");

            NewExtensionGuidCommand = new RelayCommand(
                (o) => this.NewExtensionGuid(o as ExtensionLibrary),
                "ControllerCVM ExtensionGuid");

            AddExtensionLibraryCommand = new RelayCommand(
                AddExtensionLibrary,
                "ControllerCVM AddExtensionLibrary");

            RemoveExtensionLibraryCommand = new RelayCommand(
                (o) => this.RemoveExtensionLibrary(o as ExtensionLibrary),
                "ControllerCVM RemoveExtensionLibrary");
        }

        public Controller Controller
        {
            get
            {
                return _controller;
            }
            set
            {
                // When Set returns false, none of the rebuilding or notifications below run.
                if (Set(ref _controller, value, nameof(Controller)) == false)
                {
                    return;
                }
                if (_controller != null)
                {
                    // Any property change on the controller reraises every property of this view
                    // model through Update.
                    _controller.PropertyChanged += (sender, args) =>
                    {
                        this.Update();
                    };

                    if (IsExternal)
                    {
                        // The extension view model is built before its change is raised, so
                        // bindings read the new instance.
                        UpdateExtensionViewModel();
                        RaisePropertyChanged("ExtensionViewModel");
                    }

                    UpdateCapabilitiesViewModel();
                }

                // IsExternal and IsInternal are raised separately because Update raises nothing
                // when the controller is null.
                this.Update();
                RaisePropertyChanged("IsExternal");
                RaisePropertyChanged("IsInternal");
            }
        }

        public System.Windows.Input.ICommand EditParametersCommand { get; private set; }
        public System.Windows.Input.ICommand EditCapabilitiesCommand { get; private set; }
        public System.Windows.Input.ICommand NewExtensionGuidCommand { get; private set; }
        public System.Windows.Input.ICommand AddExtensionLibraryCommand { get; private set; }
        public System.Windows.Input.ICommand RemoveExtensionLibraryCommand { get; private set; }

        public bool IsInternal
        {
            get
            {
                return Controller is InternalController;
            }
        }

        public bool IsExternal
        {
            get
            {
                return Controller is ExternalController;
            }
        }

        public InternalController InternalController
        {
            get
            {
                return Controller as InternalController;
            }
        }

        public ExternalController ExternalController
        {
            get
            {
                return Controller as ExternalController;
            }
        }

        public ProjectViewModel ExtensionViewModel { get; private set; }

        private void Update()
        {
            if (_controller == null)
            {
                return;
            }
            // An empty property name tells WPF bindings that every property of this object
            // changed.
            RaisePropertyChanged("");
        }

        public override Controller Component
        {
            get
            {
                return Controller;
            }
        }

        /// <summary>
        /// Fixed at false here, while the custom and electrolyzer view models return true.
        /// </summary>
        public override bool AcOrDc
        {
            get { return false; }
        }

        private void UpdateExtensionViewModel()
        {
            // Any parameter with a non-blank Tab selects the tabbed model. With three parameters
            // of which only one has a Tab, ExtensionTabViewModel is built. With every Tab null,
            // empty or whitespace, the flat ExtensionViewModel is built.
            if (ExternalController.Parameters.Any((p) => string.IsNullOrWhiteSpace(p.Tab) == false) == true)
            {
                ExtensionViewModel = new ExtensionTabViewModel(ExternalController.Parameters, true);
            }

            else
            {
                ExtensionViewModel = new ExtensionViewModel(ExternalController.Parameters, true);
            }
        }

        private void UpdateCapabilitiesViewModel()
        {
            // Clearing first keeps the list an exact copy of the current capabilities, with no
            // entries left over from earlier builds.
            Capabilities.Clear();

            foreach (var x in Controller.Capabilities.Components)
            {
                Capabilities.Add(new CapabilitiesViewModel(x));
            }
        }

        private void EditParameters()
        {
            // Editing may change Tab values, so after a true result the view model is rebuilt and
            // the tabbed or flat choice can flip. Nothing is rebuilt when the editor returns
            // false.
            if (ParameterEditorViewModel.Show(ExternalController.Parameters) == false)
            {
                return;
            }
            UpdateExtensionViewModel();
            this.Update();
        }

        private void EditCapabilities()
        {
            if (CapabilityEditorViewModel.Show(Controller.Capabilities) == false)
            {
                return;
            }

            // After a successful edit the list is rebuilt from the edited Controller.Capabilities
            // so the displayed rows match it.
            UpdateCapabilitiesViewModel();
            this.Update();
        }

        private void NewExtensionGuid(ExtensionLibrary e)
        {
            // The command parameter is cast with as, so a parameter that is not an
            // ExtensionLibrary arrives as null and is ignored.
            if (e == null)
            {
                return;
            }

            // Replaces the library's Id with a freshly generated Guid.
            e.Id = Guid.NewGuid();
        }

        private void RemoveExtensionLibrary(ExtensionLibrary e)
        {
            if (e == null)
            {
                return;
            }

            ExternalController.Extensions.Remove(e);
        }

        private void AddExtensionLibrary()
        {
            // Extensions can be null, so the collection is created here on the first add.
            if (ExternalController.Extensions == null)
            {
                ExternalController.Extensions = new ObservableCollection<ExtensionLibrary>();
            }
            ExternalController.Extensions.Add(new ExtensionLibrary());
        }
    }
}
