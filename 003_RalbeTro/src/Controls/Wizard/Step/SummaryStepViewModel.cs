/*
 * Last step of the main system wizard: it holds the earlier step view models so their values can
 * be reviewed, and on Finish it turns them into a project problem. Finish builds a
 * Wizards.HomerWizard from the steps, downloads locale data behind a progress dialog, and sets up
 * the problem. When both succeed it installs the problem as the current one and calls the
 * calculation callback with "wizard"; otherwise it shows a message about downloading resources.
 */
using System.Windows;
using BelviNia.Model;
using RalbeTro.Utils;
using Wizards;

namespace RalbeTro.Controls.Wizard.Step
{
    public class SummaryStepViewModel : WizardStepViewModel, IFinishStep
    {
        public SummaryStepViewModel(
            ProjectStepViewModel project,
            LoadStepViewModel load,
            GridStepViewModel grid,
            GeneratorStepViewModel generator,
            RenewableStepViewModel renewable,
            StorageStepViewModel storage,
            System.Action<string> calculateAction)
        {
            Project = project;
            Load = load;
            Grid = grid;
            Generator = generator;
            Renewable = renewable;
            Storage = storage;
            CalculateAction = calculateAction;
        }

        public ProjectStepViewModel Project { get; }
        public LoadStepViewModel Load { get; }
        public GridStepViewModel Grid { get; }
        public GeneratorStepViewModel Generator { get; }
        public RenewableStepViewModel Renewable { get; }
        public StorageStepViewModel Storage { get; }
        public bool SensitivityCases { get; set; }

        private System.Action<string> CalculateAction { get; }

        /// <summary>
        /// Because Finish is async void, it returns to its caller at the first await, and the
        /// remaining steps run later as continuations.
        /// </summary>
        public async void Finish()
        {
            var progress = new ProgressDialog
            {
                Label = "Downloading Resources...",
                IsCancellable = false,
                IsIndeterminate = false
            };

            // The dialog gets the main window as its owner only while that window is visible.
            if (Application.Current.MainWindow.IsVisible)
            {
                progress.Owner = Application.Current.MainWindow;
            }

            var wm = CreateWizardModel();
            var gotResources = await progress.Execute(wm.CacheLocaleData);

            // Problem setup runs whether or not the download succeeded; the result is used only
            // when gotResources is true and a problem came back.
            var prob = await wm.SetupProblemAsync();
            if (gotResources && prob != null)
            {
                ControlsViewModel.Homer.Problem = prob.Problem;
                CalculateAction("wizard");
            }
            else
            {
                MessageBox.Show(Application.Current.MainWindow,
                    "There was a problem automatically downloading your resources from the Internet. Please check your Internet connection and try again.");
            }
        }

        /// <summary>
        /// Copies every step value into a new wizard model one property at a time, so a field added
        /// to a step reaches the problem only if it is also copied here.
        /// </summary>
        private Wizards.HomerWizard CreateWizardModel()
        {
            var wm = new Wizards.HomerWizard("");

            // SensitivityCases is the only input that belongs to this step itself.
            wm.UseSensitivity = SensitivityCases;
            wm.Title = Project.Title;
            wm.DiscountRate = Project.DiscountRate;
            wm.Locale = Project.Locale;

            wm.AnnualAverageLoad = Load.AnnualAverageLoad;
            wm.PeakMonth = Load.PeakMonth;
            wm.DefaultProfile = Load.DefaultProfile;

            wm.GridPurchase = Grid.GridPurchase;
            wm.PurchasePrice = Grid.PurchasePrice;
            wm.SaleChoice = Grid.SaleChoice;
            wm.SalePrice = Grid.SalePrice;

            wm.UseGeneratorChoice = Generator.UseGeneratorChoice;
            wm.GeneratorSize = Generator.GeneratorSize;
            wm.GeneratorCost = Generator.GeneratorCost;
            wm.FuelCost = Generator.FuelCost;

            wm.UsePv = Renewable.UsePv;
            wm.PvCost = Renewable.PvCost;
            wm.UseWindTurbine = Renewable.UseWindTurbine;
            wm.SelectedWindTurbine = Renewable.SelectedWindTurbine;
            wm.WindTurbineCost = Renewable.WindTurbineCost;
            wm.UseBattery = Storage.UseBattery;
            wm.SelectedBattery = Storage.SelectedBattery;
            wm.BatteryCost = Storage.BatteryCost;
            return wm;
        }

        public override bool ReadyForNext => true;
    }
}
