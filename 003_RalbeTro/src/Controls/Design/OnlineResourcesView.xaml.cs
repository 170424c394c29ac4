/*
 * Lets the user pick online data sources for a site's coordinates and load the chosen data into a
 * problem. OnlineResourcesViewModel asks the resource service for sources at its fixed latitude
 * and longitude, and wraps each in an OnlineResourcesSourceViewModel with a selection flag. It
 * watches those flags so that selecting one source clears the others of the same resource kind.
 * DownloadSelectedResources reads the list that QuerySources builds, so a query has to run first.
 * It fetches each selected source in turn and either overwrites the first existing resource of the
 * matching kind or adds a new one.
 */
using ObvoMex.Services;
using BelviNia.Model;
using BelviNia.Model.Resources;
using BelviNia.Services;
using JalleTro;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using static ObvoMex.Services.ResourceService;

namespace RalbeTro.Controls.Design
{
    /// <summary>
    /// Interaction logic for OnlineResourcesView.xaml
    /// </summary>
    public partial class OnlineResourcesView : UserControl
    {
        public OnlineResourcesView()
        {
            InitializeComponent();
        }

    } // OnlineResourcesView


    public class OnlineResourcesViewModel : ViewModelBase
    {
        /// <summary>
        /// Site coordinates are fixed at construction, and every query and download uses them.
        /// </summary>
        readonly decimal _latitude;
        readonly decimal _longitude;

        List<OnlineResourcesSourceViewModel> _sources;

        /// <summary>
        /// Stores only the coordinates and the command, so Sources stays null until QuerySources
        /// succeeds.
        /// </summary>
        public OnlineResourcesViewModel(decimal latitude, decimal longitude)
        {
            _latitude = latitude;
            _longitude = longitude;

            OpenWindNavigatorCommand = new RelayCommand(OpenWindNavigator, "ORVM WN");
        }

        public ICommand OpenWindNavigatorCommand { get; private set; }

        /// <summary>
        /// List of resource sources
        /// </summary>
        public List<OnlineResourcesSourceViewModel> Sources
        {
            get { return _sources; }
            private set { Set(ref _sources, value, nameof(Sources)); }
        }

        /// <summary>
        /// Query resource source webservice for available resource sources.
        /// </summary>
        public async Task QuerySources(ResourceKind kind)
        {
            try
            {
                using (new Utils.WaitCursor())
                {
                    // background thread
                    var lst = await new ResourceService().GetAvailableResources(_latitude, _longitude);

                    // All keeps every source, and any other kind keeps only sources whose Resource
                    // equals it.
                    if (kind == ResourceKind.All)
                    {
                        // Flags start false and handlers are attached only after the list is
                        // built, so these initial values trigger no selection handling.
                        Sources =
                            lst.Select(x => new OnlineResourcesSourceViewModel(x)
                            {
                                IsSelected = false
                            }).ToList();
                    }
                    else
                    {
                        // shows dataset specifically for the resource
                        Sources =
                            lst.Where(x => x.Resource == kind).Select(x => new OnlineResourcesSourceViewModel(x)
                            {
                                IsSelected = false
                            }).ToList();
                    }

                    foreach (var s in Sources)
                    {
                        s.PropertyChanged += OnSourcePropertyChanged;
                    }
                }
            }
            catch (Exception e)
            {
                // A failure ends here with a message box and leaves Sources as it was.
                System.Windows.MessageBox.Show("Error accessing resource information: " + e.Message);
            }
        }

        /// <summary>
        /// Ensures one source is selected for each kind of source.
        /// </summary>
        void OnSourcePropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs args)
        {
            OnlineResourcesSourceViewModel source = (OnlineResourcesSourceViewModel)sender;

            // Only a change to selected acts. Clearing the others sets them to false, which this
            // check ignores, so nothing recurses. Example: with wind sources A and B and A
            // selected, selecting B clears A, and A's own change event then does nothing.
            if (args.PropertyName == nameof(OnlineResourcesSourceViewModel.IsSelected) && source.IsSelected)
            {
                foreach (var others in Sources.Where(x => x.Source.Resource == source.Source.Resource && !ReferenceEquals(x, source)))
                {
                    others.IsSelected = false;
                }
            }
        }

