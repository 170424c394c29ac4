using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;
using ObvoMex.Model;
using ObvoMex.Services;
using BelviNia.Model;
using BelviNia.Model.Resources;
using BelviNia.Services;
using BelviNia.Utils;

namespace Wizards
{
    /// <summary>
    /// A base class for defining wizard models that attempt to set up complete BRINOTIA problem instances
    /// for defined scenarios.
    /// </summary>
    /// <remarks>
    /// <para>Wizard data is meant to consolidate the complex set of initialization BRINOTIA explicitly requires into an
    /// easy to use format. Instances of this classs represent a summary of "What BRINOTIA should do" under a given situation that
    /// returns <see cref="Brinotia"/> instances.</para>
    /// </remarks>
    [KnownType(typeof(VelnevioWizard))]
    [DataContract(Namespace = "")]
    public abstract class WizardBase
    {
        /// <summary>
        /// The kind of load profile a user might demonstrate or use
        /// </summary>
        public enum LoadProfile
        {
            Commercial,
            Residential,
            Industrial,
            Community,
        }

        /// <summary>
        /// Indicates how default synthetic load should be handled in the wizard
        /// </summary>
        public enum SyntheticLoadSource
        {
            /// <summary>
            /// No mark-ups. Just use the default profile
            /// </summary>
            Default,

            /// <summary>
            /// Provide a 24-hour adjustment to the default synthetic curve
            /// </summary>
            Daily
        }

        public enum GridSalesChoices
        {
            None,
            FeedInTariff,
            MonthlyNet,
            AnnualNet,

            // Names the wizard screens use for the same choices.
            NoSales = None,
            FeedIn = FeedInTariff,
            MonthlyNetMetering = MonthlyNet,
            AnnualNetMetering = AnnualNet,
        }

        /// <summary>
        /// Enumerates whether the wizard thinks the generator is a good idea
        /// </summary>
        public enum UseGeneratorChoices
        {
            None,
            Maybe,
            Definately,
            Have,

            // Names the wizard screens use for the same choices.
            NoGenerator = None,
            MightWantOne = Maybe,
            DefinitelyWantOne = Definately,
            ExistingGenerator = Have
        }

        [DataMember]
        private string _username;
        [DataMember]
        private Solar _solarResource;
        [DataMember]
        private Wind _windResource;
        [DataMember]
        private string _locationName;
        [DataMember]
        private string _locationTimeZoneId;

        /// <summary>
        /// Sets up a complete Brinotia instance that provides default options and values
        /// </summary>
        /// <returns></returns>
        public abstract Task<Homer> SetupProblemAsync();

        //The property initializer is not run on deserialization, so the library is restored here
        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            // The deserializer does not run constructors or property initializers, so without this
            // line Library would be null after loading a saved wizard.
            Library = new SimpleLibraryService(StaticBrinotiaBase.Library, true);
        }

        //You should set this yourself. There's not really a way to serialize this in a reasonable amount of time
        public ILibraryService Library { get; set; } = new SimpleLibraryService(StaticBrinotiaBase.Library, true);

        protected WizardBase(string username)
        {
            // The username is stored as a DataMember, so it survives serialization even though
            // nothing shown here reads it.
            _username = username;
        }

        [DataMember]
        public string Title { get; set; }
        [DataMember]
        public string Author { get; set; }
        [DataMember]
        public string Notes { get; set; }

        [DataMember]
        public decimal DiscountRate { get; set; }
        [DataMember]
        public decimal InflationRate { get; set; }
        [DataMember]
        public decimal InterestRate { get; set; }

        //The wizard will setup Variables for the design variables.
        //Whether or not this is used depends on if you're interested in simulation or optimization and it is up to you to ensure this is set correctly
        [DataMember]
        public bool UseSensitivity { get; set; }

        /// <summary>
        /// When true, the load is synthesized from DefaultProfile, Source, PeakMonth and
        /// AnnualAverageLoad. When false, those load values are ignored.
        /// </summary>
        [DataMember]
        public bool Synthetic { get; set; } //The Synthetic flag determines whether to make a user load or to make a synthetic one from a profile

