using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reactive.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using SolsaTia.Model.Utils;
using BelviNia.Model.Calculation;
using BelviNia.Model.Components;
using BelviNia.Model.Components.Storage;
using BelviNia.Model.Components.Utility;
using BelviNia.Model.LoadFancy;
using BelviNia.Model.Optimization;
using BelviNia.Model.Results;
using BelviNia.Model.TimeSeries;
using BelviNia.Serialization;
using BelviNia.Serialization.Homer2Xml;
using BelviNia.Utils;
using MultiYear = BelviNia.Model.MultiYear;
using ResultSummary = BelviNia.Model.Results.ResultSummary;
using ResultSummaryReader = BelviNia.Model.Results.ResultSummaryReader;

namespace BelviNia.Model
{
	/// <summary>
	/// Holds the editable problem, the problem and results of the last finished calculation, and
	/// the change tracking that tells whether those results still match the problem.
	/// </summary>
	public class Homer : ModelBase
	{
		private SolviVelblem _problem;
		private SolviVelblem _calculatedProblem;
		private HomerResults _results = null;
		private bool _modelError = false;
		private bool _cancelled;
		private Watcher _watcher;
		private int _pauseProblemChanged;
		private bool _problemHasChanged;

		public bool NoWatcher { get; set; }

		public Homer()
		{
			// Every ProblemChanged event is also published as an observable, each event becoming a
			// unit value.
			ProblemChangedObservable = (from x in Observable.FromEventPattern<EventArgs>(this, "ProblemChanged") select Prelude.unit);
			// Any change to the problem marks the current results as stale, so the user sees that
			// they no longer match.
			ProblemChanged += (sender, args) => ProblemMatchesResults = false;
		}

		public SolviVelblem Problem
		{
			get { return _problem; }
			set
			{
				// Assigning the same instance again does nothing and never re-creates the watcher.
				if (_problem == value) return;
				_problem = value;
				if (!NoWatcher)
				{
					// Each new problem gets a new watcher, and the watcher of the previous problem
					// is dropped.
					WatchProblem(_problem);
				}
				RaisePropertyChanged();
			}
		}

		public SolviVelblem CalculatedProblem
		{
			get { return _calculatedProblem; }
			set
			{
				if (_calculatedProblem == value) return;
				_calculatedProblem = value;
				RaisePropertyChanged();
			}
		}

		public HomerResults Results
		{
			get { return _results; }
			set
			{
				if (_results == value) return;
				_results = value;
				RaisePropertyChanged();
			}
		}

		public bool ProblemMatchesResults
		{
			// With no results loaded this reads as false, so no results never count as matching.
			get { return Results?.MatchModel == true; }
			set
			{
				// Without results there is nothing to mark, so the value is dropped.
				if (Results == null) return;
				if (Results.MatchModel == value) return;
				Results.MatchModel = value;
				RaisePropertyChanged();
			}
		}

		/* Do not use this property to control the program flow... this is only for some wizard steps in UI */
		public bool ModelError
		{
			get { return _modelError; }
			set { Set(ref _modelError, value); }
		}

		public string FileName { get; set; }

		public event EventHandler<HomerStatusEventArgs> StatusReport;

		private void RaiseStatusReport(string message, HomerStatusLevel level = HomerStatusLevel.Notice)
		{
			StatusReport?.Invoke(this, new HomerStatusEventArgs(message, level));
		}

		public bool ReadHomer(string fileName)
		{
			// Fields change only when the read succeeds, so a failed open leaves the loaded
			// project as it was.
			var success = ReadHomer(fileName, out var problem, out var calculatedProblem, out var results, out var _, CancellationToken.None);
			if (success)
			{
				Problem = problem;
				CalculatedProblem = calculatedProblem;
				Results = results;
			}

			return success;
		}


		/// <summary>
		/// Never throws for read errors; it returns false with a message, and success means only
		/// that a problem was read.
		/// </summary>
		public bool ReadHomer(string fileName, out SolviVelblem problem,
			out SolviVelblem calculatedProblem, out HomerResults results,
			out string failMessage, CancellationToken cancellationToken, IProgress<int> progress = null,
			Action<HomerZip.Context> extension = null)
		{
			failMessage = null;
			try
			{
				if (fileName.ToLower().EndsWith(".xml"))
				{
					var record = ReadXml(fileName);
					// XML files hold only a problem, so results and the calculated problem are
					// always null for them.
					problem = record?.Problem;
					results = null;
					calculatedProblem = null;
				}
				else if (fileName.ToLower().EndsWith(".hmr"))
				{
					failMessage = "SolviVel no longer supports .hmr files.";
					problem = null;
					results = null;
					calculatedProblem = null;
				}
				else if (fileName.ToLower().EndsWith(".homer") && (StaticBrinotiaBase.CurrentProduct == StaticBrinotiaBase.ProductKind.Pro) ||
				         fileName.ToLower().EndsWith(".hgrid") && StaticBrinotiaBase.CurrentProduct == StaticBrinotiaBase.ProductKind.Grid ||
				         fileName.ToLower().EndsWith(".dcr") && StaticBrinotiaBase.CurrentProduct == StaticBrinotiaBase.ProductKind.Grid || fileName.ToLower().EndsWith(".hfront") && StaticBrinotiaBase.CurrentProduct == StaticBrinotiaBase.ProductKind.Front)
				{
					HomerZip.ReadZip(fileName, out problem, out calculatedProblem, out results, cancellationToken: cancellationToken,
						progress: progress, extension: extension);
				}
				else
				{
					Trace.TraceError("Don't know how to read a filename called " + fileName);
					failMessage = "Don't know how to read a filename called " + fileName;
					problem = null;
					results = null;
					calculatedProblem = null;
				}
			}
			catch (Exception e)
			{
				Trace.TraceError("Error reading " + fileName + ", exception: " + e);
				failMessage = e.Message;
				problem = null;
				results = null;
				calculatedProblem = null;
			}
			// A read counts as successful whenever a problem came back, even if results or the
			// calculated problem are null.
			return problem != null;
		}


		public bool WriteHomer(string fileName)
		{
			return WriteHomer(fileName, CancellationToken.None);
		}

		/// <summary>
		/// Returns true or rethrows, so callers must handle the exception rather than test the
		/// result.
		/// </summary>
		public bool WriteHomer(string fileName, CancellationToken cancellationToken, IProgress<int> progress = null,
			Action<HomerZip.Context> extension = null)
		{
			try
			{
				HomerZip.WriteZip(fileName, Problem, CalculatedProblem, Results, cancellationToken, progress, extension);
				return true;
			}
			catch (Exception e)
			{
				Trace.TraceError(string.Format("Save failed: {0} {1}", fileName, e));
				throw;
			}
		}

		private SolviVelblemRecord ReadXml(string filename)
		{
			try
			{
				using (var reader = XmlReader.Create(filename))
				{
					var serializer = new DataContractSerializer(typeof(SolviVelblemRecord));
					var problemRecord = serializer.ReadObject(reader) as SolviVelblemRecord;
					// Only record versions 1 and 2 are accepted; any other version gives a warning
					// and a null record.
					if (problemRecord != null && problemRecord.Version != 1 && problemRecord.Version != 2)
					{
						RaiseStatusReport("Open failure - can't read version  " + problemRecord.Version + " file " + filename, HomerStatusLevel.Warning);
						return null;
					}
					return problemRecord;
				}
			}
			catch (Exception e)
			{
				RaiseStatusReport($"Open Failure: {filename} :{e.Message}", HomerStatusLevel.Warning);
			}

			return null;
		}