        public async Task DownloadSelectedResources(BelviNia.Model.SolviVelblem problem)
        {
            using (new Utils.WaitCursor())
            {
                // selected sources
                var service = new ResourceService();

                // Sources without an Id are skipped.
                var sources = _sources.Where(x => x.IsSelected && x.Source.Id != null).Select(x => x.Source).ToList();

                bool error = false;

                // get data
                bool added = false;

                foreach (var src in sources)
                {
                    // Downloads run one after another, each awaited before the next begins.
                    var data = await service.GetResourceData(_latitude, _longitude, src.Id);

                    // A metadata entry keyed by the name of the Error kind marks a failed
                    // download, which is logged, flagged and not added.
                    if (data.Metadata.ContainsKey(ResourceMetadataKind.Error.ToString()))
                    {
                        Trace.TraceWarning("Resource download error: {0}", data.Metadata[ResourceMetadataKind.Error.ToString()]);
                        error = true;
                        continue;
                    }

                    // add data
                    added = AddResource(problem, src.Resource, data);
                }

                // added holds only the result from the last source that downloaded without an
                // error, and the summary is skipped when no WPF application is running.
                if (added && sources.Count > 0 && Application.Current != null)
                {
                    // Any failed source switches both text and title to the error variants, even
                    // if other sources were stored.
                    string message = error ? Properties.Resources.OnlineResourcesView_DownloadErrorMessage : Properties.Resources.OnlineResourcesView_DownloadSuccessMessage;

                    string title = error ? Properties.Resources.OnlineResourcesView_DownloadErrorTitle : Properties.Resources.OnlineResourcesView_DownloadSuccessTitle;

                    MessageBox.Show(message, title, MessageBoxButton.OK);
                }
            }//using
        }

        /// <summary>
        /// Routes data to the problem's solar, wind or temperature list. Any other kind throws, and
        /// DownloadSelectedResources does not catch it.
        /// </summary>
        static bool AddResource(SolviVelblem problem, ResourceKind kind, ResourceData data)
        {
            switch (kind)
            {
                case ResourceKind.Solar:
                    return AddResource(problem.SolarResources, data, "solar");
                case ResourceKind.Wind:
                    return AddResource(problem.WindResources, data, "wind");
                case ResourceKind.Temperature:
                    return AddResource(problem.TemperatureResources, data, "temperature");
                default:
                    throw new ArgumentException(@"resource kind");
            }
        }

        /// <summary>
        /// Only the first entry of a non-empty list is overwritten, while an empty list gets a new
        /// T filled with the data. The result tells the caller whether anything was stored.
        /// </summary>
        static bool AddResource<T>(IList<T> resources, ResourceData data, string label = "") where T : TimeSeriesResource, new()
        {
            // existing resources
            if (resources.Count > 0)
            {
                // default answer
                var result = MessageBoxResult.Yes;

                // verify user wants to replace
                if (resources[0].Average > 0 && Application.Current != null)
                {
                    // The user is asked only when the existing first resource has a positive
                    // average and an application is running; otherwise the replacement goes ahead.
                    result = MessageBox.Show(string.Format(Properties.Resources.OnlineResourcesView_ReplaceMessage, label), Properties.Resources.OnlineResourcesView_ReplaceTitle, MessageBoxButton.YesNo);
                }

                if (result == MessageBoxResult.Yes)
                {
                    resources[0].SetData(data.Data, data.Metadata, data.Source.Name, data.Source.Description);
                    return true;
                }

                // Answering No keeps the old data and reports nothing stored.
                return false;
            }

            var resource = new T();

            resource.SetData(data.Data, data.Metadata, data.Source.Name, data.Source.Description);
            resources.Add(resource);

            return true;
        }

        private static void OpenWindNavigator()
        {
            // Opens a fixed web page through the shell and then records a telemetry event.
            Process.Start(@"https://dashboards.awstruepower.com/products/timeseries");
            // track the event
            StaticHomerBase.TelemetryClient.TrackEvent("WindNavigatorLink");
        }

    }//OnlineResourcesViewModel


    /// <summary>
    /// Single model for source and IsSelected flag.
    /// </summary>
    public class OnlineResourcesSourceViewModel : ViewModelBase
    {
        /// <summary>
        /// Backs IsSelected and is changed only through Set, so updates go out through the
        /// base-class notification that OnlineResourcesViewModel listens to.
        /// </summary>
        bool _isSelected;

        /// <summary>
        /// Construct from source.
        /// </summary>
        public OnlineResourcesSourceViewModel(Source source)
        {
            Source = source;
        }

        /// <summary>
        /// Model source property.
        /// </summary>
        public Source Source { get; private set; }

        /// <summary>
        /// Whether source is selected or not to build resource from
        /// </summary>
        public bool IsSelected { get => _isSelected; set => Set(ref _isSelected, value, nameof(IsSelected)); }

    }//OnlineResourcesSourceViewModel
}//NameSpace