        //Load Stuff
        //Ignored if the problem uses a user-defined load or if there's no load
        [DataMember]
        public decimal AnnualAverageLoad { get; set; }
        [DataMember]
        public BelviNia.Model.LoadFancy.PeakMonth PeakMonth { get; set; }
        [DataMember]
        public SyntheticLoadSource Source { get; set; }

        [DataMember]
        public LoadProfile DefaultProfile { get; set; }

        //Daily profile for a Synthetic Load Source
        [DataMember]
        public List<decimal> DailyProfile { get; set; }


        //Grid Stuff
        [DataMember]
        public bool GridPurchase { get; set; } = false;
        [DataMember]
        public decimal PurchasePrice { get; set; }

        [DataMember]
        public GridSalesChoices SaleChoice { get; set; }
        [DataMember]
        public decimal SalePrice { get; set; }

        //Generator Stuff
        [DataMember]
        public UseGeneratorChoices UseGeneratorChoice { get; set; }
        [DataMember]
        public List<string> GeneratorChoices { get; set; }
        [DataMember]
        public string SelectedGenerator { get; set; }

        [DataMember]
        public List<string> FuelChoices { get; set; }
        [DataMember]
        public string SelectedFuel { get; set; }

        //Either the capacity upper limit or one of Brinotia's standard sizes
        [DataMember]
        public decimal GeneratorSize { get; set; }
        [DataMember]
        public decimal GeneratorCost { get; set; }
        [DataMember]
        public decimal FuelCost { get; set; }

        //PV Stuff
        [DataMember]
        public bool UsePv { get; set; } = false;
        [DataMember]
        public string SelectedPv { get; set; }
        [DataMember]
        public decimal PvCost { get; set; }

        [DataMember]
        public Locale Locale { get; set; }

        //Wind Turbine
        [DataMember]
        public bool UseWindTurbine { get; set; }
        [DataMember]
        public List<string> WindTurbineChoices { get; set; }
        [DataMember]
        public string SelectedWindTurbine { get; set; }
        [DataMember]
        public decimal WindTurbineCost { get; set; }
        [DataMember]
        public decimal AnnualAverageWindspeed { get; set; }

        //Battery
        [DataMember]
        public bool UseBattery { get; set; }
        [DataMember]
        public List<string> BatteryChoices { get; set; }
        [DataMember]
        public string SelectedBattery { get; set; }
        [DataMember]
        public decimal BatteryCost { get; set; }

        /// <summary>
        /// Together with MinimumStorageTime this gives a range for battery storage duration.
        /// Nothing shown here checks that the minimum is not greater than the maximum.
        /// </summary>
        [DataMember]
        public decimal MaximumStorageTime { get; set; }
        [DataMember]
        public decimal MinimumStorageTime { get; set; }

        //Converter

        [DataMember]
        public bool UseConverter { get; set; }
        [DataMember]
        public string SelectedConverter { get; set; }
        [DataMember]
        public decimal ConverterCost { get; set; }

        /// <summary>
        /// The size of the converter, specified as {Inverter Capacity, Rectifier Capacity}
        /// </summary>
        [DataMember]
        public decimal[] ConverterSize { get; set; }

        /// <summary>
        /// A method to ensure that when we set up a SolviVelblem by default
        /// the place the user set is used, unless there is reason to believe
        /// the location doesn't allow for timezone lookup.
        /// 
        /// Derivative classes should call this and use a within that fails if False is returned
        /// </summary>
        /// <param name="problem"></param>
        /// <returns></returns>
        protected virtual async Task<bool> SetupLocaleAsync(SolviVelblem problem)
        {
            // The problem shares the wizard's Locale object, so the time zone and name set below
            // also change the wizard's own Locale.
            problem.Locale = Locale;

            try
            {
                // The time zone is looked up before the name. If the time zone lookup throws, the
                // name is left unchanged and the method returns false.
                problem.Locale.TimeZoneId = await new TimeZoneService().GetTimeZoneIdForLocation(problem.Locale);
                problem.Locale.Name = await new GeocodingService().GetLocationName(problem.Locale);
            } catch (Exception e)
            {
                Trace.WriteLine($"SetupLocaleAsync failed: {e}");
                return false;
            }

            return true;
        }