		#region Calculation

		/// <summary>
		/// Enable or disable the user displayable console window.
		/// </summary>
		public static bool ShowConsole { get; set; }

		/// <summary>
		/// Enable or disable recycling of results when calculation has previous calculation results.
		/// </summary>
		public static bool IsRecyclingEnabled { get; set; }

		/// <summary>
		/// Enable or disable multi threads.
		/// </summary>
		public static bool IsParallelRunEnabled { get; set; }

		static Homer()
		{
			ShowConsole = false;
			IsRecyclingEnabled = true;
			IsParallelRunEnabled = true;
		}

		/// <summary>
		/// Sorting by name makes the key independent of case order, so one set of design cases
		/// always maps to one key.
		/// </summary>
		private static string GetSensitivityString(IEnumerable<DesignCase> cases)
		{
			return string.Join(":", cases.OrderBy(x => x.Name));
		}

		/// <summary>
		/// Pairs each sensitivity case of the current problem with the earlier result that has the
		/// same key, or with null when it must be run again.
		/// </summary>
		private List<Simulation> InSensitive(bool recycle = true)
		{
			Dictionary<string, SensitivityCase> currentCases;
			if (recycle)
			{
				var calculatedProblem = CalculatedProblem;
				var results = Results;
				var calculatedProblemHelper = new VariableHelper(calculatedProblem, true, false, true);
				// Single-valued sensitivity variables are added to the old keys so that they line
				// up with the new keys, which list every sensitivity variable.
				var casesToAdd = calculatedProblemHelper.Variables.Where(x => x.Kind == DecisionKind.Sensitivity)
					.Where(x => x.Values.Count <= 1)
					.Select(x => new DesignCase(x.Id, x.Values[0]));
				// Old results are keyed by their own design cases plus those fixed values, so a
				// case matches only when every value agrees.
				currentCases = results.SensitivityCases.ToDictionaryWithDuplication(x => GetSensitivityString(x.DesignCases.Concat(casesToAdd)));
			}
			else
			{
				currentCases = new Dictionary<string, SensitivityCase>();
			}

			var problemHelper = new VariableHelper(Problem, true, false, true);
			return PermuteVariables(problemHelper.Variables.Where(x => x.Kind == DecisionKind.Sensitivity)
					.ToList())
				.ToDictionaryWithDuplication(GetSensitivityString)
				.Select(kv => new Simulation()
				{
					Cases = kv.Value,
					Result = currentCases.ContainsKey(kv.Key) ? currentCases[kv.Key] : null
				})
				.ToList();
		}

		/// <summary>
		/// Builds the Cartesian product over variable groups; variables in one group move together
		/// and share one index. Example: groups of 2 and 3 values give 6 case lists.
		/// </summary>
		private static IEnumerable<List<DesignCase>> PermuteVariables(List<VariableData> variables)
		{
			var groups = new Dictionary<VariableData, int>();

			// assign consecutive integers to each group id
			var groupIndex = 0;
			foreach (var g in variables.GroupBy(x => x.Group))
			{
				foreach (var v in g) groups[v] = groupIndex;
				groupIndex++;
			}

			// create a list of indices
			return variables.GroupBy(x => groups[x], (group, vs) => new { Count = Math.Max(1, vs.First().Values.Count), Group = group })
				.OrderBy(x => x.Group)
				.Select(range => Enumerable.Range(0, range.Count).ToList()) // list of all of the possible groups
				.CartesianProduct() // all possible values of the groups
				.Select(ix => ix.ToArray())
				.Select(p => variables.Select(v => new DesignCase(v.Id, v.Values[p[groups[v]]]))
					.ToList()); // all possible variables list
		}

		/// <summary>
		/// Recycling needs earlier results and a problem equal to the calculated one, apart from
		/// sensitivity and optimization values.
		/// </summary>
		private bool CanRecycle()
		{
			// If we run the optimizer, we cannot recycle results.
			if (Problem.UseOptimizer)
				return false;

			var hasResults = CalculatedProblem != null && Results != null;

			// before we try to recycle... depending on the problem
			var equal = EqualObject(Problem, CalculatedProblem);

			return IsRecyclingEnabled && hasResults && equal;
		}

		/// <summary>
		/// Recursive structural comparison by reflection: value types and strings use Equals, lists
		/// compare element by element, other objects compare public properties.
		/// </summary>
		private static bool EqualObject(object a, object b)
		{
			if (a == null && b == null)
				return true;
			if (a == null && b != null || a != null && b == null)
				return false;
			if (a.GetType() != b.GetType())
				return false;
			var aType = a.GetType();
			if (aType.IsValueType || aType == typeof(string))
			{
				return a.Equals(b);
			}
			if (a is IList aList)
			{
				if (!(b is IList bList))
				{
					return false;
				}
				if (aList.Count != bList.Count)
					return false;

				var min = aList.Count;
				foreach (var index in Enumerable.Range(0, min))
				{
					if (!EqualObject(aList[index], bList[index]))
					{
						Trace.WriteLine($"found different collection values at [{index}] of object A = {a} and B = {b}");
						return false;
					}
				}
				return true;
			}

			// Sensitivity and optimization variables are skipped here; changes to them are handled
			// by the sensitivity keys and the added or removed optimization checks.
			var equal = aType.GetProperties()
				// ignored
				.Where(x => x.GetCustomAttribute<DesignVariableIgnoreAttribute>() == null)
				// not variable
				.Where(x =>
				{
					var isVariable = x.PropertyType.IsGenericType && x.PropertyType.GetGenericTypeDefinition() == typeof(Variable<>);
					var dva = x.GetCustomAttribute<DesignVariableAttribute>();
					var isSensitivityVariable = dva?.Kind == DecisionKind.Sensitivity;
					var isOptimizationVariable = dva?.Kind == DecisionKind.Optimization;
					return !isVariable || !(isSensitivityVariable || isOptimizationVariable);
				})
				.Where(x => aType.GetProperty(x.Name + "Sensitivity") == null
				            && aType.GetProperty(x.Name + "Optimization") == null)
				.Select(x => new
				{
					Prop = x,
					A = x.GetValue(a),
					B = x.GetValue(b),
				})
				.All(x =>
				{
					if (!EqualObject(x.A, x.B))
					{
						Trace.WriteLine(string.Format("found different property values {0} of object A = {1} and B = {2}", x.Prop.Name, a, b));
						return false;
					}

					return true;
				});
			return equal;
		}


		public void CancelAsync()
		{
			// Setting the flag also cancels the token of the running calculation.
			Cancelled = true;
		}

		public bool Cancelled
		{
			get { return _cancelled; }
			set
			{
				_cancelled = value;
				if (_cancelled)
				{
					CalculateCancellation?.Cancel();
				}
			}
		}

		private CancellationTokenSource CalculateCancellation { get; set; }

		private CalculationQueue Queue { get; set; }

		/// <summary>
		/// A shorthand for the CalculateAsync method.
		/// </summary>
		/// <param name="engineUpdate">The callback handler of models calculating progress.</param>
		/// <param name="extensionResolver">An anonymous function that must return the path of a extension library. Used when a controller uses an extension.</param>
		/// <returns>An awaitable task.</returns>
		public async Task CalculateAsync(Action<EngineUpdateArgs> engineUpdate = null, Func<IExtensionLibrary, string> extensionResolver = null)
		{
			// Each call gets a new token source, which is what Cancelled cancels.
			CalculateCancellation = new CancellationTokenSource();
			var token = CalculateCancellation.Token;
			var updateActions = engineUpdate ?? (args => { });

			await CalculateAsync(token, new Progress<EngineUpdateArgs>(updateActions), extensionResolver);
		}

