/*
 * Drives a linear wizard over an ordered list of step models, tracking which step is shown and the
 * highest step reached. The Back, Next, Select, Finish and Cancel commands act on CurrentStep,
 * whose setter re-raises every member derived from it. Moving forward requires the current step to
 * have no errors after its Validate hook runs. CompletedStep caps where breadcrumbs can jump. The
 * block callback gets true on construction and false only from Cancel.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using JalleTro;
using Wizards;

namespace RalbeTro.Controls.Wizard {
    public class WizardViewModel : ViewModelBase {
        private int _currentStep;
        private bool _showCalculate;
        private IList<Step> _steps;

        private int CompletedStep { get; set; }
        private Action<bool> BlockAction { get; }

        /// <summary>
        /// Steps must be assigned first because IsLastStep and CurrentStepModel index into it.
        /// CurrentStep = 0 equals the field's default, so Set reports no change and no notices fire
        /// here.
        /// </summary>
        public WizardViewModel(Action<bool> blockAction, bool showCalculate, IList<Step> steps) {
            Steps = steps;
            _showCalculate = showCalculate;
            CurrentStep = 0;
            CompletedStep = 0;

            BackCommand = new RelayCommand(Back, "Wizard Back");
            NextCommand = new RelayCommand(Next, "Wizard Next");
            // The command parameter is unboxed straight to int, so the view must pass an int
            // index.
            SelectCommand = new RelayCommand(step => Select((int)step), "Wizard Select");
            FinishCommand = new RelayCommand(w => Finish(w as Window), "Wizard Finish");
            CancelCommand = new RelayCommand(w => Cancel(w as Window), "Wizard Cancel");

            BlockAction = blockAction;

            BlockAction(true);
            PropertyChanged += WizardViewModel_PropertyChanged;
        }

        /// <summary>
        /// Replacing the Steps list invalidates every breadcrumb, since the breadcrumbs are built
        /// from it.
        /// </summary>
        private void WizardViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e) {
            if(e.PropertyName == nameof(Steps))
                RaisePropertyChanged(nameof(BreadCrumbs));
        }

        public ICommand BackCommand { get; private set; }
        public ICommand NextCommand { get; private set; }
        public ICommand SelectCommand { get; private set; }
        public ICommand FinishCommand { get; private set; }
        public ICommand CancelCommand { get; private set; }

        public IList<Step> Steps {
            get { return _steps; }
            set {
                Set(ref _steps, value);
            }
        }

        public bool ShowCalculate => IsLastStep && _showCalculate;
        public bool ShowDone => IsLastStep && !_showCalculate;
        public bool ShowNext => !IsLastStep;

        public bool IsFirstStep => CurrentStep == 0;
        public bool IsLastStep => CurrentStep == Steps.Count - 1;

        public WizardStepViewModel CurrentStepModel => Steps[CurrentStep].Model;

        public IList<BreadCrumb> BreadCrumbs {
            get {
                // A new list is built on every read, and each crumb reads live state through this
                // model. Raising BreadCrumbs is therefore enough to refresh all their flags.
                return Steps.Select((x, ix) => new BreadCrumb(x.Name, ix, this)).ToList();
            }
        }

        public IList<string> Errors {
            get { return CurrentStepModel.GetAllErrors().Cast<string>().OrderBy(x => x.Length).ToList(); }
        }

        int CurrentStep {
            get { return _currentStep; }
            set {
                if(Set(ref _currentStep, value)) {
                    RaisePropertyChanged(nameof(IsLastStep));
                    RaisePropertyChanged(nameof(IsFirstStep));
                    RaisePropertyChanged(nameof(CurrentStepModel));
                    RaisePropertyChanged(nameof(BreadCrumbs));
                    RaisePropertyChanged(nameof(Errors));
                    RaisePropertyChanged(nameof(ShowCalculate));
                    RaisePropertyChanged(nameof(ShowDone));
                    RaisePropertyChanged(nameof(ShowNext));
                }
            }
        }

        /// <summary>
        /// Example with CompletedStep 2 and CurrentStep 1: selecting 0 moves back without
        /// validating. Selecting 2 validates step 1 and then moves. Selecting 3 validates but is
        /// then ignored, because it is past CompletedStep.
        /// </summary>
        void Select(int step) {
            if(step > CurrentStep) {
                if(!Validate()) return;
            }

            if(0 <= step && step <= CompletedStep) {
                CurrentStep = step;
            }
        }

        void Back() {
            if(!IsFirstStep) {
                --CurrentStep;
            }
        }

        void Next() {
            if(!Validate()) {
                // After a failed Next, later error changes on this step refresh the breadcrumbs
                // and error list without another Next.
                CurrentStepModel.ErrorsChanged += (sender, args) => {
                    RaisePropertyChanged(nameof(BreadCrumbs));
                    RaisePropertyChanged(nameof(Errors));
                };
                return;
            }

            if(!IsLastStep) {
                ++CurrentStep;
            }

            // CompletedStep holds the highest index reached. From step 2 with CompletedStep 1,
            // Next sets both to 3. On the last step, Next only validates.
            CompletedStep = Math.Max(CompletedStep, CurrentStep);
        }

        /// <summary>
        /// Calls Finish only if the current model implements IFinishStep, then closes the window
        /// passed as the command parameter, if any.
        /// </summary>
        void Finish(Window window) {
            (Steps[CurrentStep].Model as IFinishStep)?.Finish();
            window?.Close();
        }

        /// <summary>
        /// Shared by Next and forward Select. BreadCrumbs and Errors are re-raised even on success
        /// so the validity flags redraw.
        /// </summary>
        bool Validate() {
            CurrentStepModel.Validate();
            RaisePropertyChanged(nameof(BreadCrumbs));
            RaisePropertyChanged(nameof(Errors));
            return !CurrentStepModel.HasErrors;
        }

        void Cancel(Window window) {
            BlockAction(false);
            window?.Close();
        }

        public class Step : ViewModelBase {
            public string Name { get; }
            public WizardStepViewModel Model { get; }

            public Step(string name, WizardStepViewModel model) {
                Name = name; 
                Model = model;
            }
        }

        public class BreadCrumb : ViewModelBase {
            public string Label { get; }
            public int Index { get; }
            private WizardViewModel Model { get; }

            public BreadCrumb(string label, int index, WizardViewModel model) {
                Label = label;
                Index = index;
                Model = model;
            }

            public bool IsCurrent => Index == Model.CurrentStep;
            public bool IsCompleted => Index <= Model.CompletedStep;
            public bool IsNew => Index > Model.CompletedStep;
            public bool IsFirst => Index == 0;
            public bool IsLast => Index == Model.Steps.Count - 1;
            public bool IsCenteredLabels => Model.Steps.Count < 3;
            /// <summary>
            /// Steps past CompletedStep count as valid because they have not been reached. Reached
            /// steps are valid when their model has no errors.
            /// </summary>
            public bool IsValid => IsNew || !Model.Steps[Index].Model.HasErrors;
        }
    }

}
