/*
 * Keeps the chart data for a running or finished optimization as NpcPoint pairs of iteration and
 * cost, plus its y range, x range and progress fields. The collection constructor mirrors a list
 * of doubles whose index is the iteration, and rebuilds Points on the application dispatcher
 * whenever that list changes. The parameterless constructor starts empty and is fed through
 * AddPoint, which keeps a sliding window of the latest 500 points. XMinimum and XMaximum are
 * computed from Points, so AddPoint raises their change notices itself.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using JalleTro;

namespace RalbeTro.Utils
{
    /// <summary>
    ///     View model to power AsyncEngine chart
    /// </summary>
    public class EngineGraphViewModel : ViewModelBase
    {
        private double _npcMaximum;
        private ObservableCollection<NpcPoint> _points;
        private decimal _percentComplete;
        private string _simulationNumber;
        private double _npcMinimum;

        /// <summary>
        ///     Create instance of EngineGraphViewModel that will power the running engine
        /// </summary>
        /// <param name="collection"></param>
        public EngineGraphViewModel(ObservableCollection<double> collection)
        {
            Points = new ObservableCollection<NpcPoint>();
            // The list index becomes the iteration, so skipped infinite entries leave gaps: [5,
            // +inf, 3] gives points (0,5) and (2,3).
            for (var i = 0; i < collection.Count; i++)
                if (!double.IsPositiveInfinity(collection[i]))
                {
                    Points.Add(new NpcPoint(i, collection[i]));
                    // NpcMaximum starts at 0 and only grows, so if every value is negative it
                    // stays 0.
                    NpcMaximum = Math.Max(NpcMaximum, collection[i]);
                }

            //Capture collection changes
            collection.CollectionChanged += (sender, args) =>
            {
                // BeginInvoke queues the rebuild so that the bound Points collection is changed on
                // the UI thread. The rebuild reads the list when it runs, not when the event
                // fired.
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, () =>
                {
                    // Each change rebuilds Points in full and does not use the event's details.
                    // NpcMaximum is not reset, so it keeps the highest value seen so far.
                    Points.Clear();
                    for (var i = 0; i < collection.Count; i++)
                        if (!double.IsPositiveInfinity(collection[i]))
                        {
                            var capturedIndex = i;
                            Points.Add(new NpcPoint(capturedIndex, collection[capturedIndex]));
                            NpcMaximum = Math.Max(NpcMaximum, collection[i]);
                        }
                });
            };
        }

        /// <summary>
        ///     Create EngineGraphViewModel that will hold final simulation result
        /// </summary>
        public EngineGraphViewModel()
        {
            // Starts empty, and points arrive one at a time through AddPoint.
            Points = new ObservableCollection<NpcPoint>();
        }

        /// <summary>
        ///     Add a point to the chart
        /// </summary>
        /// <param name="point">Point to be added</param>
        public void AddPoint(NpcPoint point)
        {
            NpcMaximum = Math.Max(NpcMaximum, point.Value);
            // NpcMinimum treats 0 as "not set yet", so zero costs are skipped and the first
            // nonzero cost replaces it. For example, values 7, 0, 4 give a minimum of 7 and then
            // 4.
            if (point.Value != 0)
                NpcMinimum = NpcMinimum == 0 ? point.Value : Math.Min(NpcMinimum, point.Value);
            Points.Add(point);
            RaisePropertyChanged(nameof(XMaximum));
            // When the 501st point is added, the oldest point is dropped, so the count stays at
            // 500 and the left edge of the axis moves forward.
            if (Points.Count > 500)
            {
                Points.RemoveAt(0);
                RaisePropertyChanged(nameof(XMinimum));
            }
        }
        
        public ObservableCollection<NpcPoint> Points
        {
            get => _points;
            private set => Set(ref _points, value);
        }

        public double NpcMaximum
        {
            get => _npcMaximum;
            set => Set(ref _npcMaximum, value);
        }
        
        public double NpcMinimum
        {
            get => _npcMinimum;
            set => Set(ref _npcMinimum, value);
        }

        /// <summary>
        /// With no points the x range defaults to 0..1, so the axis never has zero width.
        /// </summary>
        public double XMinimum => _points.IsEmpty() ? 0 : _points[0].Iteration;

        public double XMaximum => _points.IsEmpty() ? 1 : _points.Last().Iteration;

        public decimal PercentComplete
        {
            get => _percentComplete;
            set => Set(ref _percentComplete, value);
        }

        public string SimulationNumber
        {
            get => _simulationNumber;
            set => Set(ref _simulationNumber, value);
        }

        public string CaseDescription
        {
            get => _caseDescription;
            set => Set(ref _caseDescription, value);
        }

        public string CaseDescriptionTip
        {
            get => _caseDescriptionTip;
            set => Set(ref _caseDescriptionTip, value);
        }

        public bool Complete
        {
            get => _complete;
            set => Set(ref _complete, value);
        }

        private string _caseDescription;
        private string _caseDescriptionTip;
        private bool _complete;
    }

    /// <summary>
    ///     View model for simulation waiting view
    /// </summary>
    public class GraphWaitViewModel : ViewModelBase
    {
    }

    /// <summary>
    ///     Metaheuristic point
    /// </summary>
    public class NpcPoint
    {
        /// <summary>
        ///     Create Metaheuristic point to be drawn on the chart
        /// </summary>
        /// <param name="iteration">Current iteration point is in</param>
        /// <param name="value">NPC cost value</param>
        public NpcPoint(int iteration, double value)
        {
            Iteration = iteration;
            Value = value;
        }

        public int Iteration { get; }

        public double Value { get; }
    }
}