		/// <summary>
		/// This method executes the calculation of the model. It is async.         
		/// </summary>
		/// <param name="cancellationToken">You can use a <see cref="System.Threading.CancellationTokenSource"/> to request the cancellation (user may stop the calculation, for example).</param>
		/// <param name="progress">Use an <see cref="System.IProgress{T}"/> to create a callback handler of models calculating progress.</param>
		/// <param name="extensionResolver">An anonymous function that must return the path of a extension library. Used when a controller uses an extension.</param>
		/// <param name="maxNumberOfProcessors">Specify how many calculations should happen at the same time.</param>
		/// <returns>An awaitable task.</returns>
		public async Task CalculateAsync(CancellationToken cancellationToken, IProgress<EngineUpdateArgs> progress, Func<IExtensionLibrary, string> extensionResolver, int? maxNumberOfProcessors = null)
		{
			var start = DateTime.Now;
			Trace.WriteLine($"calculation started: {DateTime.Now}");

			// Defaults to one run per processor; switching off parallel runs forces one run at a
			// time, whatever the argument says.
			var simultaneousProcessors = Environment.ProcessorCount;
			if (maxNumberOfProcessors != null)
			{
				simultaneousProcessors = maxNumberOfProcessors.Value;
			}
			if (!IsParallelRunEnabled)
				simultaneousProcessors = 1;
			Queue = new CalculationQueue(simultaneousProcessors);

			// The engine works on a clone, so edits made during the run do not reach the runs.
			Problem.PrepareForCalculate();
			var helperOriginal = new VariableHelper(Problem, true, false, true);
			var calculatedProblem = Problem.Clone();
			var helper = new VariableHelper(calculatedProblem, true, false, true);

			Engine.Reset();
			Cancelled = false;

			var directory = Helper.GetTemporaryDirectory();
			Directory.CreateDirectory(directory);

			using (var cache = new TimeSeriesCache(calculatedProblem, TimeSeriesCache.SharingMode.Auto))
			{
				var context = new Homer2XmlWriterContext(calculatedProblem.Clone())
				{
					TimeSeriesFlag = false,
					TimeSeriesFileNames = cache.Names,
				};

				if (extensionResolver != null)
				{
					context.ResolveLibraryPath = extensionResolver;
				}

				var startedSensitivityCases = 0;
				var totalSensitivityCases = Problem.EstimateSensitivities();

				// Recycling is decided against the results present before this run, and they are
				// replaced only at the end.
				var canRecycle = CanRecycle();
				Trace.WriteLine(canRecycle ? "can recycle results" : "can not recycle results");

				var sensitivities = InSensitive(canRecycle);
				// Extra problems are built only when recycling; each one covers only optimization
				// values that were not calculated before.
				var addedOptimizationsProblems = canRecycle ? CheckForAddedOptmizations(CalculatedProblem, Problem) : new List<SolviVelblem>();
				var hasAddedOptimizations = canRecycle && addedOptimizationsProblems.Count > 0;

				// Old optimization cases whose values are no longer in the problem are dropped
				// from recycled results.
				var removedOptimizationsCheck = GetRemovedOptimizationCheck(Problem);

				var count = sensitivities.Count;
				await sensitivities.ForEachAsync(async simulation =>
				{
					if (Cancelled)
						return;

					var now = Interlocked.Increment(ref startedSensitivityCases);
					Trace.WriteLine($"starting sensitivity case #{now}/{totalSensitivityCases}");

					// Only design cases of variables with several values are kept on the results;
					// fixed values do not tell cases apart.
					var cases = simulation.Cases.Where(x => helperOriginal.VariablesByName[x.Name].Values.Count > 1).ToList();

					if (simulation.Result != null)
					{
						// recycling
						Trace.WriteLine($"  recycling sensitivity case #{now}/{totalSensitivityCases}");
						var resultCases = simulation.Result.Cases;
						resultCases = resultCases.Where(x => !removedOptimizationsCheck(x.ResultSummary)).ToList();

						var newResults = new List<OptimizationCase>();
						if (hasAddedOptimizations)
						{
							foreach (var problem in addedOptimizationsProblems)
							{
								var helper2 = new VariableHelper(problem, false, false, true);
								var recycled = new Simulation {Cases = simulation.Cases};

								// Only the added optimization values are run; the old cases are
								// reused as they are.
								var recycleResult = await RunSensitivityCase(recycled, directory, helper2, context, cases, cancellationToken, progress);

								if (!recycleResult.Success)
								{
									simulation.Report?.Errors?.Add("Engine terminated abnormally");
								}

								// In unit tests an engine failure throws, so it cannot pass
								// unnoticed.
								if (!recycleResult.Success && UnitTestDetector.IsInUnitTest)
								{
									throw new ArgumentException("Engine Failure");
								}

								if (simulation.Report == null)
								{
									simulation.Report = recycled.Report;
								}
								else
								{
									simulation.Report.Optimization += recycled.Report.Optimization;
								}

								var newOptimizationCases = FilterOptimizations(helper2, recycled.Result.Cases);
								newResults.AddRange(newOptimizationCases);
							}
						}

						var result = resultCases.Concat(newResults);
						// Recycled and new cases are merged into one sensitivity case.
						simulation.Result = new SensitivityCase(result.ToList(), !helper.Problem.SimulationParameters.SystemControl.MultiYear.IsEnabled);
						foreach (var newResult in simulation.Result.Cases)
						{
							// give the optimization case the design cases that led it to it's result
							newResult.Cases = cases;
						}
					}
					else
					{
						// not recycling
						var recycleResult = await RunSensitivityCase(simulation, directory, helper, context, cases, cancellationToken, progress);

						if (!recycleResult.Success)
						{
							simulation.Report?.Errors?.Add("Engine terminated abnormally");
						}

						if (UnitTestDetector.IsInUnitTest && !recycleResult.Success)
						{
							throw new ArgumentException("Engine Failure");
						}
					}

					Trace.WriteLine($"finished sensitivity case #{now}/{totalSensitivityCases}");

				}, count);

				// A cancelled run keeps the previous results and calculated problem, so partial
				// results are never published.
				if (!Cancelled)
				{
					// Results are sorted by text so their order does not depend on which parallel
					// case finished first.
					var optimizationCutoffs = sensitivities.Select(x => x.Result).Where(x => x != null).OrderBy(x => x.ToString()).ToList();
					Results = new HomerResults(optimizationCutoffs);
					// The calculated problem is a fresh clone of the current problem, which the
					// next CanRecycle compares against.
					CalculatedProblem = Problem.Clone();

					var sensitivityReports = sensitivities.Select(x => x.Report).Where(x => x != null).ToList();
					Results.AddWarnings(sensitivityReports);

					Results.CalculationTime = DateTime.Now - start;
					// Results must be assigned first, because this setter writes to Results.
					ProblemMatchesResults = true;
				}
			}

			Trace.WriteLine($"calculation completed; {DateTime.Now - start}");
		}

		private async Task<Engine.Result> RunSensitivityCase(Simulation simulation, string directory, VariableHelper helper,
			Homer2XmlWriterContext context, List<DesignCase> cases, CancellationToken cancellationToken, IProgress<EngineUpdateArgs> progress)
		{
			SolviVelblem problem;
			// The helper's problem is shared by parallel cases, so setting the values and cloning
			// must happen together under a lock, or another case could change the values before
			// the clone.
			lock (helper.Problem)
			{
				helper.SetValuesFromDesignCases(simulation.Cases);

				problem = helper.Problem.Clone();
			}
			return await RunAllControllers(simulation, directory, problem, context, cases, cancellationToken, progress);
		}

