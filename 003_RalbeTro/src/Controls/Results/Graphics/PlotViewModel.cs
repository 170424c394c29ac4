using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using SolsaTia.Model.Utils;
using RalbeTro.Utils.Screenshot;
using BelviNia.Model;
using BelviNia.Model.Results;
using JalleTro;
using Microsoft.Win32;

namespace RalbeTro.Controls.Results.Graphics
{
    public abstract class PlotViewModel : ViewModelBase
    {
        /// <summary>
        /// Starts empty so a binding shows no message until SetPlotError runs.
        /// </summary>
        private string _plotErrorMessage = "";
        private bool _hasPlotError;

        /// <summary>
        /// Protected fields rather than constants, so a subclass may replace the text; the
        /// sensitivity and optimization invalid-selection messages are the same string.
        /// </summary>
        protected string ErrorSensitivityNotEnoughVariables = "There are not enough sensitivity variables.";
        protected string ErrorSensitivityInvalidSelection = "Incorrect axis selection.";
        protected string ErrorOptimizationNotEnoughVariables = "There are not enough optimization variables.";
        protected string ErrorOptimizationInvalidSelection = "Incorrect axis selection.";
        protected string ErrorNoData = "There is no data for selection.";

        /// <summary>axisN of a plot whose sensitivity variables go on the x axis only.</summary>
        protected const int QuantitiesWhichCanBePlottedWithXAxis = 1;

        /// <summary>axisN of a plot whose sensitivity variables go on the x and y axes.</summary>
        protected const int QuantitiesWhichCanBePlottedWithXAxisAndYAxis = 2;

        /// <summary>
        /// axisN is how many axes the selector may assign (see the constants above) and is passed
        /// straight to the selector.
        /// </summary>
        protected PlotViewModel(SolviVelblem problem, HomerResults results, int axisN, string name)
        {
            Problem = problem;
            Results = results;
            AxisN = axisN;
            Name = name;

            var dims = HyperCube.GetDimensions(problem);

            SelectorViewModel = new SensitivitySelectorViewModel(dims, AxisN);
            // Any selection change triggers a full redraw; no diffing is done.
            SelectorViewModel.SelectionChanged += (sender, args) => Update();

            // A null problem gives an empty list instead of calling Collect.
            ResultVariables = Problem == null ? Enumerable.Empty<ResultVariable>() : ResultVariable.Collect(Problem, "");
            NoneResultVariable = new ResultVariable { Name = "<none>", Path = null }.Yield();

            ExportImageCommand = new RelayCommand(ExportImage, "RG Export");
            ShowPropertiesCommand = new RelayCommand(ShowProperties, "RG Properties");
        }

        protected IEnumerable<ResultVariable> ResultVariables { get; }
        protected IEnumerable<ResultVariable> NoneResultVariable { get; }

        public ICommand ExportImageCommand { get; private set; }
        public ICommand ShowPropertiesCommand { get; private set; }

        public abstract string Id { get; }

        protected SolviVelblem Problem { get; }
        protected HomerResults Results { get; }
        private int AxisN { get; }
        public string Name { get; }
        public SensitivitySelectorViewModel SelectorViewModel { get; }

        /// <summary>
        /// Public entry point; the selector's SelectionChanged also lands here.
        /// </summary>
        public void Update()
        {
            Redraw();
        }

        protected abstract void Redraw();

        /// <summary>
        /// Does nothing unless a subclass overrides it; ShowPropertiesCommand calls it.
        /// </summary>
        protected virtual void ShowProperties() { }

        /// <summary>
        /// The screenshot is taken before the dialog opens; if ShowDialog returns false or null the
        /// bytes are dropped and nothing is written.
        /// </summary>
        private void ExportImage()
        {
            var data = ScreenshotService.TakeScreenshot(Id);
            var sfd = new SaveFileDialog
            {
                Filter = "Images|*.png",
                DefaultExt = ".png",
                AddExtension = true,
            };
            var result = sfd.ShowDialog();
            if (result != true)
            {
                return;
            }
            // The using block disposes the stream once the PNG bytes are written.
            using (var stream = sfd.OpenFile())
            {
                stream.Write(data, 0, data.Length);
            }
        }

        public string PlotErrorMessage
        {
            get => _plotErrorMessage;
            set => Set(ref _plotErrorMessage, value);
        }

        public bool HasPlotError
        {
            get => _hasPlotError;
            set => Set(ref _hasPlotError, value);
        }

        /// <summary>
        /// Sets flag and text together; ClearPlotError resets both, so the two stay in step.
        /// </summary>
        protected void SetPlotError(string message)
        {
            HasPlotError = true;
            PlotErrorMessage = message;
        }

        protected void ClearPlotError()
        {
            HasPlotError = false;
            PlotErrorMessage = "";
        }

        /// <summary>
        /// Only the two failing statuses map to text; Ok or any other value throws
        /// ArgumentException.
        /// </summary>
        protected string GetSensitivitySelectionErrorMessage(SensitivitySelectorViewModel.SelectionStatus status)
        {
            switch (status)
            {
                case SensitivitySelectorViewModel.SelectionStatus.NotEnoughVariables:
                    return ErrorSensitivityNotEnoughVariables;
                case SensitivitySelectorViewModel.SelectionStatus.InvalidSelection:
                    return ErrorSensitivityInvalidSelection;
                default:
                    throw new ArgumentException(nameof(status));
            }
        }

        protected string GetOptimizationSelectionErrorMessage(OptimizationSelectorViewModel.SelectionStatus status)
        {
            switch (status)
            {
                case OptimizationSelectorViewModel.SelectionStatus.NotEnoughVariables:
                    return ErrorOptimizationNotEnoughVariables;
                case OptimizationSelectorViewModel.SelectionStatus.InvalidSelection:
                    return ErrorOptimizationInvalidSelection;
                default:
                    throw new ArgumentException(nameof(status));
            }
        }

        /// <summary>
        /// The surface selector reuses the optimization messages.
        /// </summary>
        protected string GetOptimizationSurfaceSelectionErrorMessage(OptimizationSurfaceSelectorViewModel.SelectionStatus status)
        {
            switch (status)
            {
                case OptimizationSurfaceSelectorViewModel.SelectionStatus.NotEnoughVariables:
                    return ErrorOptimizationNotEnoughVariables;
                case OptimizationSurfaceSelectorViewModel.SelectionStatus.InvalidSelection:
                    return ErrorOptimizationInvalidSelection;
                default:
                    throw new ArgumentException(nameof(status));
            }
        }
    }
}
