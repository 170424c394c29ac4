/*
 * Holds one base license and a set of enabled modules, and raises property-change notifications
 * when either changes so that bound properties re-read their values. EnableModule and
 * DisableModule change the set and notify a property named after the module plus "Module". The
 * boolean module properties and ModuleSelectionEnabled are computed on every read from the set or
 * the license rather than stored. Watermark reads the license of the shared StaticBrinotiaBase
 * instance, not the license of this instance.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using BelviNia.Utils;

namespace BelviNia.Model
{
    public class ModuleManager : ModelBase
    {


        #region Enums

        /// <summary>
        /// None is the first member, so it is the default value that _baseLicense holds until
        /// EnableLicense is called.
        /// </summary>
        public enum BaseLicenses
        {
            None,
            Evaluation,
            Academic,
            Student,
            Training,
            Pro,
            Test,
            PowerUser,
            SolviVel,
            ProDemo,
            Grid,

        }

        /// <summary>
        /// For use at Runtime.
        /// </summary>
        public enum Module
        {
            Biomass,
            Hydro,
            Hydrogen,
            CombinedHeatPower,
            AdvancedGrid,
            AdvancedLoad,
            Proprietary,
            AdvancedStorage,
            MultiYear,
            MatlabLink,
            Sdk,
            PeakShaving,
            GridChp,
            Librarian,
            FrontOfTheMeter,
            Admin,
            Pro,
            Automation,
            HybridGeneric,
            Cost,
            Optimizer,
            Production,
            PriorityDispatch,
            Warehouse,
            Resource,
            Sim,
            Network,
            PictureFinder,
            Peak_Shaving,
            Wind,
            Pv_System,
            Power_Availability,
            Prices,
            ExpandedMicrogridType,
            MicrogridDispatchStrategies,
            HomerGridMeetingOptions,
            OptimizerMaxIterations,
            Efficiency,
            Authenticated,
            Expert
        }
        #endregion
        #region Fields

        /// <summary>
        /// Any value other than None counts as already chosen, and EnableLicense then logs a
        /// replacement as an error.
        /// </summary>
        private BaseLicenses _baseLicense;
        /// <summary>
        /// Holds no duplicates, because EnableModule checks Contains before adding; the order is
        /// the order in which modules were enabled.
        /// </summary>
        private readonly List<Module> _modules = new List<Module>();
        #endregion

        #region Public Methods

        public bool Enabled(Module module)
        {
            return _modules.Contains(module);
        }

        public IList<Module> All()
        {
            // Enum.GetValues returns a fixed-size array in declaration order, so callers can read
            // or index the result but cannot add to or remove from it.
            return (Module[]) Enum.GetValues(typeof (Module));
        }

        public IList<Module> Enabled()
        {
            // Returns a copy, so changes a caller makes to the list neither alter _modules nor
            // skip the change notifications.
            return new List<Module>(_modules);
        }

        public IList<Module> Disabled()
        {
            // Set difference of every enum member minus the enabled ones, kept in declaration
            // order; for example, with Hydro and Wind enabled, the result is every other member in
            // enum order.
            return All().Except(Enabled()).ToList();
        }

        public void EnableLicense(BaseLicenses license)
        {
            // Replacing a license that is already set is still allowed; it is only traced as an
            // error and the new value is applied.
            if (_baseLicense != BaseLicenses.None)
            {
                Trace.TraceError("Base license change from " + _baseLicense + " to " + license);
            }

            _baseLicense = license;
            // ModuleSelectionEnabled is computed from _baseLicense, so it is notified together
            // with BaseLicense.
            RaisePropertyChanged("ModuleSelectionEnabled");
            RaisePropertyChanged("BaseLicense");

            Trace.TraceInformation("Base license " + license + " enabled.");
        }

        public void EnableModule(Module module)
        {
            // Enabling an already enabled module is a no-op: no duplicate entry, no notification,
            // no trace.
            if (_modules.Contains(module)) return;
            _modules.Add(module);
            // The property name comes from the enum name, so Module.Hydro notifies "HydroModule",
            // which matches the HydroModule property.
            RaisePropertyChanged(module + "Module");

            Trace.TraceInformation("Licensing: module " + module + " enabled.");
        }

        public void DisableModule(Module module)
        {
            // Disabling a module that is not enabled does nothing, so the notification and trace
            // fire only on a real change.
            if (!_modules.Contains(module)) return;
            _modules.Remove(module);
            RaisePropertyChanged(module + "Module");

            Trace.TraceInformation("Licensing: module " + module + " disabled.");
        }
        #endregion

        #region Public Properties

        public BaseLicenses BaseLicense
        {
            get { return _baseLicense; }
        }

        public bool BiomassModule
        {
            get { return Enabled(Module.Biomass); }
        }
        public bool HydroModule
        {
            get { return Enabled(Module.Hydro); }
        }
        public bool HydrogenModule
        {
            get { return Enabled(Module.Hydrogen); }
        }
        public bool AdvancedLoadModule
        {
            get { return Enabled(Module.AdvancedLoad); }
        }
        public bool AdvancedGridModule
        {
            get { return Enabled(Module.AdvancedGrid); }
        }
        public bool CombinedHeatPowerModule
        {
            get { return Enabled(Module.CombinedHeatPower); }
        }
        public bool ProprietaryModule
        {
            get { return Enabled(Module.Proprietary); }
        }
        public bool AdvancedStorageModule
        {
            get { return Enabled(Module.AdvancedStorage); }
        }
        public bool MultiYearModule
        {
            get { return Enabled(Module.MultiYear); }
        }
        public bool MatlabLinkModule
        {
            get { return Enabled(Module.MatlabLink); }
        }
        public bool SdkModule
        {
            get { return Enabled(Module.Sdk); }
        }
        public bool LibrarianModule
        {
            get { return Enabled(Module.Librarian); }
        }
        public bool PeakShaving
        {
            get { return Enabled(Module.PeakShaving); }
        }

        /// <summary>
        /// True only for the Evaluation and Training licenses; every other license, including None,
        /// gives false.
        /// </summary>
        public bool ModuleSelectionEnabled
        {
            get { return _baseLicense == BaseLicenses.Evaluation || _baseLicense == BaseLicenses.Training; }
        }

        public string Watermark
        {
            get
            {
                // The unit-test check comes before the license switch, so tests always see the
                // fixed text whatever license is set.
                if (UnitTestDetector.IsInUnitTest) return "Unit Test";
                // Reads the license from the shared StaticBrinotiaBase instance, not from this
                // object, so a separate ModuleManager instance does not change the watermark.
                switch (StaticBrinotiaBase.ModuleManager.BaseLicense)
                {
                    case BaseLicenses.Academic:
                        return "For Academic Use";
                    case BaseLicenses.Student:
                        return "For Student Use";
                    case BaseLicenses.Training:
                        return "For BRINOTIA Pro Training";
                    case BaseLicenses.Evaluation:
                        return "For Evaluation Use";
                    // Every license without its own case, such as None, Pro or Grid, shows no
                    // watermark.
                    default:
                        return string.Empty;
                }
            }
        }
        public bool FrontOfTheMeter
        {
            get { return Enabled(Module.FrontOfTheMeter); }
        }
        #endregion
    }
}