		/// <summary>
		/// Runs every controller at the same time and merges their cases into one sensitivity case
		/// for this simulation.
		/// </summary>
		private async Task<Engine.Result> RunAllControllers(
			Simulation simulation, string baseDirectory, SolviVelblem problem, Homer2XmlWriterContext baseContext,
			List<DesignCase> cases, CancellationToken cancellationToken, IProgress<EngineUpdateArgs> progress)
		{
			var numControllers = problem.Controllers.Count;
			// Each task writes only its own index, so the lists are never resized while tasks run
			// at the same time.
			var simulations = Enumerable.Repeat((Simulation)null, numControllers).ToList(); // Preallocate the list so that we can support concurrent access
			var results = Enumerable.Repeat((Engine.Result)null, numControllers).ToList(); // Preallocate the list so that we can support concurrent access
			var errors = Enumerable.Repeat((string)null, numControllers).ToList(); //  Preallocate the list so we can support concurrent access
			await Task.WhenAll(Enumerable.Range(0, numControllers)
				.Select(i => new Func<Task>(async () =>
				{
					Controller controller = problem.Controllers[i];
					var currentContext = baseContext.Copy();
					currentContext.Controller = controller;
					var currentSimulation = new Simulation()
					{
						Cases = simulation.Cases
					};
					var result = await RunAllUtilities(currentSimulation, baseDirectory, problem, currentContext, cases, cancellationToken, progress);

					simulations[i] = currentSimulation;
					results[i] = result;

					// Append the controller name to results
					foreach (var optimizationCase in currentSimulation.Result.Cases)
					{
						optimizationCase.ResultSummary.ControllerId = controller.Name;
						var ods = optimizationCase.ResultSummary.OptimizationDesignCases;
						var controllerCase = new DesignCase(SpecialOptimizationVariables.ControllerVariable.Id, controller.Name);
						var odCase = ods.FirstOrDefault(x => x.Name == SpecialOptimizationVariables.ControllerVariable.Id);
						// Any controller value already present is replaced, so each case holds
						// exactly one controller design case.
						ods.Remove(odCase);
						ods.Add(controllerCase);
					}
					// A controller that gave no cases passes on its first error as a warning.
					if (currentSimulation.Result.Cases.IsEmpty())
					{
						// if a model did not succeed, add the cause of the error
						errors[i] = currentSimulation.Result.Errors.FirstOrDefault();
					}
				}))
				.Select(Task.Run));

			var optimization = new SensitivityCase(null, true);
			simulation.Report = new SolutionReport();
			foreach (var s in simulations)
			{
				var resultCases = s.Result.CategorizedCases.Union(s.Result.Cases);
				optimization.AddOptimizationCases(resultCases);
				simulation.Report.Optimization += s.Report.Optimization;
				simulation.Report.Warnings.AddRange(s.Report.Warnings);
				simulation.Report.Errors.AddRange(s.Report.Errors);
			}

			simulation.Result = optimization;
			// add in all errors that occurred while simulating individual controllers
			simulation.Report.Warnings.AddRange(errors.Where(e => e != null).Distinct());
			return new Engine.Result
			{
				Cancelled = cancellationToken.IsCancellationRequested,
				Success = results.All(x => x.Success)
			};
		}

		private async Task<Engine.Result> RunAllUtilities(
			Simulation simulation, string baseDirectory, SolviVelblem problem, Homer2XmlWriterContext baseContext,
			List<DesignCase> cases, CancellationToken cancellationToken, IProgress<EngineUpdateArgs> progress)
		{
			var numUtilities = problem.Utilities.Count;
			// With no utilities there is a single run, still sent through the queue so the
			// processor limit holds.
			if (numUtilities == 0)
			{
				Engine.Result simulationResult = null;
				Func<Task> task = async () => simulationResult = await RunAllYears(simulation, baseDirectory, problem, baseContext, cases, cancellationToken, progress);
				// Only these innermost runs go through the queue; the controller level is not
				// queued, so the limit counts engine runs only.
				await Queue.Run(task);
				return new Engine.Result
				{
					Cancelled = cancellationToken.IsCancellationRequested,
					Success = simulationResult.Success
				};
			}

			var simulations = Enumerable.Repeat((Simulation)null, numUtilities).ToList(); // Preallocate the list so that we can support concurrent access
			var results = Enumerable.Repeat((Engine.Result)null, numUtilities).ToList(); // Preallocate the list so that we can support concurrent access
			await Task.WhenAll(Enumerable.Range(0, numUtilities)
				.Select(i => new Func<Task>(async () =>
				{
					Utility utility = problem.Utilities[i];
					var currentContext = baseContext.Copy();
					currentContext.Utility = utility;
					currentContext.UtilityIndex = i;
					var currentSimulation = new Simulation()
					{
						Cases = simulation.Cases
					};
					var result = await RunAllYears(currentSimulation, baseDirectory, problem, currentContext, cases, cancellationToken, progress);

					simulations[i] = currentSimulation;
					results[i] = result;

					// Append the utility name to results
					foreach (var optimizationCase in currentSimulation.Result.Cases)
					{
						var ods = optimizationCase.ResultSummary.OptimizationDesignCases;
						var utilityCase = new DesignCase(SpecialOptimizationVariables.UtilityVariable.Id, utility.Name);
						var odCase = ods.FirstOrDefault(x => x.Name == SpecialOptimizationVariables.UtilityVariable.Id);
						ods.Remove(odCase);
						// Any utility value already present is replaced, so each case holds
						// exactly one utility design case.
						ods.Add(utilityCase);
					}
				}))
				.Select(f => Task.Run(() => Queue.Run(f))));

			var optimization = new SensitivityCase(null, true);
			simulation.Report = new SolutionReport();
			foreach (var s in simulations)
			{
				var resultCases = s.Result.CategorizedCases.Union(s.Result.Cases);
				optimization.AddOptimizationCases(resultCases);
				simulation.Report.Optimization += s.Report.Optimization;
				simulation.Report.Warnings.AddRange(s.Report.Warnings);
				simulation.Report.Errors.AddRange(s.Report.Errors);
			}

			simulation.Result = optimization;

			return new Engine.Result
			{
				Cancelled = cancellationToken.IsCancellationRequested,
				Success = results.All(x => x.Success)
			};
		}

