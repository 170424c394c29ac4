namespace RalbeTro.Controls.Results
{
   using System.Collections.Generic;
   using System.Linq;
   using SolsaTia.Model.Utils;
   using ObvoMex.Model;
   using BelviNia.Model;
   using BelviNia.Model.Results;
   using Utils;

   /// <summary>
   /// View model for the economics of 2 alternatives.
   /// </summary>
   public class CompareEconomicsViewModel : ControlsViewModel
   {
      private IList<ColumnDefinition> _resultColumns;
      private readonly OptimizationCase _currentCase;
      private OptimizationCase _selectedCase;
      private readonly SensitivityCase _selectedSensitivity;
      private bool _showOverallResults;
      private readonly CashFlow _currentFlow;
      private CashFlow _selectedFlow;
      private readonly SolviVelblem _problem;
      /// <summary>
      /// Gets the Flows (5 columns of data (year, nominal, discounted, discounted cumulative and nominal cumulative
      /// </summary>
      /// <value>
      /// The flows.
      /// </value>
      public IList<FlowItem> Flows { get; private set; }

      /// <summary>
      /// Initializes a new instance of the <see cref="CompareEconomicsViewModel"/> class.
      /// </summary>
      /// <param name="sensitivityCase">The sensitivity case.</param>
      /// <param name="currentOptimizationCase">The current optimization case.</param>
      /// <param name="baseOptimizatinCase">The base optimizatin case.</param>
      /// <param name="solviVelblem">The <see cref="SolviVelblem" /> to compare.</param>
      public CompareEconomicsViewModel(SensitivityCase sensitivityCase, OptimizationCase currentOptimizationCase, OptimizationCase baseOptimizatinCase, SolviVelblem solviVelblem)
      {
         this._problem = solviVelblem;
         this._selectedSensitivity = sensitivityCase;
         this._currentCase = currentOptimizationCase;
         // The current flow is computed once here and stays fixed for the life of the view model;
         // only the selected side is recomputed when the selection changes.
         this._currentFlow = this._currentCase.GetCashFlow(this._problem, LibraryServiceExtensions.ExtensionLibraryPathResolver);
         // InitFlows must run before SelectedCase is set, because the SelectedCase setter calls
         // UpdateFlows, which writes into the rows that InitFlows creates.
         this.InitFlows();
         // Assigning through the property rather than the field fills the selected columns of
         // every row; passing null leaves them at zero.
         this.SelectedCase = baseOptimizatinCase;
      }

      /// <summary>
      /// Gets the name of the view.
      /// </summary>
      /// <value>
      /// The name of the view.
      /// </value>
      [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate", Justification = "Presents a table of data")]
      [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1721:PropertyNamesShouldNotMatchGetMethods", Justification = "Presents a table of data")]
      public string Name
      {
         get { return Properties.Resources.CompareEconomicsViewModel_Economics; }
      }

      /// <summary>
      /// Returns a <see cref="T:System.String"/> that represents the current <see cref="T:System.Object"/>.
      /// </summary>
      /// <returns>
      /// A <see cref="T:System.String"/> that represents the current <see cref="T:System.Object"/>.
      /// </returns>
      public override string ToString()
      {
         return this.Name;
      }

      /// <summary>
      /// Gets the cases associated with the sensitivity.
      /// </summary>
      /// <value>The cases.</value>
      public IList<OptimizationCase> Cases
      {
         get
         {
            // With no sensitivity there is no case list, so the binding gets null rather than an
            // empty list.
            if (this._selectedSensitivity == null)
            {
               return null;
            }
            return this.ShowOverallResults ? this._selectedSensitivity.Cases : this._selectedSensitivity.CategorizedCases;
         }
      }

      /// <summary>
      /// Gets or sets a value indicating whether [show overall results].
      /// </summary>
      /// <value><c>true</c> if [show overall results]; otherwise, <c>false</c>.</value>
      public bool ShowOverallResults
      {
         get { return this._showOverallResults; }

         set
         {
            if (this._showOverallResults == value)
            {
               return;
            }
            this._showOverallResults = value;
            this.RaisePropertyChanged("ShowOverallResults");
            // Cases depends on ShowOverallResults, so its change is raised here as well, letting
            // the case picker refresh its list.
            this.RaisePropertyChanged("Cases");
         }
      }

      /// <summary>
      /// Gets the result columns.
      /// </summary>
      /// <value>The result columns.</value>
      [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate", Justification = "Presents a table of data")]
      [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA1819:PropertiesShouldNotReturnArrays", Justification = "Columns are not an array")]
      [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly", Justification = "Columns are not read only")]
      public IList<ColumnDefinition> ResultColumns
      {
         get { return this._resultColumns; }

         private set
         {
            if (object.Equals(this._resultColumns, value))
            {
               return;
            }
            this._resultColumns = value;
            this.RaisePropertyChanged("ResultColumns");
         }
      }

      /// <summary>
      /// Gets the current optimization case.
      /// </summary>
      /// <value>
      /// The current case.
      /// </value>
      public OptimizationCase CurrentCase
      {
         get { return this._currentCase;}
      }

      /// <summary>
      /// Gets or sets the selected optimization case.
      /// </summary>
      /// <value>
      /// The selected case.
      /// </value>
      public OptimizationCase SelectedCase
      {
         get { return this._selectedCase; }
         set
         {
            // Reselecting the same case returns early, so the cash flow is not recomputed for
            // nothing.
            if (this._selectedCase == value)
            {
               return;
            }
            this._selectedCase = value;
            this.UpdateFlows();
            this.RaisePropertyChanged("SelectedCase");
         }
      }
      private bool _showGraph = true;

      /// <summary>
      /// Gets or sets a value indicating whether [show graph].
      /// </summary>
      /// <value>
      /// <c>true</c> if [show graph]; otherwise, <c>false</c>.
      /// </value>
      public bool ShowGraph
      {
         get { return _showGraph; }
         set
         {
            if (_showGraph == value) { return; }
            this._showGraph = value;
            // Every Mode property is derived from the four Show flags, so each flag change raises
            // all of them through UpdateDisplayModes.
            this.UpdateDisplayModes();
            this.RaisePropertyChanged("ShowGraph");
         }
      }

      private bool _showBoth = true;

      /// <summary>
      /// Gets or sets a value indicating whether [show both].
      /// </summary>
      /// <value>
      /// <c>true</c> if [show both]; otherwise, <c>false</c>.
      /// </value>
      public bool ShowBoth
      {
         get { return _showBoth; }
         set
         {
            if (_showBoth == value) { return; }
            this._showBoth = value;
            this.UpdateDisplayModes();
            this.RaisePropertyChanged("ShowBoth");
         }
      }

      private bool _showAnnual = true;
      /// <summary>
      /// Gets or sets a value indicating whether [show annual].
      /// </summary>
      /// <value>
      /// <c>true</c> if [show annual]; otherwise, <c>false</c>.
      /// </value>
      public bool ShowAnnual
      {
         get { return _showAnnual; }
         set
         {
            if (_showAnnual == value) { return; }
            this._showAnnual = value;
            this.UpdateDisplayModes();
            this.RaisePropertyChanged("ShowAnnual");
         }
      }

      private bool _showNominal = true;

      /// <summary>
      /// Gets or sets a value indicating whether [show nominal].
      /// </summary>
      /// <value>
      /// <c>true</c> if [show nominal]; otherwise, <c>false</c>.
      /// </value>
      public bool ShowNominal
      {
         get { return _showNominal; }
         set
         {
            if (_showNominal == value) { return; }
            this._showNominal = value;
            this.UpdateDisplayModes(); 
            this.RaisePropertyChanged("ShowNominal");
         }
      }

      #region Flows

      /// <summary>
      /// Model of the annual and cumulative expenses for display.
      /// </summary>
      /// <seealso cref="BelviNia.Model.ModelBase" />
      public class FlowItem : ModelBase
      {
         private decimal _selectedAnnualNominal;
         private decimal _selectedAnnualDiscounted;
         private decimal _selectedCumulativeNominal;
         private decimal _selectedCumulativeDiscounted;

         /// <summary>
         /// Initializes a new instance of the <see cref="FlowItem"/> class.
         /// </summary>
         /// <param name="year">The year.</param>
         /// <param name="currentAnnualNominal">The current annual nominal flow.</param>
         /// <param name="currentAnnualDiscounted">The current annual discounted.</param>
         /// <param name="currentCumulativeNominal">The current cumulative nominal.</param>
         /// <param name="currentCumulativeDiscounted">The current cumulative discounted.</param>
         public FlowItem(int year, decimal currentAnnualNominal, decimal currentAnnualDiscounted, decimal currentCumulativeNominal, decimal currentCumulativeDiscounted)
         {
            Year = year;
            CurrentAnnualNominal = currentAnnualNominal;
            CurrentAnnualDiscounted = currentAnnualDiscounted;
            CurrentCumulativeNominal = currentCumulativeNominal;
            CurrentCumulativeDiscounted = currentCumulativeDiscounted;
         }

         /// <summary>
         /// Gets the flow year.
         /// </summary>
         /// <value>
         /// The year.
         /// </value>
         public int Year { get; private set; }
         /// <summary>
         /// Gets the current annual nominal.
         /// </summary>
         /// <value>
         /// The current annual nominal.
         /// </value>
         public decimal CurrentAnnualNominal { get; }
         /// <summary>
         /// Gets the current annual discounted.
         /// </summary>
         /// <value>
         /// The current annual discounted.
         /// </value>
         public decimal CurrentAnnualDiscounted { get; }
         /// <summary>
         /// Gets the current cumulative nominal.
         /// </summary>
         /// <value>
         /// The current cumulative nominal.
         /// </value>
         public decimal CurrentCumulativeNominal { get; }
         /// <summary>
         /// Gets the current cumulative discounted.
         /// </summary>
         /// <value>
         /// The current cumulative discounted.
         /// </value>
         public decimal CurrentCumulativeDiscounted { get; }

         /// <summary>
         /// Gets or sets the selected annual nominal.
         /// </summary>
         /// <value>
         /// The selected annual nominal.
         /// </value>
         public decimal SelectedAnnualNominal
         {
            get { return _selectedAnnualNominal; }
            set
            {
               if (_selectedAnnualNominal == value) { return; }
               this._selectedAnnualNominal = value;
               // The matching difference is computed from this value, so its change is raised too.
               base.RaisePropertyChanged("SelectedAnnualNominal");
               base.RaisePropertyChanged("DifferenceAnnualNominal");
            }
         }

         /// <summary>
         /// Gets or sets the selected annual discounted.
         /// </summary>
         /// <value>
         /// The selected annual discounted.
         /// </value>
         public decimal SelectedAnnualDiscounted
         {
            get { return _selectedAnnualDiscounted; }
            set
            {
               if (_selectedAnnualDiscounted == value) { return; }
               this._selectedAnnualDiscounted = value;
               base.RaisePropertyChanged("SelectedAnnualDiscounted");
               base.RaisePropertyChanged("DifferenceAnnualDiscounted");
            }
         }

         /// <summary>
         /// Gets or sets the selected cumulative nominal.
         /// </summary>
         /// <value>
         /// The selected cumulative nominal.
         /// </value>
         public decimal SelectedCumulativeNominal
         {
            get { return _selectedCumulativeNominal; }
            set
            {
               if (_selectedCumulativeNominal == value) { return; }
               this._selectedCumulativeNominal = value;
               base.RaisePropertyChanged("SelectedCumulativeNominal");
               base.RaisePropertyChanged("DifferenceCumulativeNominal");
            }
         }

         /// <summary>
         /// Gets or sets the selected cumulative discounted.
         /// </summary>
         /// <value>
         /// The selected cumulative discounted.
         /// </value>
         public decimal SelectedCumulativeDiscounted
         {
            get { return _selectedCumulativeDiscounted; }
            set
            {
               if (_selectedCumulativeDiscounted == value) { return; }
               this._selectedCumulativeDiscounted = value;
               base.RaisePropertyChanged("SelectedCumulativeDiscounted");
               base.RaisePropertyChanged("DifferenceCumulativeDiscounted");
            }
         }

         /// <summary>
         /// Gets the difference in against of annual nominal between the two flows.
         /// </summary>
         /// <value>
         /// The difference annual nominal.
         /// </value>
         public decimal DifferenceAnnualNominal
         {
            // Example: a current value of 100 and a selected value of 40 give 60. Before any case
            // is selected, the selected value is 0 and the difference equals the current value.
            get { return (this.CurrentAnnualNominal - this.SelectedAnnualNominal); }
         }

         /// <summary>
         /// Gets the difference in against of annual discounted between the two flows.
         /// </summary>
         /// <value>
         /// The difference annual discounted.
         /// </value>
         public decimal DifferenceAnnualDiscounted
         {
            get { return (this.CurrentAnnualDiscounted - this.SelectedAnnualDiscounted); }
         }

         /// <summary>
         /// Gets the difference in against of cumulative nominal between the two flows.
         /// </summary>
         /// <value>
         /// The difference cumulative nominal.
         /// </value>
         public decimal DifferenceCumulativeNominal
         {
            get { return (this.CurrentCumulativeNominal - this.SelectedCumulativeNominal); }
         }

         /// <summary>
         /// Gets the difference in against of cumulative discounted between the two flows.
         /// </summary>
         /// <value>
         /// The difference cumulative discounted.
         /// </value>
         public decimal DifferenceCumulativeDiscounted
         {
            get { return (this.CurrentCumulativeDiscounted - this.SelectedCumulativeDiscounted); }
         }
      }

      /// <summary>
      /// Builds one row for each year of the current flow, with year numbers starting at 0.
      /// Example: annual values 5, 3 and 2 give cumulative values 5, 8 and 10.
      /// </summary>
      private void InitFlows()
      {
         var currentAnnualNominalFlow = this._currentFlow.NominalTotalValuesByYear;
         var currentAnnualDiscountedFlow = this._currentFlow.DiscountedTotalValuesByYear;
         var currentCumulativeNominalFlow = currentAnnualNominalFlow.CumulativeSum().ToList();
         var currentCumulativeDiscountedFlow = currentAnnualDiscountedFlow.CumulativeSum().ToList();
         var flowCount = currentAnnualNominalFlow.Count();
         this.Flows = Enumerable.Range(0, flowCount).Select(i => new FlowItem(i, currentAnnualNominalFlow[i], currentAnnualDiscountedFlow[i], currentCumulativeNominalFlow[i], currentCumulativeDiscountedFlow[i])).ToList();
      }

      private void UpdateFlows()
      {
         // A null selected case, or a null cash flow, leaves the rows holding their previous
         // selected values.
         _selectedFlow = SelectedCase?.GetCashFlow(_problem, LibraryServiceExtensions.ExtensionLibraryPathResolver);
         if (_selectedFlow == null) { return; }
         var comparisonAnnualNominalFlow = _selectedFlow.NominalTotalValuesByYear;
         var comparisonannualDiscountedFlow = _selectedFlow.DiscountedTotalValuesByYear;
         var comparisonCumulativeNominalFlow = comparisonAnnualNominalFlow.CumulativeSum().ToList();
         var comparisonCumulativeDiscountedFlow = comparisonannualDiscountedFlow.CumulativeSum().ToList();
         // The loop runs over the current flow's year count, so the selected flow must have at
         // least that many years or the indexing throws. Any extra years in the selected flow are
         // ignored.
         var flowCount = this.Flows.Count();
         foreach (var i in Enumerable.Range(0, flowCount))
         {
            var flow = Flows[i];
            flow.SelectedAnnualNominal = comparisonAnnualNominalFlow[i];
            flow.SelectedAnnualDiscounted = comparisonannualDiscountedFlow[i];
            flow.SelectedCumulativeNominal = comparisonCumulativeNominalFlow[i];
            flow.SelectedCumulativeDiscounted = comparisonCumulativeDiscountedFlow[i];
         }
      }
      #endregion Flows

      #region Charts

      /// <summary>
      /// Notifies that the display mode properties have changed.
      /// </summary>
      private void UpdateDisplayModes()
      {
         // The names raised here must match the computed properties below, or the bound views will
         // not switch when a flag changes.
         this.RaisePropertyChanged("ModeTable");
         this.RaisePropertyChanged("ModeGraphBothAnnualNominal");
         this.RaisePropertyChanged("ModeGraphBothAnnualDiscounted");
         this.RaisePropertyChanged("ModeGraphBothCumulativeNominal");
         this.RaisePropertyChanged("ModeGraphBothCumulativeDiscounted");
         this.RaisePropertyChanged("ModeGraphDifferenceAnnualNominal");
         this.RaisePropertyChanged("ModeGraphDifferenceAnnualDiscounted");
         this.RaisePropertyChanged("ModeGraphDifferenceCumulative");
         this.RaisePropertyChanged("IsNominalDiscountedEnabled");
      }
      #endregion Charts

      #region Properties

      #region Visibility for the different views

      /// <summary>
      /// Gets a value indicating whether the mode table.
      /// </summary>
      /// <value>
      /// <c>true</c> if [mode table]; otherwise, <c>false</c>.
      /// </value>
      public bool ModeTable
      { 
         get { return !ShowGraph; } 
      }

      /// <summary>
      /// Gets a value indicating whether [mode graph both annual nominal].
      /// </summary>
      public bool ModeGraphBothAnnualNominal
      {
         // The four graph flags form a 2×2×2 choice, and at most one of the graph modes is true at
         // any time.
         get { return ShowGraph && ShowBoth && ShowAnnual && ShowNominal; }
      }
      /// <summary>
      /// Gets a value indicating whether [mode graph both annual discounted].
      /// </summary>
      public bool ModeGraphBothAnnualDiscounted
      {
         get { return ShowGraph && ShowBoth && ShowAnnual && !ShowNominal; }
      }
      /// <summary>
      /// Gets a value indicating whether [mode graph both cumulative nominal].
      /// </summary>
      public bool ModeGraphBothCumulativeNominal
      {
         get { return ShowGraph && ShowBoth && !ShowAnnual && ShowNominal; }
      }
      /// <summary>
      /// Gets a value indicating whether [mode graph both cumulative discounted].
      /// </summary>
      public bool ModeGraphBothCumulativeDiscounted
      {
         get { return ShowGraph && ShowBoth && !ShowAnnual && !ShowNominal; }
      }
      /// <summary>
      /// Gets a value indicating whether [mode graph difference annual nominal].
      /// </summary>
      public bool ModeGraphDifferenceAnnualNominal
      {
         get { return ShowGraph && !ShowBoth && ShowAnnual && ShowNominal; }
      }
      /// <summary>
      /// Gets a value indicating whether [mode graph difference annual discounted].
      /// </summary>
      public bool ModeGraphDifferenceAnnualDiscounted
      {
         get { return ShowGraph && !ShowBoth && ShowAnnual && !ShowNominal; }
      }
      /// <summary>
      /// Gets a value indicating whether [mode graph difference cumulative].
      /// </summary>
      public bool ModeGraphDifferenceCumulative
      {
         // The cumulative difference chart has no nominal or discounted variant, so ShowNominal is
         // ignored here.
         get { return ShowGraph && !ShowBoth && !ShowAnnual; }
      }
      /// <summary>
      /// Gets a value indicating whether [Graph Nominal/Discounted option] is enabled.
      /// </summary>
      /// <value>
      ///   <c>true</c> if [nominal discounted enabled]; otherwise, <c>false</c>.
      /// </value>
      public bool IsNominalDiscountedEnabled
      {
         // Turns the nominal/discounted option off in table mode and in the cumulative difference
         // chart, since neither uses it.
         get { return ShowGraph && !ModeGraphDifferenceCumulative; }
      }
      #endregion Visibility for the different views

      #endregion Properties
   }
}
