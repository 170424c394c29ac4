/*
 * Holds the grid page: whether power is bought from the grid and at what price, and how surplus is
 * sold and at what price. The boolean and enum setters raise notices for their derived text and
 * flags only when Set reports a change. The price setters re-run a 0 to 1000000 range check on
 * every assignment and file the result under the property name. Defaults go through the setters,
 * so the 0.10 purchase price and 0.05 sale price are validated at construction.
 */
using System;
using Wizards;
using BelviNia.Model;
using BelviNia.Utils;
using RalbeTro.Properties;

namespace RalbeTro.Controls.Wizard.Step {
    public class GridStepViewModel : WizardStepViewModel {
        private bool _gridPurchase;
        private decimal _purchasePrice;
        private WizardBase.GridSalesChoices _saleChoice;
        private decimal _salePrice;

        public GridStepViewModel() {
            // If the field is already false, Set reports no change and GridPurchaseText is not
            // raised. The getter reads the field directly, so the text is still right on first
            // binding.
            GridPurchase = false;
            PurchasePrice = 0.10m;

            SaleChoice = WizardBase.GridSalesChoices.FeedIn;
            SalePrice = 0.05m;
        }

        public bool GridPurchase {
            get { return _gridPurchase; }
            set {
                if(Set(ref _gridPurchase, value)) {
                    RaisePropertyChanged(nameof(GridPurchaseText));
                }
            }
        }

        public decimal PurchasePrice {
            get { return _purchasePrice; }
            set {
                Set(ref _purchasePrice, value);
                SetErrors(ValidationUtils.CheckMinMaxStrict(_purchasePrice, 0, 1000000, Resources.GridStepViewModel_PurchasePrice), nameof(PurchasePrice));
            }
        }

        public WizardBase.GridSalesChoices SaleChoice {
            get { return _saleChoice; }
            set {
                // CanSell and NetMetering are computed from SaleChoice, so both must be re-raised
                // whenever it changes.
                if(Set(ref _saleChoice, value)) {
                    RaisePropertyChanged(nameof(SaleChoiceText));
                    RaisePropertyChanged(nameof(CanSell));
                    RaisePropertyChanged(nameof(NetMetering));
                }
            }
        }

        public decimal SalePrice {
            get { return _salePrice; }
            set {
                Set(ref _salePrice, value);
                SetErrors(ValidationUtils.CheckMinMaxStrict(_salePrice, 0, 1000000, Resources.GridStepViewModel_SalePrice), nameof(SalePrice));
            }
        }

        public string GridPurchaseText {
            get {
                return GridPurchase
                    ? Resources.GridStepViewModel_GridPurchaseText_A_grid_is_included_in_this_system
                    : Resources.GridStepViewModel_GridPurchaseText_No_grid_is_included_in_this_system;
            }
        }

        public bool CanSell => SaleChoice != WizardBase.GridSalesChoices.NoSales;

        /// <summary>
        /// MonthlyNetMetering gives CanSell true and NetMetering true. FeedIn gives CanSell true
        /// but NetMetering false. NoSales gives both false.
        /// </summary>
        public bool NetMetering => SaleChoice == WizardBase.GridSalesChoices.AnnualNetMetering || SaleChoice == WizardBase.GridSalesChoices.MonthlyNetMetering;

        public string SaleChoiceText {
            get {
                switch(SaleChoice) {
                    case WizardBase.GridSalesChoices.NoSales:
                        return Resources.GridStepViewModel_SaleChoiceText_None;
                    case WizardBase.GridSalesChoices.FeedIn:
                        return Resources.GridStepViewModel_SaleChoiceText_FeedIn;
                    case WizardBase.GridSalesChoices.MonthlyNetMetering:
                        return Resources.GridStepViewModel_SaleChoiceText_MonthlyNet;
                    case WizardBase.GridSalesChoices.AnnualNetMetering:
                        return Resources.GridStepViewModel_SaleChoiceText_AnnualNet;
                    default:
                        // Thrown only for a value outside the four named sale choices.
                        throw new InvalidOperationException();
                }
            }
        }

        public override bool ReadyForNext => true;
    }
}