        /// <summary>
        /// The solar resource for this wizard's Locale, or null. Use after <see cref="CacheLocaleData()"/> has been called
        /// to avoid repeated downloading. 
        /// </summary>
        /// <remarks>
        /// There is no Value Setter because we are downloading the resource as per this wizard's Locale
        /// </remarks>
        public Solar SolarResource => _solarResource;

        /// <summary>
        /// The wind resource for this wizard's Locale, or null. Use after <see cref="CacheLocaleData()"/> has been called
        /// to avoid repeated downloading.
        /// </summary>
        /// <remarks>
        /// There is no Value Setter because we are downloading the resource as per this wizard's Locale
        /// </remarks>
        public Wind WindResource => _windResource;

        /// <summary>
        /// A method to ensure that when we set up a SolviVelblem by default
        /// the place the user set is used, unless there is reason to believe
        /// the location doesn't allow for resource lookup.
        /// 
        /// Derivative classes should call this and use a within that fails if False is returned
        /// </summary>
        /// <param name="problem"></param>
        /// <returns></returns>
        protected async Task<bool> SetupResourcesAsync(SolviVelblem problem)
        {
            try
            {
                // If CacheLocaleData has already run, this returns the cached resource instead of
                // downloading it again.
                var solarResource = await GetSolarResource();
                // The list is cleared even when no resource is found, so a problem never keeps
                // resources from an earlier location.
                problem.SolarResources.Clear();
                // A resource marked CantBeCalculated is left out, which leaves the problem with no
                // solar resource.
                if (solarResource != null && !solarResource.CantBeCalculated)
                {
                    problem.SolarResources.Add(solarResource);
                }

                var windResource = await GetWindResource();
                problem.WindResources.Clear();
                // The wind resource follows the same rules as solar: null or CantBeCalculated
                // leaves the list empty.
                if (windResource != null && !windResource.CantBeCalculated)
                {
                    problem.WindResources.Add(windResource);
                }
            }
            catch (Exception e)
            {
                Trace.WriteLine($"SetupResourcesAsync failed: {e}");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Convenience method to download a resource the size and shape of class <typeparamref name="T"/>.
        /// 
        /// 
        /// Uses the given latitude and longitude to determine location for the resource.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public static async Task<T> DownloadResourceAsync<T>(decimal latitude, decimal longitude)
            where T : TimeSeriesResource, new()
        {
            // The using block disposes the timer on every return path, including the null returns.
            using (var timer = new Measure($"{typeof(T).Name} resource."))
            {
                T resource = new T();
                ResourceService.ResourceData metadata;
                try
                {
                    var resourceService = new ResourceService();
                    var defaultResourceId = resourceService.GetDefaultSourceId<T>();
                    // Any exception from the service, including network failures, is turned into a
                    // null result rather than being thrown.
                    metadata = await resourceService.GetResourceData(latitude, longitude, defaultResourceId);
                }
                catch (Exception e)
                {
                    Trace.TraceError("Error downloading " + typeof(T).Name + ": " + e.Message);
                    return null;
                }
                // The service can report a failure through an Error entry in the metadata instead
                // of an exception. That case also returns null.
                if (metadata.Metadata.ContainsKey(ResourceService.ResourceMetadataKind.Error.ToString()))
                {
                    Trace.TraceError("Resource download error: {0}",
                        metadata.Metadata[ResourceService.ResourceMetadataKind.Error.ToString()]);
                    return null;
                }
                // Data, metadata and the source name and description are copied into a fresh T, so
                // each call returns a new instance.
                resource.SetData(metadata.Data, metadata.Metadata, metadata.Source.Name, metadata.Source.Description);

                return resource;
            }
        }

        /// <summary>
        /// Convenience method to download a resource the size and shape of class <typeparamref name="T"/>.
        /// 
        /// 
        /// Grabs download location from the latitude and longitude of <see cref="Locale"/>.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        protected async Task<T> DownloadResourceAsync<T>()
            where T : TimeSeriesResource, new()
        {
            // Locale must be set before this runs. The coordinates are passed in degrees.
            return await DownloadResourceAsync<T>(Locale.Latitude.GetInDegrees(), Locale.Longitude.GetInDegrees());
        }

        /// <summary>
        /// Convenience method that will run off and strategically attempt to download and store 
        /// the wind and solar resources for this wizard, as well as it's look up location.
        /// </summary>
        /// <returns></returns>
        public async Task<bool> CacheLocaleData()
        {
            // Runs with no cancellation and no progress reporting.
            return await CacheLocaleData(default(CancellationToken), null);
        }

        public async Task<bool> CacheLocaleData(CancellationToken token, IProgress<int> progress)
        {
            try
            {
                // The caches are cleared first so the calls below fetch data for the current
                // Locale instead of returning values from an earlier location.
                _solarResource = null;
                _windResource = null;
                _locationName = null;
                _locationTimeZoneId = null;

                // Creating each task starts it, so all four lookups run at the same time rather
                // than one after another.
                var tasklist = new List<Task>()
                {
                    GetSolarResource(),
                    GetWindResource(),
                    GetLocationName(),
                    GetLocationTimeZoneId()
                };

                int totalTasks = tasklist.Count;
                while (tasklist.Count > 0)
                {
                    // WhenAny never throws for a faulted task. The await on the same task a few
                    // lines down is what rethrows its exception into the catch block.
                    var task = await Task.WhenAny(tasklist);
                    // Cancellation only stops the waiting. Lookups that have already started keep
                    // running and may still fill their cache fields, and the method then returns
                    // true.
                    if (token.IsCancellationRequested)
                    {
                        break;
                    }
                    tasklist.Remove(task);
                    // The task has already completed, so this does not block. It surfaces any
                    // exception the task holds.
                    await task;
                    // Progress is the percentage of finished tasks. With 4 tasks and 3 still
                    // pending, 100 * (4 - 3) / 4 gives 25. With all finished it gives 100.
                    progress?.Report((int)(100M * (totalTasks - tasklist.Count) / totalTasks));
                }
            }
            catch(Exception e)
            {
                Trace.WriteLine("Wizard resource download failed: " + e.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// The ?? memoizes the download, so the solar data is fetched at most once per cache reset.
        /// A null result is not cached, so a failed or errored download is attempted again on the
        /// next call.
        /// </summary>
        protected async Task<Solar> GetSolarResource() => _solarResource ?? (_solarResource = await DownloadResourceAsync<Solar>());

        /// <summary>
        /// Cached the same way as the solar resource, and a null result is likewise re-downloaded
        /// on the next call.
        /// </summary>
        private async Task<Wind> GetWindResource() => _windResource ?? (_windResource = await DownloadResourceAsync<Wind>());

        /// <summary>
        /// Cached by the ?? the same way, so a null name triggers another lookup on the next call.
        /// </summary>
        private async Task<string> GetLocationName() => _locationName ?? (_locationName = await new GeocodingService().GetLocationName(Locale));

        /// <summary>
        /// Cached the same way, so a null time zone id triggers another lookup on the next call.
        /// </summary>
        private async Task<string> GetLocationTimeZoneId() => _locationTimeZoneId ?? (_locationTimeZoneId = await new TimeZoneService().GetTimeZoneIdForLocation(Locale));

        /// <summary>
        /// Convenience method that adds just values that we haven't added.
        /// Helps us stop infinite loops.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="space"></param>
        protected static void UniqueSearchSpace<T>(Variable<T> space)
        {
            //Get unique list of search space
            var startingSpace = new List<T>();
            // Duplicates are removed while keeping the first occurrence. Contains uses the default
            // equality for T.
            foreach (var turbine in space)
            {
                if (!startingSpace.Contains(turbine))
                {
                    startingSpace.Add(turbine);
                }
            }

            // The Variable is cleared and refilled in place, so callers holding a reference to it
            // see the deduplicated values.
            space.Clear();
            // Sort uses the default comparer for T, so T must be comparable or Sort throws
            // InvalidOperationException.
            startingSpace.Sort();
            // After Reverse the values run from largest to smallest. For example, {2, 5, 2, 1}
            // ends up as {5, 2, 1}.
            startingSpace.Reverse(); //We reverse this as per the Brinotia spec
            foreach (var turbine in startingSpace)
            {
                space.Add(turbine);
            }
        }
    }
}
