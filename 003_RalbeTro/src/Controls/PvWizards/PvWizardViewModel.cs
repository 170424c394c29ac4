/*
 * Builds the three-step PV import wizard (introduction, data import, finish) for a HelioScope or
 * PVsyst source and opens it in a wizard window. The finish step is given the data step so it can
 * read the imported series.
 */
using RalbeTro.Controls.PvWizards.Step;
using RalbeTro.Controls.Wizard;
using BelviNia.Utils;
using JalleTro;

namespace RalbeTro.Controls.PvWizards
{
	public class PvWizardViewModel : ViewModelBase
	{
		public enum PvWizardType
		{
			HelioScope,
			PvSyst
		}

		/// <summary>
		/// Private, so instances are made only through StartWizard, which also creates the window.
		/// </summary>
		private PvWizardViewModel(PvWizardType wizard, System.Action<bool> block)
		{
			Introduction = new PvIntroStepViewModel(wizard);
			Data = new PvDataStepViewModel(wizard);
			Complete = new PvCompleteStepViewModel(wizard, Data);

			Wizard = new WizardViewModel(block, false, new[] { new WizardViewModel.Step("Introduction", Introduction),
				new WizardViewModel.Step("Import PV Power Data", Data),
				new WizardViewModel.Step("Finish", Complete) });
		}

		public static void StartWizard(PvWizardType wizard, System.Action<bool> block)
		{
			var model = new PvWizardViewModel(wizard, block);
			var w = new BrinotiaWizardWindow
			{
				DataContext = model,
				Owner = System.Windows.Application.Current?.MainWindow
			};

			// Under unit tests the model and window are still built, but the window is not shown.
			if (UnitTestDetector.IsInUnitTest)
			{
				return;
			}

			w.Show();
		}

		public WizardViewModel Wizard { get; }
		public PvIntroStepViewModel Introduction { get; }
		public PvDataStepViewModel Data { get; }
		public PvCompleteStepViewModel Complete { get; }
	}
}
