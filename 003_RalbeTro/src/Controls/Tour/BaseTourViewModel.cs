/*
 * View model for a guided tour over a fixed list of steps, exposing the current step and first and
 * last flags for binding. StartTour resets to the first step and shows the tour, the forward and
 * back commands move the index within bounds, and EndTour hides it. The derived properties are
 * computed on read, so each change raises notifications for them. Telemetry records a start and,
 * only when ending on the last step, a finish.
 */
using JalleTro;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using BelviNia.Model;
namespace RalbeTro.Controls.Tour
{
    public class BaseTourViewModel : ViewModelBase
    {
        public BaseTourViewModel(IEnumerable<TourStep> steps)
        {
            Steps.AddRange(steps);

            CurrentStepIndex = 0;

            StartCommand = new RelayCommand(StartTour, "TOUR Start");
            EndCommand = new RelayCommand(EndTour, "TOUR End");
            GoForwardCommand = new RelayCommand(GoForward, "TOUR GoForward");
            GoBackCommand = new RelayCommand(GoBack, "TOUR BackGo");
        }

        public bool ShowTour { get; private set; }
        public TourStep CurrentStep
        {
            // Null while the tour is hidden, and also with an empty step list, where index 0 is
            // not below Count 0.
            get {
                if (!ShowTour)
                    return null;
                if (CurrentStepIndex >= Steps.Count)
                    return null;
                    return Steps[CurrentStepIndex];
            } }
        public bool IsFirstStep
        {
            get { return CurrentStepIndex == 0; }
        }
        public bool IsLastStep
        {
            // With an empty list Count - 1 is -1, so this is false at index 0 while IsFirstStep is
            // true.
            get { return CurrentStepIndex == Steps.Count - 1; }
        }

        public ICommand StartCommand { get; private set; }
        public ICommand EndCommand { get; private set; }
        public ICommand GoForwardCommand { get; private set; }
        public ICommand GoBackCommand { get; private set; }

        private List<TourStep> Steps { get; } = new List<TourStep>();
        private int CurrentStepIndex { get; set; }

        private void GoForward()
        {
            // Keeps the index within 0 to Count - 1; on the last step the call only re-raises
            // notifications.
            if (CurrentStepIndex < Steps.Count - 1)
                CurrentStepIndex++;

            RaisePropertyChanged(nameof(CurrentStep));
            RaisePropertyChanged(nameof(IsFirstStep));
            RaisePropertyChanged(nameof(IsLastStep));
        }

        private void GoBack()
        {
            if (CurrentStepIndex > 0)
                CurrentStepIndex--;

            RaisePropertyChanged(nameof(CurrentStep));
            RaisePropertyChanged(nameof(IsFirstStep));
            RaisePropertyChanged(nameof(IsLastStep));
        }

        public void StartTour()
        {
            StaticBrinotiaBase.TelemetryClient.TrackEvent("TourStarted");
            // A restart always begins at step 0, whatever step the previous run ended on.
            CurrentStepIndex = 0;
            ShowTour = true;

            RaisePropertyChanged(nameof(ShowTour));
            RaisePropertyChanged(nameof(CurrentStep));
            RaisePropertyChanged(nameof(IsFirstStep));
            RaisePropertyChanged(nameof(IsLastStep));
        }

        public void EndTour()
        {
            // Ending from any step but the last hides the tour without the finish event.
            if (IsLastStep)
                StaticBrinotiaBase.TelemetryClient.TrackEvent("TourFinished");

            ShowTour = false;

            RaisePropertyChanged(nameof( ShowTour));
            RaisePropertyChanged(nameof(CurrentStep));
        }
    }
}
