/*
 * Edits a list of extension parameter models in a modal dialog, with the parameters grouped into
 * named tabs. The constructor turns the caller's list into Tab and Parameter view-model objects
 * through FromModel. The add-tab, add-parameter and delete commands all work on these objects.
 * Only when Show sees the dialog return true does Save clear the caller's list and rebuild it
 * through ToModel, writing each parameter's tab name back. Cancelling leaves the caller's list
 * untouched, since no edit ever reaches it before Save.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using BelviNia.Extensions;
using BelviNia.Utils;
using JalleTro;
using Microsoft.Win32;

namespace RalbeTro.Controls.Design.Extension.ParameterEditor
{
    public class ParameterEditorViewModel : ViewModelBase
    {
        /// <summary>
        /// Holds either a Tab or a Parameter (or null); Delete branches on which one it is.
        /// </summary>
        private Item _selectedItem;
        private ObservableCollection<Tab> _tabs;
        /// <summary>
        /// This is only a display name: the default tab is identified by IsDefault and saved with
        /// an empty tab name, so this text never reaches the model.
        /// </summary>
        private static string DefaultTabName { get; } = "<default>";
        private static string NewTabName { get; } = "New Tab";
        private static string NewParameterName { get; } = "New Parameter";
        private static string NewParameterId { get; } = "id";
        private static string NewParameterToolTip { get; } = "";

        public ICommand AddParameterCommand { get; private set; }
        public ICommand AddTabCommand { get; private set; }
        public ICommand DeleteCommand { get; private set; }

        /// <summary>
        /// The caller's list, kept by reference: Save clears and refills this same list, which is
        /// how accepted edits reach the caller.
        /// </summary>
        private IList<BelviNia.Extensions.Parameter> Source { get; }

        public ParameterEditorViewModel(IList<BelviNia.Extensions.Parameter> parameters)
        {
            Source = parameters;
            // Load runs before the commands exist, so Tabs already holds a default tab by the time
            // any command can fire.
            Load();

            AddParameterCommand = new RelayCommand(AddParameter, "PEVM AddParameter");
            AddTabCommand = new RelayCommand(AddTab, "PEVM AddTab");
            DeleteCommand = new RelayCommand(Delete, "PEVM Delete");
        }

        private void Load()
        {
            // Groups the parameters by their tab name passed through OrDefault, and turns each
            // group into a Tab whose parameters are converted by FromModel; a group with an empty
            // key becomes the default tab. Tabs exist only through their parameters, so a tab
            // saved with no parameters does not come back, and tabs saved under the same name end
            // up merged into one.
            var tabs = Source.GroupBy(x => x.Tab.OrDefault(""))
                .ToDictionary(x => x.Key, x => x.ToList())
                .Select(x =>
                {
                    var isDefault = string.IsNullOrEmpty(x.Key);
                    var name = x.Key.OrDefault(DefaultTabName);
                    var parameters = x.Value.Select(Parameter.FromModel).ToList();
                    return new Tab(isDefault)
                    {
                        Name = name,
                        Parameters = new ObservableCollection<Parameter>(parameters)
                    };
                })
                .ToList();

            // Puts the default tab at index 0: a new empty default tab is inserted when no group
            // has an empty key, and otherwise the existing one is removed and reinserted at the
            // front.
            var defaultTab = tabs.FirstOrDefault(x => x.IsDefault);
            if (defaultTab == null)
            {
                defaultTab = new Tab(true) {Name = DefaultTabName};
                tabs.Insert(0, defaultTab);
            }
            else if(tabs.Count > 0 || tabs[0] != defaultTab)
            {
                tabs.Remove(defaultTab);
                tabs.Insert(0, defaultTab);
            }

            Tabs = new ObservableCollection<Tab>(tabs);
        }

        /// <summary>
        /// Rebuilds the caller's list from scratch in display order, tab by tab and then parameter
        /// by parameter. Because the default tab sits first, its parameters come first in the
        /// result.
        /// </summary>
        public void Save()
        {
            Source.Clear();

            foreach (var tab in Tabs)
            {
                foreach (var parameter in tab.Parameters)
                {
                    var model = Parameter.ToModel(parameter);
                    // An empty tab name is what Load reads back as the default tab; other
                    // parameters carry their tab's current name.
                    model.Tab = tab.IsDefault ? "" : tab.Name;
                    Source.Add(model);
                }
            }
        }

        /// <summary>
        /// New parameters always go to the default tab. Load creates that tab and Delete never
        /// removes it, so First does not throw here.
        /// </summary>
        private void AddParameter()
        {
            var defaultTab = Tabs.First(x => x.IsDefault);

            // Starts as a Number parameter with a placeholder id and name and an empty tooltip.
            var parameter = new Parameter(new Parameter.NumberParameterDetails())
            {
                Id = NewParameterId,
                Name = NewParameterName,
                ToolTip = NewParameterToolTip,
            };

            // The constructor already stored the passed details as the Number entry of AllDetails,
            // so this picks that same instance and keeps Details one of the AllDetails entries.
            parameter.Details = parameter.AllDetails.First(x => x is Parameter.NumberParameterDetails);

            defaultTab.Parameters.Add(parameter);

            // Selecting the new parameter makes it the target of a following Delete.
            SelectedItem = parameter;
        }

        private void AddTab()
        {
            // Tabs are only ever appended, so the default tab stays at index 0.
            var tab = new Tab(false) {Name = NewTabName};
            Tabs.Add(tab);

            SelectedItem = tab;
        }

        /// <summary>
        /// Removes the selected item and moves the selection to the item that took its index, or to
        /// the last item if it was at the end. For example, with tabs [default, A, B] and B
        /// selected at index 2, two tabs remain and A becomes selected. Removing a tab also
        /// discards all its parameters. When a tab's last parameter is removed, the selection
        /// becomes null.
        /// </summary>
        private void Delete()
        {
            if (SelectedItem is Tab)
            {
                var tab = (Tab) SelectedItem;
                // The default tab is never removed, which is what AddParameter relies on.
                if (tab.IsDefault)
                    return;

                var idx = Tabs.IndexOf(tab);
                Tabs.RemoveAt(idx);

                SelectedItem = idx < Tabs.Count ? Tabs[idx] : Tabs.LastOrDefault();
            }
            else if (SelectedItem is Parameter)
            {
                var parameter = (Parameter) SelectedItem;
                // A Parameter holds no link to its tab, so the tab is found by searching every tab
                // for it; a parameter that is in no tab is ignored.
                var tab = Tabs.FirstOrDefault(x => x.Parameters.Contains(parameter));
                if (tab == null)
                    return;

                var idx = tab.Parameters.IndexOf(parameter);
                tab.Parameters.RemoveAt(idx);


                SelectedItem = idx < tab.Parameters.Count ? tab.Parameters[idx] : tab.Parameters.LastOrDefault();
            }
        }

        public Item SelectedItem
        {
            get => _selectedItem;
            set => Set(ref _selectedItem, value);
        }

        public ObservableCollection<Tab> Tabs
        {
            get => _tabs;
            private set => Set(ref _tabs, value);
        }

        /// <summary>
        /// Opens the editor modally over the application's main window. Only a result of true
        /// saves; false or null returns false and leaves the list unchanged.
        /// </summary>
        public static bool Show(IList<BelviNia.Extensions.Parameter> parameters)
        {
            var viewModel = new ParameterEditorViewModel(parameters);

            var dialogResult = new ParameterEditorWindow
            {
                DataContext = viewModel,
                Owner = Application.Current.MainWindow
            }.ShowDialog();

            if (!(dialogResult is bool r) || !r)
                return false;

            viewModel.Save();

            return true;
        }

        /// <summary>
        /// Common base for the tree's tabs and parameters; both start expanded and editable.
        /// </summary>
        public abstract class Item : ViewModelBase
        {
            private bool _isExpanded = true;
            private bool _isEditable = true;

            public bool IsExpanded
            {
                get => _isExpanded;
                set => Set(ref _isExpanded, value);
            }

            public abstract string Name { get; set; }

            public bool IsEditable
            {
                get => _isEditable;
                set => Set(ref _isEditable, value);
            }
        }

        public class Tab : Item
        {
            private string _name = "";

            public ObservableCollection<Parameter> Parameters { get; set; } = new ObservableCollection<Parameter>();

            /// <summary>
            /// The default tab starts with IsEditable false, while other tabs start with it true.
            /// </summary>
            public Tab(bool isDefault)
            {
                IsDefault = isDefault;
                IsExpanded = true;
                IsEditable = !isDefault;
            }

            public bool IsDefault { get; }

            public override string Name
            {
                get => _name;
                set => Set(ref _name, value);
            }
        }

        public class Parameter : Item
        {
            private string _id;
            private string _name;
            private string _toolTip;

            private ParameterDetails _details;

            /// <summary>
            /// AllDetails holds one details object per type, in this fixed order: Number, String,
            /// Boolean, Enum, File Name, Generator Schedule. The passed details fill the slot for
            /// their own type and the other slots get fresh instances. Because these instances
            /// persist, switching Details between entries and back keeps each type's values.
            /// </summary>
            public Parameter(ParameterDetails details)
            {
                AllDetails = new ParameterDetails[]
                {
                    details as NumberParameterDetails ?? new NumberParameterDetails(),
                    details as StringParameterDetails ?? new StringParameterDetails(),
                    details as BooleanParameterDetails ?? new BooleanParameterDetails(),
                    details as EnumParameterDetails ?? new EnumParameterDetails(),
                    details as FileNameParameterDetails ?? new FileNameParameterDetails(),
                    details as GeneratorScheduleParameterDetails ?? new GeneratorScheduleParameterDetails()
                };
                Details = details;
            }

            public string Id
            {
                get => _id;
                set => Set(ref _id, value);
            }

            public override string Name
            {
                get => _name;
                set => Set(ref _name, value);
            }

            public string ToolTip
            {
                get => _toolTip;
                set => Set(ref _toolTip, value);
            }

            /// <summary>
            /// ToModel picks the model type from the runtime type of this value and throws
            /// ArgumentException if it matches none, which includes null.
            /// </summary>
            public ParameterDetails Details
            {
                get => _details;
                set => Set(ref _details, value);
            }

            public abstract class ParameterDetails : ViewModelBase
            {
                public abstract string Type { get; }
            }

            public class NumberParameterDetails : ParameterDetails
            {
                private decimal _defaultValue;
                private decimal _minimum;
                private decimal _maximum;

                public override string Type => "Number";

                public decimal DefaultValue
                {
                    get => _defaultValue;
                    set => Set(ref _defaultValue, value);
                }

                public decimal Minimum
                {
                    get => _minimum;
                    set => Set(ref _minimum, value);
                }

                public decimal Maximum
                {
                    get => _maximum;
                    set => Set(ref _maximum, value);
                }
            }

            public class StringParameterDetails : ParameterDetails
            {
                private string _defaultValue = "";

                public override string Type => "String";

                public string DefaultValue
                {
                    get => _defaultValue;
                    set => Set(ref _defaultValue, value);
                }
            }

            public class BooleanParameterDetails : ParameterDetails
            {
                private bool _defaultValue;

                public override string Type => "Boolean";

                public bool DefaultValue
                {
                    get => _defaultValue;
                    set => Set(ref _defaultValue, value);
                }

                /// <summary>
                /// One static two-element list is shared by every instance and offers both choices.
                /// </summary>
                private static readonly IReadOnlyList<bool> _allValues = new[] {false, true};
                public IReadOnlyList<bool> AllValues => _allValues;
            }

            public class EnumParameterDetails : ParameterDetails
            {
                private string _defaultValue = "";
                private ObservableCollection<string> _allValues = new ObservableCollection<string>();

                /// <summary>
                /// DefaultValue is not checked against AllValues; ToModel copies both as they
                /// stand.
                /// </summary>
                public override string Type => "Enum";

                public string DefaultValue
                {
                    get => _defaultValue;
                    set => Set(ref _defaultValue, value);
                }

                public ObservableCollection<string> AllValues
                {
                    get => _allValues;
                    set => Set(ref _allValues, value);
                }
            }

            public class FileNameParameterDetails : ParameterDetails
            {
                private string _defaultValue = "";

                public FileNameParameterDetails()
                {
                    BrowseCommand = new RelayCommand(Browse, nameof(Browse));
                }

                public override string Type => "File Name";

                public string DefaultValue
                {
                    get => _defaultValue;
                    set => Set(ref _defaultValue, value);
                }

                public ICommand BrowseCommand { get; private set; }

                /// <summary>
                /// Opens a file picker seeded with the current default value. Only a true result
                /// overwrites DefaultValue, so cancelling keeps the old value.
                /// </summary>
                private void Browse()
                {
                    var fileDialog = new OpenFileDialog
                    {
                        FileName = DefaultValue,
                        InitialDirectory = System.IO.Path.GetDirectoryName(DefaultValue)
                    };

                    var result = fileDialog.ShowDialog();
                    if (!(result is bool r) || r == false)
                        return;

                    DefaultValue = fileDialog.FileName;
                }
            }

            public class GeneratorScheduleParameterDetails : ParameterDetails
            {
                public override string Type => "Generator Schedule";

                /// <summary>
                /// A plain auto-property with no change notification; FromModel and ToModel only
                /// copy it across.
                /// </summary>
                public string Configurations { get; set; } = "";
            }

            public IReadOnlyList<ParameterDetails> AllDetails { get; }

            /// <summary>
            /// Maps a model to a view-model by its runtime type, checked in the same order as
            /// AllDetails. The model's Name becomes Id and its Description becomes Name, and
            /// ToModel does the reverse, so a round trip keeps both. An unrecognised model type
            /// throws ArgumentException, which propagates out of Load and the constructor before
            /// any dialog opens.
            /// </summary>
            public static Parameter FromModel(BelviNia.Extensions.Parameter model)
            {
                ParameterDetails details;
                if (model is NumericalValue numberValue)
                {
                    details = new NumberParameterDetails
                    {
                        DefaultValue = numberValue.Value, Minimum = numberValue.Minimum, Maximum = numberValue.Maximum,
                    };
                }
                else if (model is StringValue stringValue)
                {
                    details = new StringParameterDetails {DefaultValue = stringValue.Value,};
                }
                else if (model is BooleanValue booleanValue)
                {
                    details = new BooleanParameterDetails {DefaultValue = booleanValue.Value,};
                }
                else if (model is ChoiceValue choiceValue)
                {
                    // Choices is copied into a new collection, so editing the values does not
                    // touch the model's list.
                    details = new EnumParameterDetails
                    {
                        DefaultValue = choiceValue.Value,
                        AllValues = new ObservableCollection<string>(choiceValue.Choices)
                    };
                }
                else if (model is FilenameValue filenameValue)
                {
                    details = new FileNameParameterDetails {DefaultValue = filenameValue.Value,};
                }
                else if (model is GeneratorSchedule generatorSchedule)
                {
                    // A generator schedule has no editable fields here; its stored configurations are
                    // carried over unchanged.
                    details = new GeneratorScheduleParameterDetails {Configurations = generatorSchedule.Configurations,};
                }
                else
                    throw new ArgumentException("unknown parameter type");

                var parameter = new Parameter(details)
                {
                    Id = model.Name,
                    Name = model.Description,
                    ToolTip = model.ToolTip,
                    Details = details
                };

                return parameter;
            }

            /// <summary>
            /// Builds a new model object on each call, choosing its type from the runtime type of
            /// Details; Save sets the tab name afterwards.
            /// </summary>
            public static BelviNia.Extensions.Parameter ToModel(Parameter model)
            {
                BelviNia.Extensions.Parameter parameter;

                if (model.Details is NumberParameterDetails numberDetails)
                {
                    parameter = new NumericalValue
                    {
                        Value = numberDetails.DefaultValue,
                        Minimum = numberDetails.Minimum,
                        Maximum = numberDetails.Maximum
                    };
                }
                else if (model.Details is StringParameterDetails stringDetails)
                {
                    parameter = new StringValue {Value = stringDetails.DefaultValue};
                }
                else if (model.Details is BooleanParameterDetails booleanDetails)
                {
                    parameter = new BooleanValue {Value = booleanDetails.DefaultValue};
                }
                else if (model.Details is EnumParameterDetails enumDetails)
                {
                    // ToList copies the values, so the saved model does not share the view-model's
                    // collection.
                    parameter = new ChoiceValue
                    {
                        Choices = enumDetails.AllValues.ToList(),
                        Value = enumDetails.DefaultValue
                    };
                }
                else if (model.Details is FileNameParameterDetails fileNameDetails)
                {
                    parameter = new FilenameValue {Value = fileNameDetails.DefaultValue};
                }
                else if (model.Details is GeneratorScheduleParameterDetails generatorScheduleDetails)
                {
                    parameter = new GeneratorSchedule {Configurations = generatorScheduleDetails.Configurations,};
                }
                else
                {
                    throw new ArgumentException("unknown parameter type");
                }

                // These assignments mirror FromModel: Id goes back to Name and the display Name
                // goes back to Description.
                parameter.Name = model.Id;
                parameter.Description = model.Name;
                parameter.ToolTip = model.ToolTip;

                return parameter;
            }
        }
    }
}
