/*
 * Base view model for the variable editors. It selects the problem's enabled variables of one
 * decision kind that either have enough values or belong to a linked group, sorts them by id, and
 * lays their values out as a fixed grid of rows with one column per variable. Row error and
 * property events drive the HasErrors flag and a hook for subclasses. Save writes each column's
 * non-null cells back to its variable.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using BelviNia.Model;
using BelviNia.Model.Optimization;
using JalleTro;

namespace RalbeTro.Controls.Design.Variables {
    public abstract class VariablesEditorViewModel : ViewModelBase {
        private VariableHelper _helper;
        private List<VariableData> _variables;
        private List<DynamicDataRow> _rows;
        private bool _hasErrors;
        /// <summary>
        /// Fixed number of grid rows built for every editor, however many values the variables
        /// hold.
        /// </summary>
        protected const int MaxRowsNumber = 100;

        protected VariablesEditorViewModel(
            SolviVelblem problem,
            DecisionKind kind,
            int minimumNumberOfValues
        ) {
            Problem = problem;
            Kind = kind;
            MinimumNumberOfValues = minimumNumberOfValues;

            Build();
        }

        protected void Build() {
            Problem.CheckLinkedVariables();
            // This lookup lets a linked variable pass the filter even when it has fewer values
            // than the minimum.
            var linkedVariables = Problem
                .LinkedVariables.SelectMany(x => x.Variables)
                .ToLookup(x => x, x => x);

            Helper = new VariableHelper(Problem, false, false, false);

            var variables = Helper
                .Variables.Where(x => x.Kind == Kind && !x.Variable.Disabled)
                .Where(
                    x =>
                        x.Values.Count >= MinimumNumberOfValues
                        || linkedVariables.Contains(x.Variable)
                )
                .ToList();

            variables.Sort(new VariableEditorComparer());

            Variables = variables;

            Rows = Enumerable
                .Range(0, MaxRowsNumber)
                .Select(
                    i => {
                        // Row i holds value i of every variable, or null past its last value; for
                        // example, a variable with 3 values fills rows 0 to 2 and leaves rows 3 to
                        // 99 empty.
                        var row = new DynamicDataRow(_helper);

                        foreach (var v in _variables) {
                            row[v.Id] = GetVariableValueAt(v, i);
                        }

                        // These handlers keep HasErrors and subclass state current as cells are
                        // edited.
                        row.ErrorsChanged += OnRowErrorsChanged;
                        row.PropertyChanged += OnRowPropertyChanged;
                        return row;
                    }
                )
                .ToList();

            // Sets the initial flag, since no row event has fired yet.
            UpdateHasErrors();
        }

        protected SolviVelblem Problem { get; }
        protected DecisionKind Kind { get; }
        private int MinimumNumberOfValues { get; }
        protected VariableHelper Helper { get => _helper; private set => _helper = value; }

        public List<VariableData> Variables {
            get => _variables;
            set => Set(ref _variables, value);
        }

        public List<DynamicDataRow> Rows {
            get => _rows;
            set => Set(ref _rows, value);
        }

        public bool HasErrors {
            get => _hasErrors;
            set => Set(ref _hasErrors, value);
        }

        public void Save() {
            foreach (var variable in _variables) {
                SaveVariable(variable);
            }

            Problem.CheckLinkedVariables();
        }

        /// <summary>
        /// Cells are gathered top to bottom and nulls are skipped, so blank rows close up; for
        /// example, 1, empty, 3 saves as [1, 3].
        /// </summary>
        protected void SaveVariable(VariableData variable) {
            var data = Rows.Select(x => x[variable.Id])
                .Where(x => x != null)
                .ToList();

            var currentData = variable.Values.Cast<object>().ToList();
            // A sequence that is equal element by element skips SetValues entirely.
            if (data.SequenceEqual(currentData)) {
                return;
            }

            variable.Variable.SetValues(data);

            // If Values is empty afterwards, one default instance of ValueType is appended, for
            // example 0 for int.
            if (variable.Values.Count == 0) {
                variable.Values.Add(Activator.CreateInstance(variable.ValueType));
            }
        }

        protected static object GetVariableValueAt(VariableData v, int index) {
            // ValueType must be a value type for Nullable<> to accept it. A nullable created with
            // no argument boxes to null, and one created with a value boxes to the plain value.
            var type = typeof(Nullable<>).MakeGenericType(v.ValueType);

            if (index >= v.Values.Count) {
                return Activator.CreateInstance(type);
            }

            return Activator.CreateInstance(type, v.Values[index]);
        }

        private void OnRowErrorsChanged(
            object sender,
            DataErrorsChangedEventArgs args
        ) {
            UpdateHasErrors();
        }

        protected virtual void OnRowPropertyChanged(
            object sender,
            PropertyChangedEventArgs e
        ) {
        }

        protected void UpdateHasErrors() {
            HasErrors = Rows.Any(GetRowHasErrors);
        }

        protected virtual bool GetRowHasErrors(DynamicDataRow row) {
            return row.HasErrors;
        }
    }

    public class VariableEditorComparer : Comparer<VariableData> {
        /// <summary>
        /// Ids are compared with the default string comparer, which is culture-sensitive.
        /// </summary>
        public override int Compare(VariableData x, VariableData y) {
            return Comparer<string>.Default.Compare(x.Id, y.Id);
        }
    }
}