		private async Task<Engine.Result> RunAllYears(
			Simulation baseSimulation, string directory, SolviVelblem problem, Homer2XmlWriterContext baseContext,
			List<DesignCase> cases, CancellationToken cancellationToken, IProgress<EngineUpdateArgs> progress)
		{
			// Single-year run: year and previous results are cleared, so no multi-year state leaks
			// in from the base context.
			if (!problem.SimulationParameters.SystemControl.MultiYear.IsEnabled)
			{
				var context = baseContext.Copy();
				context.Year = null;
				context.ResultSummary = null;
				var result = await baseSimulation.Run(directory, problem, context, cases, cancellationToken, progress);
				LogEngineResult(result, baseSimulation);
				return result;
			}

			var years = Problem.SimulationParameters.Economics.CompleteYears;
			var yearResults = new List<SensitivityCase>(years);
			var yearReports = new List<SolutionReport>(years);

			// Build year by year context
			var currentContext = baseContext.Copy();
			var engineResult = new Engine.Result { Success = true };
			var problems = new List<SolviVelblem>();
			// Years run in order because each year needs the result summaries of the year before.
			foreach (var year in Enumerable.Range(0, years))
			{
				var isFirstYear = year == 0;

				var currentYearProblem = MultiYear.BuildMultiYearProblem(problem, year);

				var currentYearSimulation = new Simulation
				{
					Cases = baseSimulation.Cases
				};

				// Year is zero-based: the first project year is 0.
				currentContext.Year = year; // year starts with zero.
				if (!isFirstYear)
				{
					// The previous year's summaries are passed on so the engine can carry state
					// into the next year.
					var resultSummary = yearResults[year - 1].Cases.Select(optimizationCase => optimizationCase.ResultSummary);
					currentContext.ResultSummary = resultSummary.ToList();
				}
				var currentYearEngineResult = await currentYearSimulation.Run(directory, currentYearProblem, currentContext, cases, cancellationToken, progress);
				// Keeps the first failing year's result; later years cannot turn a failure back
				// into success.
				engineResult = engineResult.Success ? currentYearEngineResult : engineResult;

				LogEngineResult(currentYearEngineResult, currentYearSimulation);

				problems.Add(currentYearProblem);
				yearResults.Add(currentYearSimulation.Result);
				yearReports.Add(currentYearSimulation.Report);
			}

			var report = new SolutionReport();
			foreach (var r in yearReports)
			{
				report.Optimization += r.Optimization;// combine all runtimes from all years
				report.Errors.AddRange(r.Errors);// combine all errors
				report.Warnings.AddRange(r.Warnings);// combine all warnings
			}
			baseSimulation.Report = report;
			// Year results and year problems are combined in order, index for index.
			baseSimulation.Result = MultiYear.CombineMultiYearResults(yearResults, problems);

			return engineResult;
		}

		private static void LogEngineResult(Engine.Result r, Simulation s)
		{
			if (!r.Success)
			{
				Trace.TraceError(
					string.Format("engine error: {0} exit: {1} / sensitivity case {2}",
						r.ErrorMessage, r.ExitCode, GetSensitivityString(s.Cases))
				);
			}
		}

		#endregion

		/// <summary>
		/// Check for added optimizations comparing current with calculated.
		/// </summary>
		/// <param name="calculated"></param>
		/// <param name="current"></param>
		/// <returns>A list of the modified problems caused by the added optimizations.</returns>
		private static List<SolviVelblem> CheckForAddedOptmizations(SolviVelblem calculated, SolviVelblem current)
		{
			var added = new List<SolviVelblem>();
			var calculatedVariablesHelper = new VariableHelper(calculated, false);
			var currentVariablesHelper = new VariableHelper(current, false);

			var currentOptimizationVariablesIds = currentVariablesHelper.Variables.Where(x => x.Kind == DecisionKind.Optimization)
				.Select(x => x.Id)
				.ToList();

			// Optimization variables modifications relies that all current variables be contained into calculated.
			var newCurrent = current.Clone();
			var newCurrentVariablesHelper = new VariableHelper(newCurrent, false);

			// Check whether all the optimization values of the calculated and current problem 
			// intersect and are not empty. Otherwise the problem cannot be fixed by all the 
			// runs computed during the calculation time, and a full re-run must be done.
			var canBeFixed = true;
			foreach (var currentOptimizationVariablesId in currentOptimizationVariablesIds)
			{
				var newCurrentVariable = newCurrentVariablesHelper.VariablesByName[currentOptimizationVariablesId];
				var calculatedVariable = calculatedVariablesHelper.VariablesByName[currentOptimizationVariablesId];

				// Both variables should be contained at least one value from the other.
				if (newCurrentVariable.Values.Count == 0 && calculatedVariable.Values.Count == 0) continue;

				var intersect = newCurrentVariable.Values.Cast<object>().Intersect(calculatedVariable.Values.Cast<object>()).ToList();
				// If there is no intersection, it is likely that all runs are new, and a full run of calculation is required.
				if (intersect.Count == 0)
				{
					canBeFixed = false;
					break;
				}
				// Update the new variables values to their intersection.
				newCurrentVariable.Values.Clear();
				foreach (var value in intersect)
				{
					newCurrentVariable.Values.Add(value);
				}
			}

			// Full run should be done... no possible optimization results found.
			if (!canBeFixed)
			{
				added.Add(current.Clone());
				return added;
			}

			// Check variables that where not computed before. 
			// All variable modifications represent new optimization cases.
			foreach (var currentOptimizationVariablesId in currentOptimizationVariablesIds)
			{
				var currentVariable = currentVariablesHelper.VariablesByName[currentOptimizationVariablesId];
				var newCurrentVariable = newCurrentVariablesHelper.VariablesByName[currentOptimizationVariablesId];

				// Find difference between both values (Except)
				var difference = currentVariable.Values.Cast<object>().Except(newCurrentVariable.Values.Cast<object>()).ToList();

				if (difference.Count == 0) continue;

				// Create a new problem with the modifications of both (variable version)
				var fixedModel = newCurrent.Clone();
				var fixedVariablesHelper = new VariableHelper(fixedModel, false);
				var fixedVariable = fixedVariablesHelper.VariablesByName[currentOptimizationVariablesId];
				fixedVariable.Values.Clear();
				foreach (var value in difference)
				{
					fixedVariable.Values.Add(value);
				}

				// Record the fixed model, and update the summarized new variables with inclusion of new values.
				added.Add(fixedModel);
				foreach (var value in difference)
				{
					newCurrentVariable.Values.Add(value);
				}
			}

			return added;
		}

		/// <summary>
		/// Return a function that checks whether an optimization case is related to 
		/// some removed optimization.
		/// </summary>
		/// <param name="current"></param>
		/// <returns>A function that checks the optimization case validity. If this function returns true, the optimization case should not be added to the results.</returns>
		private static Func<ResultSummary, bool> GetRemovedOptimizationCheck(SolviVelblem current)
		{
			var currentVariablesHelper = new VariableHelper(current, true, true);
			var currentOptimizationVariables = currentVariablesHelper.Variables
				.Where(variable => variable.Kind == DecisionKind.Optimization);

			var currentOptimizationCases = currentOptimizationVariables
				.SelectMany(variable =>
				{
					string id = variable.Id;
					return variable.Values.Cast<object>().Select(value => new DesignCase(id, value));
				})
				.ToLookup(dc => dc.Name);

			Func<DesignCase, bool> isDesignCaseRemoved = dc => !currentOptimizationCases.Contains(dc.Name)
				|| currentOptimizationCases[dc.Name].All(x => !x.ValueEqualsTo(dc.Value));

			return result => result.OptimizationDesignCases.Any(isDesignCaseRemoved);
		}

		/// <summary>
		/// Filter the cases whose design cases no longer exist in the helper.Problem design variables.
		/// This method is used to filter out optimization cases results that were obtained
		/// against an outdated problem definition.
		/// </summary>
		/// <param name="helper"></param>
		/// <param name="cases"></param>
		/// <returns>A list containing the filtered optimization cases.</returns>
		private static IEnumerable<OptimizationCase> FilterOptimizations(VariableHelper helper, IEnumerable<OptimizationCase> cases)
		{
			return cases.Where(c => c.OptimizationDesignCases.All(dc =>
				!helper.VariablesByName.TryGetValue(dc.Name, out var variable) ||
				variable.Values.Cast<object>().Any(dc.ValueEqualsTo)
			));
		}

