/*
 * Holds the generator page of the wizard: whether a generator is wanted, and its size, cost and
 * fuel cost. Setting the choice raises change notices for the display text and flags derived from
 * it. Each numeric setter stores the value and then files a 0 to 1000000 range check under its
 * property name. The constructor goes through the setters, so the defaults are checked when the
 * model is created. ReadyForNext is always true; WizardViewModel decides whether Next advances
 * from HasErrors after calling Validate.
 */
using System;
using Wizards;
using BelviNia.Model;
using BelviNia.Utils;
using RalbeTro.Properties;

namespace RalbeTro.Controls.Wizard.Step {
    public class GeneratorStepViewModel : WizardStepViewModel {
        private WizardBase.UseGeneratorChoices _useGeneratorChoice;
        private decimal _generatorSize;
        private decimal _generatorCost;
        private decimal _fuelCost;

        public GeneratorStepViewModel() {
            UseGeneratorChoice = WizardBase.UseGeneratorChoices.MightWantOne;
            GeneratorSize = 5;
            GeneratorCost = 500;
            FuelCost = 1;
        }

        public WizardBase.UseGeneratorChoices UseGeneratorChoice {
            get { return _useGeneratorChoice; }
            set {
                // Dependent notices fire only when Set reports that the choice changed. The three
                // derived members have no backing fields and recompute from the choice on each
                // read.
                if(Set(ref _useGeneratorChoice, value)) {
                    RaisePropertyChanged(nameof(UseGeneratorChoiceText));
                    RaisePropertyChanged(nameof(HasGenerator));
                    RaisePropertyChanged(nameof(HasExistingGenerator));
                }
            }
        }

        public decimal GeneratorSize {
            get { return _generatorSize; }
            set {
                // Set's result is ignored, so the range check runs on every assignment, even an
                // unchanged one. GeneratorCost and FuelCost follow the same pattern.
                Set(ref _generatorSize, value);
                SetErrors(ValidationUtils.CheckMinMaxStrict(_generatorSize, 0, 1000000, Resources.GeneratorStepViewModel_GeneratorSize), nameof(GeneratorSize));
            }
        }

        public decimal GeneratorCost {
            get { return _generatorCost; }
            set {
                Set(ref _generatorCost, value);
                SetErrors(ValidationUtils.CheckMinMaxStrict(_generatorCost, 0, 1000000, Resources.GeneratorStepViewModel_GeneratorCost), nameof(GeneratorCost));
            }
        }

        public decimal FuelCost {
            get { return _fuelCost; }
            set {
                Set(ref _fuelCost, value);
                SetErrors(ValidationUtils.CheckMinMaxStrict(_fuelCost, 0, 1000000, Resources.GeneratorStepViewModel_FuelCost), nameof(FuelCost));
            }
        }

        /// <summary>
        /// Every choice except NoGenerator counts as having a generator, including the default
        /// MightWantOne. HasExistingGenerator is true only for ExistingGenerator.
        /// </summary>
        public bool HasGenerator => UseGeneratorChoice != WizardBase.UseGeneratorChoices.NoGenerator;
        public bool HasExistingGenerator => UseGeneratorChoice == WizardBase.UseGeneratorChoices.ExistingGenerator;

        public string UseGeneratorChoiceText {
            get {
                switch(UseGeneratorChoice) {
                    case WizardBase.UseGeneratorChoices.MightWantOne:
                        return Resources.GeneratorStepViewModel_UseGeneratorChoiceText_I_might_want_a_generator;
                    case WizardBase.UseGeneratorChoices.NoGenerator:
                        return Resources.GeneratorStepViewModel_UseGeneratorChoiceText_I_do_not_want_a_generator;
                    case WizardBase.UseGeneratorChoices.DefinitelyWantOne:
                        return Resources.GeneratorStepViewModel_UseGeneratorChoiceText_I_definitely_want_a_generator;
                    case WizardBase.UseGeneratorChoices.ExistingGenerator:
                        return Resources.GeneratorStepViewModel_UseGeneratorChoiceText_I_already_have_an_existing_generator;
                    default:
                        // Reached only for a value outside the four named choices, such as an
                        // integer cast to the enum.
                        throw new InvalidOperationException();
                }
            }
        }

        public override bool ReadyForNext => true;
    }
}
