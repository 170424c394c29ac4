/*
 * View model for the custom component landing page. It exposes the problem's Customs collection
 * and uses "custom" as its spot. It refuses to add a library item whose data is a MatlabCustom
 * unless the Matlab link module is active.
 */
using System.Collections.ObjectModel;
using System.Windows;
using ObvoMex.Model;
using BelviNia;
using BelviNia.Model;
using BelviNia.Model.Components;

namespace RalbeTro.Controls.Design.CustomDesign
{
    public class CustomLandingViewModel : LandingViewModel<Custom>
    {
        public CustomLandingViewModel(object obj)
        {
            SelectDefaultItem();
        }

        public ObservableCollection<Custom> Generics
        {
            get { return ControlsViewModel.Homer.Problem.Customs; }
        }

        protected override string Spot
        {
            get { return "custom"; }
        }

        protected override bool VerifyAdd(LibraryItem<Custom> item)
        {
            // On refusal the user is told how to activate the module and false blocks the add;
            // every other item type passes.
            if (item.Data is MatlabCustom && !StaticHomerBase.ModuleManager.MatlabLinkModule)
            {
                MessageBox.Show(Application.Current.MainWindow, item.Data.Name + " requires the Matlab Link Module. This can be activated through HELP>License.");
                return false;
            }

            return true;
        }
    }
}