		/// <summary>
		/// Generate a full time series (8760 timesteps of data).
		/// </summary>
		/// <param name="calculatedProblem">A problem used to generate the result. Diverges from current problem in order to reflect the points where the variables changed.</param>
		/// <param name="sensitivityDesignCases">A list of cases that show which caused the result in the first place.</param>
		/// <param name="result"></param>
		/// <param name="progress"> Progress reporting from .hmr import.</param>
		/// <returns>An result object containing the listing of timeseries and cash flow, and a map from time series column names to its associated file.</returns>
		public static DetailedResults GenerateTimeSeries(SolviVelblem calculatedProblem,
			IList<DesignCase> sensitivityDesignCases,
			ResultSummary result,
			IProgress<int> progress = null)
		{
			return GenerateTimeSeries(calculatedProblem,
				sensitivityDesignCases,
				result,
				CancellationToken.None,
				null,
				progress);
		}

		public static DetailedResults GenerateTimeSeries(
			SolviVelblem calculatedProblem,
			IList<DesignCase> sensitivityDesignCases,
			ResultSummary result, CancellationToken cancellationToken,
			Func<IExtensionLibrary, string> extensionResolver,
			IProgress<int> progress = null)
		{
			return GenerateTimeSeries(new GenerateTimeSeriesParameters(
				calculatedProblem,
				sensitivityDesignCases,
				result,
				progress)
			{
				CancellationToken = cancellationToken,
				ExtensionResolver = extensionResolver,
			});
		}

		/// <summary>
		/// Reduces the cloned problem to the one system of the result and runs the engine in
		/// time-series mode, once per project year with multi-year on.
		/// </summary>
		public static DetailedResults GenerateTimeSeries(GenerateTimeSeriesParameters p)
		{
			// Make sure that all the component optimizers are turned off. This is covered in the "UpdateWith" calls 
			// made above, but in rare cases when the optimization algorithm decides that no change is required to improve the
			// objective function it will not turn off these "useOptimizer" flags. This will cause the "GenerateTimeseries"
			// method to calculate more times than it needs to. Therefore, we turn the optimization off here as a defensive 
			// maneuver.
			foreach (var component in p.ClonedProblem.AllComponents)
			{
				if (component is IOptimizationVariables)
				{
					(component as IOptimizationVariables).OptimizationVariables.ForEach(ov => ov.UseOptimizer = false);
				}
				else if (component is IOptimizationVariable)
				{
					(component as IOptimizationVariable).OptimizationVariable.UseOptimizer = false;
				}
				else
				{
					component.Optimizer.UseOptimizer = false;
				}
			}

			// Set design variables from design cases.
			var helper = new VariableHelper(p.ClonedProblem, false, true);
			helper.SetValuesFromDesignCases(p.SensitivityDesignCases);
			helper.SetValuesFromDesignCases(p.Result.OptimizationDesignCases);

			// make sure that if we are running the grid we consider on ly systems with grid.
			if (p.Result.HasGrid && p.ClonedProblem.Grid != null)
			{
				p.ClonedProblem.Grid.ConsiderSystemsWithoutGrid = false;
			}
			// make sure that if we are running the hydro we consider on ly systems with hydro.
			if (p.Result.HasHydro)
			{
				p.ClonedProblem.Hydro.ConsiderSystemsWithoutHydro = false;
			}

			// get main problem controller
			var controller = p.ClonedProblem.Controllers.FirstOrDefault(x => x.Name == p.Result.ControllerId);
			// Only the controller that produced the result is kept.
			p.ClonedProblem.Controllers.Clear();
			p.ClonedProblem.Controllers.Add(controller);

			// get the "detailed" utility (grid system)
			Utility utility = null;
			var utilityIndex = -1;
			// Only the utility named by the result is kept, and it must consider only systems with
			// a grid.
			if (p.Result.HasUtility?.Any(x => x) == true) // There should be only one used at a time.
			{
				// get main problem controller
				for (var i = 0; i < p.ClonedProblem.Utilities.Count; i++)
				{
					if (p.ClonedProblem.Utilities[i].Name != p.Result.UtilityId) continue;
					utilityIndex = i;
					break;
				}
				utility = utilityIndex == -1 ? null : p.ClonedProblem.Utilities[utilityIndex];

				// make sure that if we are running the grid we consider on ly systems with grid.
				utility.ConsiderSystemsWithoutGrid = false;

				p.ClonedProblem.Utilities.Clear();
				p.ClonedProblem.Utilities.Add(utility);
			}
			if (p.Result.Efficiency1 == false)
			{
				var electric = (Electric)p.ClonedProblem.LoadFancy.FirstOrDefault(x => x is Electric && ((Electric)x).NonCritical == false);
				if (electric != null)
				{
					electric.ConsiderEfficiency = false;
				}
			}
			if (p.Result.Efficiency2 == false)
			{
				var electric = (Electric)p.ClonedProblem.LoadFancy.FirstOrDefault(x => x is Electric && ((Electric)x).NonCritical == true);
				if (electric != null)
				{
					electric.ConsiderEfficiency = false;
				}
			}
			if (p.ClonedProblem.Storage.Count > 0)
			{
				// Keeps the first storage the result uses, skipping the flywheel, and adds the
				// flywheel back when present. Example: uses [false, true, true] with the flywheel
				// at 2 keeps storage 1 plus the flywheel.
				if (p.Result.HasStorage.Length > 0 || p.Result.HasFlywheel == true)
				{
					// since storage can change depending on the ControllerKind ie. ignore special storage unless it's the only one
					if (p.Result.HasStorage.Length > 0)
					{
						// get the special case storage 
						var flywheel = p.ClonedProblem.Storage.FirstOrDefault(x => x.Model is FlywheelEnergyModel);
						var flywheelIndex = -1;
						if (flywheel != null)
							flywheelIndex = p.ClonedProblem.Storage.IndexOf(flywheel);

						int storageIndex = -1;
						for (int i = 0; i < p.Result.HasStorage.Length; i++)
						{
							if (p.Result.HasStorage[i] != true || i == flywheelIndex) continue;

							storageIndex = i;
							break;
						}

						if (storageIndex >= 0)
						{
							var newStorage = p.ClonedProblem.Storage[storageIndex];

							// Store the index of the storage used by the chosen controller
							p.CalculatedProblem.StorageIndex = storageIndex;

							p.ClonedProblem.Storage.Clear();
							p.ClonedProblem.Storage.Add(newStorage);
						}
						else
						{
							p.ClonedProblem.Storage.Clear();
						}
						if (flywheel != null)
							p.ClonedProblem.Storage.Add(flywheel);
					}

				}
			}
			// Components that the result does not use are removed so the engine simulates only
			// this system.
			if (p.Result.HasHydro == false)
			{
				p.ClonedProblem.Hydro = null;
			}
			if (p.Result.HasHydrokinetic == false)
			{
				p.ClonedProblem.Hydrokinetics.Clear();
			}
			// A grid with extension on is kept even when the result has no grid.
			if (p.Result.HasGrid == false && p.ClonedProblem.Grid != null && p.ClonedProblem.Grid.GridExtension == false)
				p.ClonedProblem.Grid = null;
			if (p.Result.HasConverter == false)
				p.ClonedProblem.Converter = null;
			if (p.Result.HasBoiler == false)
				p.ClonedProblem.Boiler = null;
			if (p.Result.HasTlc == false)
				p.ClonedProblem.ThermalLoadControllers.Clear();

			var directory = Helper.GetTemporaryDirectory();
			var detailedResults = new DetailedResults();
			using (var cache = new TimeSeriesCache(p.ClonedProblem, TimeSeriesCache.SharingMode.File))
			{
				// Define the output columns that we need
				var context = new Homer2XmlWriterContext((p.ClonedProblem))
				{
					TimeSeriesFlag = true,
					TimeSeriesFileNames = cache.Names,
					Controller = controller,
					Utility = utility,
					UtilityIndex = utilityIndex,
					ResultSummary = new List<ResultSummary> { p.Result },
					ResilienceOutagesDisabled = p.ResilienceOutagesDisabled,
					ReliabilityOutagesDisabled = p.ReliabilityOutagesDisabled,

					GenerateDispatchLog = p.RunMode == TimeSeriesMode.DispatchLog,
					GeneratePeakshavingLog = p.RunMode == TimeSeriesMode.PeakShavingLog,
					GenerateEvChargingLog = p.RunMode == TimeSeriesMode.EvChargingLog,
				};

				if (p.ExtensionResolver != null)
				{
					context.ResolveLibraryPath = p.ExtensionResolver;
				}

				// Setup each single year problem (if not/using multiyear)
				if (!p.ClonedProblem.SimulationParameters.SystemControl.MultiYear.IsEnabled)
				{
					// Single-year runs report a fixed 50; multi-year runs report the count of
					// years done instead.
					p.Progress?.Report(50);

					// Each run gets its own random subdirectory, so output files never mix between
					// runs.
					var subdirectory = Directory.CreateDirectory(Path.Combine(directory, Path.GetRandomFileName())).FullName + Path.DirectorySeparatorChar;
					var problemFileName = Path.Combine(subdirectory, "problem.json");
					var engineResult = new Engine.Result { Success = true };
					try
					{
						p.ClonedProblem.Save(problemFileName, context);
					}
					catch
					{
						engineResult.Success = false;
						engineResult.ErrorMessage = "Error writing problem file.";
					}
					if (engineResult.Success)
					{
						engineResult = Engine.RunEngine(subdirectory, problemFileName, Engine.EngineRun.TimeSeries, false, null, p.CancellationToken, null);
					}
					if (engineResult.Success)
					{
						detailedResults.AddResultsFromDirectory(subdirectory, p.ClonedProblem, context);
						detailedResults.ResultProblems.Add(p.ClonedProblem);
					}
					else
					{
						Trace.WriteLine("An error occurred when running " + problemFileName + "\n" +
										string.Join("\n", p.Result.OptimizationDesignCases.Select(c => c.ToString())));

						// This throw is caught in the "catch" block in the HomerZip.WriteZip(...) function above.
						throw new ArgumentException(engineResult.ErrorMessage);
					}
				}
				else
				{
					var years = p.ClonedProblem.SimulationParameters.Economics.CompleteYears;
					var yearResults = new List<ResultSummary>(years);
					var problems = new List<SolviVelblem>();

					// Build year by year context
					foreach (var year in Enumerable.Range(0, years))
					{
						// Cancelling returns null rather than partial results, so callers must
						// handle null.
						if (p.CancellationToken.IsCancellationRequested)
							return null;

						var isFirstYear = year == 0;
						var yearProblem = MultiYear.BuildMultiYearProblem(p.ClonedProblem, year);
						context.Year = year;
						if (!isFirstYear)
						{
							// previous year result... required to calculate battery.             
							var resultSummary = new List<ResultSummary> { yearResults[year - 1] };
							context.ResultSummary = resultSummary.ToList();
						}

						var subdirectory = Directory.CreateDirectory(Path.Combine(directory, Path.GetRandomFileName())).FullName + Path.DirectorySeparatorChar;
						var problemFileName = Path.Combine(subdirectory, "problem.json");
						var engineResult = new Engine.Result { Success = true };
						try
						{
							yearProblem.Save(problemFileName, context);
						}
						catch
						{
							engineResult.Success = false;
							engineResult.ErrorMessage = "Error writing problem file.";
						}
						if (engineResult.Success)
						{
							engineResult = Engine.RunEngine(subdirectory, problemFileName, Engine.EngineRun.TimeSeries, false, null, p.CancellationToken, null);
						}
						if (engineResult.Success)
						{
							detailedResults.AddResultsFromDirectory(subdirectory, yearProblem, context);
							problems.Add(yearProblem);
							detailedResults.ResultProblems.Add(yearProblem);
							// AddResultsFromDirectory adds a summary with multi-year on, so Last()
							// is this year's summary.
							yearResults.Add(detailedResults.ResultSummaries.Last());
						}
						else
						{
							Trace.WriteLine("An error occurred when running " + problemFileName + "\n");

							// This throw is caught in the "catch" block in the HomerZip.WriteZip(...) function above.
							throw new ArgumentException(engineResult.ErrorMessage);
						}
						p.Progress?.Report(year + 1);
					}

					// The cash flow is built over all years from the year problems and summaries,
					// index for index.
					var cashFlow = CashFlow.Create(problems, yearResults);
					detailedResults.CashFlow = cashFlow;

				}
			}

			return detailedResults;
		}

