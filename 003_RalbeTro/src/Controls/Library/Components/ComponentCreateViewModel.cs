/*
 * Maps a library item to the editing view model for its component kind, and provides the commands
 * shared by component editors for the id, the modified date and the product image. The non-generic
 * base holds the commands and the read-only flag so that views can bind without knowing the
 * component type. The generic subclass creates the commands in its constructor. Each command acts
 * on the abstract Component property as it is when the command runs, so a subclass must supply a
 * non-null component before any command is invoked.
 */
using System;
using System.Windows.Input;
using BelviNia.Model;
using JalleTro;
using BelviNia.Model.Components.Storage;
using ObvoMex.Model;
using BelviNia.Model.Components;
using Microsoft.Win32;

using System.IO;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Globalization;
using BelviNia.Model.Incentives;
using RalbeTro.Controls.Library.Resources;
using BelviNia.Model.Components.Utility;
using BelviNia.Model.Components.ElectricVehicle;
using ContractedRevenueStream = BelviNia.Model.RevenueStreams.Contracted.ContractedRevenueStream;
using BelviNia.Model.RevenueStreams.Energy;
using BelviNia.Model.RevenueStreams.Capacity;
using BelviNia.Model.RevenueStreams.Regulation;
using RalbeTro.Utils;

namespace RalbeTro.Controls.Library.Components
{
    public abstract class ComponentCreateViewModel : ViewModelBase
    {
        public abstract bool AcOrDc { get; }

        /// <summary>
        /// Tests the item against each supported kind in a fixed order, and the first match wins.
        /// Storage, wind turbine, generator, PV, converter and incentive editors receive the ro
        /// flag. The demand response, utility, EV charger, contracted revenue, energy, capacity and
        /// regulation market editors are built from the item's Data alone and get no ro value.
        /// Incentive and all later kinds are passed item.Data instead of the library item itself.
        /// </summary>
        public static ComponentCreateViewModel Create(ILibraryItem modelObject, bool ro)
        {
            if(modelObject is ILibraryItem<BelviNia.Model.Components.Storage.Storage> storage)
                return new StorageComponentCreateViewModel(storage, ro);

            if (modelObject is ILibraryItem<WindTurbine> wind)
                return new WindTurbineComponentCreateViewModel(wind, ro);

            if (modelObject is ILibraryItem<Generator> genny)
                return new GeneratorComponentCreateViewModel(genny, ro);

            if (modelObject is ILibraryItem<PV> pv)
                return new PvComponentCreateViewModel(pv, ro);

            if (modelObject is ILibraryItem<Converter> conv)
                return new ConverterComponentCreateViewModel(conv, ro);

            if (modelObject is ILibraryItem<Incentive> incentive)
                return new IncentiveViewModel(incentive.Data, ro);

            if (modelObject is ILibraryItem<DemandResponseProgram> demandResponse)
                return new DemandResponseCreateViewModel(demandResponse.Data);

            if (modelObject is ILibraryItem<Utility> utility)
                return new UtilityComponentCreateViewModel(utility.Data);

            if (modelObject is ILibraryItem<EvCharger> evCharger)
                return new EvChargerCreateViewModel(evCharger.Data);

            if (modelObject is ILibraryItem<ContractedRevenueStream> contracted)
                return new ContractedRevenueStreamCreateViewModel(contracted.Data);

            if (modelObject is ILibraryItem<EnergyMarket> energy)
                return new EnergyMarketCreateViewModel(energy.Data);

            if (modelObject is ILibraryItem<CapacityMarket> capacity)
                return new CapacityMarketCreateViewModel(capacity.Data);

            if (modelObject is ILibraryItem<RegulationMarket> regulation)
                return new RegulationMarketCreateViewModel(regulation.Data);

            // Reached only when no kind matched; the message names the runtime type of the item.
            throw new ArgumentException(String.Format("Unknown item type {0}", modelObject.GetType()));
        }

        public ICommand ImportImageCommand { get; protected set; }
        public ICommand ClearImageCommand { get; protected set; }
        public ICommand NewIdCommand { get; protected set; }
        public ICommand NewDateCommand { get; protected set; }

        public bool ReadOnly { get; protected set; }
    }

    public abstract class ComponentCreateViewModel<T> : ComponentCreateViewModel where T: Component
    {
        /// <summary>
        /// Each RelayCommand is given a label string along with its handler; the handlers are the
        /// private methods below.
        /// </summary>
        protected ComponentCreateViewModel()
        {
            ImportImageCommand     = new RelayCommand(ImportImage, "CVM import");
            NewIdCommand           = new RelayCommand(NewId, "CVM New ID");
            NewDateCommand         = new RelayCommand(NewDate, "CVM New Date");
            ClearImageCommand      = new RelayCommand(ClearImage, "CVM Clear Image");
        }

        void NewId()
        {
            // A fresh GUID replaces the existing Id, so the edited component no longer shares its
            // identity with the item it was copied from.
            Component.Id = Guid.NewGuid();
        }

        void NewDate()
        {
            // DateTime.Now is local time, not UTC.
            Component.Modified = DateTime.Now;
        }

        void ClearImage()
        {
            Component.ProductImage = null;
        }

        /// <summary>
        /// Lets the user pick a file, decodes its first image frame, and stores it as a byte array
        /// in ProductImage. If the dialog is cancelled or no file is chosen, nothing changes. Any
        /// failure while opening, decoding or converting leaves the current image in place and
        /// shows the error message.
        /// </summary>
        void ImportImage()
        {
            var openFileDialog = new OpenFileDialog { Title = Properties.Resources.CreateViewModel_ImportImage_Open_Image_File, Filter = "Image Files (*.*)|*.*", DefaultExt = ".*" };
            // The dialog's return value is ignored; a cancel is detected by the empty FileName
            // checked below.
            openFileDialog.ShowDialog();
            if (string.IsNullOrWhiteSpace(openFileDialog.FileName))
                return;

            try
            {
                using (Stream file = File.Open(openFileDialog.FileName, FileMode.Open, FileAccess.Read))
                {
                    // With BitmapCacheOption.OnLoad the whole image is read immediately, so the
                    // frame stays usable after the using block closes the file.
                    BitmapDecoder bd = BitmapDecoder.Create(file, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
                    var converter = new Utils.ImageConverter();
                    // The "as" cast yields null if the converter returns anything other than
                    // byte[], which would clear the image.
                    Component.ProductImage = converter.ConvertBack(bd.Frames[0], typeof(byte[]), null, CultureInfo.InvariantCulture) as byte[];
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(Properties.Resources.CreateViewModel_ImportImage_Image_read_failed__ + e.Message);
            }
        }

        public abstract T Component { get; }
    }
}
