/*
 * Edits a Custom component for the create view and exposes it as Component to the
 * ComponentCreateViewModel base. Assigning Custom subscribes to its change events and, when it is
 * an ExternalCustom, builds the parameter view model. It then refreshes every binding.
 * EditParametersCommand opens the modal parameter editor on the external custom's parameters and
 * rebuilds the extension view model only when the editor returns true. Custom must be assigned
 * before the command runs.
 */
using RalbeTro.Controls.Design;
using RalbeTro.Controls.Design.Extension;
using RalbeTro.Controls.Design.Extension.ParameterEditor;
using RalbeTro.Controls.Design.SystemControl;
using RalbeTro.Properties;
using BelviNia.Extensions;
using BelviNia.Model.Components;
using JalleTro;
using System.Linq;
using System.Windows;

namespace RalbeTro.Controls.Library.Components
{
    internal class CustomComponentCreateViewModel : ComponentCreateViewModel<Custom>
    {
        private Custom _custom = null;

        public CustomComponentCreateViewModel()
        {
            EditParametersCommand = new RelayCommand(
                this.EditParameters,
                "CustomCVM EditParameters");
        }

        public Custom Custom
        {
            get
            {
                return _custom;
            }
            set
            {
                // When Set returns false, no subscription or refresh happens.
                if (Set(ref _custom, value, nameof(Custom)) == false)
                {
                    return;
                }

                if (_custom != null)
                {
                    // Any property change on the custom reraises every property of this view model
                    // through Update.
                    _custom.PropertyChanged += (sender, args) =>
                    {
                        this.Update();
                    };

                    if (IsExternal)
                    {
                        UpdateExtensionViewModel();
                    }
                }
                // Unlike Update, this raises the refresh even when the new value is null, so
                // IsExternal and IsInternal are re-read as false.
                RaisePropertyChanged("");
            }
        }

        private void Update()
        {
            if (_custom == null)
            {
                return;
            }
            RaisePropertyChanged("");
        }

        public System.Windows.Input.ICommand EditParametersCommand { get; private set; }

        public override Custom Component
        {
            get
            {
                return Custom;
            }
        }

        public InternalCustom InternalCustom
        {
            get
            {
                return Custom as InternalCustom;
            }
        }

        public ExternalCustom ExternalCustom
        {
            get
            {
                return Custom as ExternalCustom;
            }
        }

        public bool IsExternal
        {
            get
            {
                return Custom is ExternalCustom;
            }
        }

        public bool IsInternal
        {
            get
            {
                return Custom is InternalCustom;
            }
        }

        public ProjectViewModel ExtensionViewModel { get; private set; }

        /// <summary>
        /// Fixed at true here, while the controller view model returns false.
        /// </summary>
        public override bool AcOrDc
        {
            get { return true; }
        }

        private void EditParameters()
        {
            // Parameter edits may change Tab values, so the view model is rebuilt only after the
            // editor returns true.
            if (ParameterEditorViewModel.Show(ExternalCustom.Parameters) == false)
            {
                return;
            }
            UpdateExtensionViewModel();
            this.Update();
        }

        private void UpdateExtensionViewModel()
        {
            // A single parameter with a non-blank Tab is enough to pick the tabbed model;
            // otherwise the flat one is built.
            if (ExternalCustom.Parameters.Any((p) => string.IsNullOrWhiteSpace(p.Tab) == false) == true)
            {
                ExtensionViewModel = new ExtensionTabViewModel(ExternalCustom.Parameters, true);
            }

            else
            {
                ExtensionViewModel = new ExtensionViewModel(ExternalCustom.Parameters, true);
            }
        }
    }
}