		/// <summary>
		/// Will recalculate all economic variables of the all optimization cases.
		/// 
		/// Evolved from MainViewModel.UpdateCompareEconomicsVariables
		/// </summary>
		/// <param name="cancellationToken"></param>
		/// <param name="extensionResolver"></param>
		/// <param name="progress"></param>
		public void UpdateCompareEconomicsVariables(string baseOptimizationCaseId, CancellationToken cancellationToken,
			Func<IExtensionLibrary, string> extensionResolver, IProgress<int> progress = null)
		{
			if (CalculatedProblem == null || Results == null) return;

			// Clone calculated problem, so that we don't change the original values (values are stripped from extensions).
			var calculatedProblem = CalculatedProblem.Clone();
			var calculatedProblemHelper = new VariableHelper(calculatedProblem, false);

			var count = Results.SensitivityCases.Sum(x => x.Cases.Count);
			var i = 0;

			// I do not know why this part cannot be multi-threaded like the model calculation part can be. When I attempt to make it 
			// multithreaded I get a weird result where the number of "categories" is much greater in the multi-threaded version than
			// the single-thread version.
			foreach (var sensitivityCase in Results.SensitivityCases)
			{
				calculatedProblemHelper.SetValuesFromDesignCases(sensitivityCase.DesignCases);
				var allOptimizationCases = sensitivityCase.CategorizedCases.Concat(sensitivityCase.Cases).ToList();
				// Cases are compared to the case whose name matches the given id, or to null when
				// there is none.
				var baseOptimizationCase = allOptimizationCases.FirstOrDefault(x => x.ResultSummary.CaseName == baseOptimizationCaseId);
				foreach (var optimizationCase in allOptimizationCases)
				{
					i++;
					if (progress != null)
						progress.Report((100 * i) / count);

					optimizationCase.UpdateCompareEconomics(calculatedProblem, sensitivityCase, baseOptimizationCase, extensionResolver, true);

					if (cancellationToken.IsCancellationRequested) break;
				}
				if (cancellationToken.IsCancellationRequested) break;
			}
		}

		/// <summary>
		/// Will recalculate all economic variables of the all optimization cases.
		/// 
		/// Evolved from MainViewModel.UpdateCompareEconomicsVariables
		/// </summary>
		/// <param name="cancellationToken"></param>
		/// <param name="extensionResolver"></param>
		/// <param name="progress"></param>
		public void UpdateCompareEconomicsVariables(CancellationToken cancellationToken,
			Func<IExtensionLibrary, string> extensionResolver, IProgress<int> progress = null)
		{
			if (CalculatedProblem == null || Results == null) return;

			// Clone calculated problem, so that we don't change the original values (values are stripped from extensions).
			var calculatedProblem = CalculatedProblem.Clone();
			var calculatedProblemHelper = new VariableHelper(calculatedProblem, false);

			var count = Results.SensitivityCases.Sum(x => x.Cases.Count);
			var i = 0;

			// I do not know why this part cannot be multi-threaded like the model calculation part can be. When I attempt to make it 
			// multithreaded I get a weird result where the number of "categories" is much greater in the multi-threaded version than
			// the single-thread version.
			foreach (var sensitivityCase in Results.SensitivityCases)
			{
				calculatedProblemHelper.SetValuesFromDesignCases(sensitivityCase.DesignCases);
				var allOptimizationCases = sensitivityCase.CategorizedCases.Concat(sensitivityCase.Cases).ToList();
				foreach (var optimizationCase in allOptimizationCases)
				{
					i++;
					if (progress != null)
						progress.Report((100 * i) / count);

					optimizationCase.UpdateCompareEconomics(calculatedProblem, sensitivityCase, extensionResolver, true);

					if (cancellationToken.IsCancellationRequested) break;
				}
				if (cancellationToken.IsCancellationRequested) break;
			}
		}

		/// <summary>
		/// Calls nest: change events wait until the outermost transaction ends.
		/// </summary>
		internal void BeginChangeTransaction()
		{
			_pauseProblemChanged++;
		}

		internal void EndChangeTransaction()
		{
			_pauseProblemChanged--;
			// Many changes in a transaction give a single event, and only if something changed.
			if (_pauseProblemChanged == 0 && _problemHasChanged)
			{
				_problemHasChanged = false;
				RaiseProblemChanged();
			}
		}

		private void WatchProblem(SolviVelblem problem)
		{
			if (problem == null)
			{
				_watcher = null;
				return;
			}
			_watcher = new Watcher();
			_watcher.Watch(problem);
			_watcher.Changed += (sender, args) => RaiseProblemChanged();
		}

		private void RaiseProblemChanged()
		{
			// During a transaction the change is only noted, to be raised once when it ends.
			if (_pauseProblemChanged > 0)
			{
				_problemHasChanged = true;
				return;
			}
			using (new ProblemChangedTransaction(this))
			{
				ProblemChanged?.Invoke(this, EventArgs.Empty);
			}
		}

		public event EventHandler ProblemChanged;

		public IObservable<Unit> ProblemChangedObservable { get; private set; }

		public class DetailedResults
		{
			public List<ResultModel> ResultModels { get; set; } = new List<ResultModel>();
			public List<TimeSeriesData> TimeSeries { get; set; } = new List<TimeSeriesData>();
			public List<ResultSummary> ResultSummaries { get; set; } = new List<ResultSummary>();
			public CashFlow CashFlow { get; set; }
			public List<SolviVelblem> ResultProblems { get; } = new List<SolviVelblem>();
			public List<string> Directories { get; set; } = new List<string>();
			public List<DispatchLog> DispatchLogs;
			public List<PeakshavingLog> PeakshavingLogs;
			public List<EvChargingLog> EvChargingLogs;

			public int Count => Directories.Count;

			/// <summary>
			/// Reads one run's output files; results, time series and cash flow files must exist,
			/// or it throws.
			/// </summary>
			public void AddResultsFromDirectory(string directory, SolviVelblem problem, Homer2XmlWriterContext context)
			{
				// ResultModel... contains monthly ave stats on the various grid system types (active, inactive, hydro, etc.).
				// It is used in calculating Grid Sales (per the user specified grid penalty).
				var resultXmlPath = Path.Combine(directory, "results.xml");
				if (!File.Exists(resultXmlPath))
				{
					throw new FileNotFoundException(resultXmlPath);
				}
				ResultModels.Add(ResultModel.Create(resultXmlPath, problem, context));

				var resultBinPath = Path.Combine(directory, "results.bin");
				if (!File.Exists(resultBinPath))
				{
					Trace.WriteLine(File.ReadAllText(Path.Combine(directory, "problem.json")));
					throw new FileNotFoundException(resultBinPath);
				}
				var resultSummary = ResultSummaryReader.ReadResultSummaries(resultBinPath, problem, context).First();
				// Summaries are kept only for multi-year runs or multi-day outages, which need
				// them afterwards.
				if (problem.SimulationParameters.SystemControl.MultiYear.IsEnabled || problem.SimulationParameters.OutageSettings.MultidayOutages.HasOutages)
				{
					ResultSummaries.Add(resultSummary);
				}

				// this is a map from "Column Heading / System name (for multi-system time series files)" to the Field that it represents.
				var columns = problem.MapComponentNameToType();
				// We need this mapping for when there are multiple ReneableSources since they share the same "Field"
				var componentIndices = problem.MapComponentNameToIndex();

				var tsPath = Path.Combine(directory, "timeseries.bin");
				if (!File.Exists(tsPath))
				{
					throw new FileNotFoundException(tsPath);
				}
				TimeSeries.Add(new TimeSeriesData(tsPath, columns, componentIndices));

				// We perform a cash flow calculation using the time series data to get detailed avg rate of system usage over the year 
				// (the user may choose to override fuel cost). This is usually only performed when we have an outage or the user has
				// chosen to override the cost of fuel. 
				// The miscline within file contains fuel volume calculated by the engine for the entire model lifetime. 
				// These values are used to calculate the annual volume by dividing the engine calculations by the number of years in
				// the project. Then it calculates the damage correction given the modification of the fuel cost.
				var cashFlowPath = Path.Combine(directory, "cashflow.xml");
				if (!File.Exists(cashFlowPath))
				{
					throw new FileNotFoundException(cashFlowPath);
				}
				CashFlow = CashFlow.Create(problem, resultSummary);

				if (context.GenerateDispatchLog)
				{
					if (problem.Controllers.Any(c => c.SupportsDispatchLog))
					{
						if (DispatchLogs == null)
						{
							DispatchLogs = new List<DispatchLog>();
						}
						// path of dispatch log csv file
						int currentYear = problem.SimulationParameters.SystemControl.Year;
						if (context.Year != null)
						{
							currentYear = currentYear + context.Year.Value;
						}
						DispatchLogs.Add(new DispatchLog(Path.Combine(directory, "timeseries.log"),
							problem.SimulationParameters.SystemControl.TimestepInMinutes, currentYear));
					}
				}

				if (context.GeneratePeakshavingLog)
				{
					if (problem.Controllers.Any(c => c is PeakShavingController))
					{
						if (PeakshavingLogs == null)
						{
							PeakshavingLogs = new List<PeakshavingLog>();
						}
						// path of dispatch log csv file
						PeakshavingLogs.Add(new PeakshavingLog(Path.Combine(directory, "peakshaving.log")));

					}
				}

				if (context.GenerateEvChargingLog)
				{
					if (EvChargingLogs == null)
					{
						EvChargingLogs = new List<EvChargingLog>();
					}
					// path of dispatch log csv file
					EvChargingLogs.Add(new EvChargingLog(Path.Combine(directory, "evcharging.log")));
				}

				// The directory is recorded last, so Count counts only runs that loaded in full.
				Directories.Add(directory);
			}

			public void Cleanup()
			{
				// Kept artifacts leave both the time series and the directories in place.
				if (StaticBrinotiaBase.PreserveArtifacts) return;

				// Time series are disposed before their directories are deleted, since they read
				// from files inside them.
				foreach (var ts in TimeSeries)
				{
					ts?.Dispose();
				}
				foreach (var directory in Directories)
				{
					ObjectExtensions.SafeDeleteDirectory(directory);
				}

				// It may contain allocated unmanaged data.
				TimeSeries.Clear();
			}
		}
	}
}
