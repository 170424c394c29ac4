/*
 * Turns a sequence of variable data into Telerik grid columns, one per variable. Each column is
 * bound to the row member named by the variable's id with special characters removed. Headers
 * carry the display name, deprecation and optimizer state, and continuous or auto variables get
 * read-only columns. When grouping is on, groups with more than one variable get sequential
 * numeric names, and columns are ordered by that name. The conversion is one-way.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using BelviNia.Model;
using Telerik.Windows.Controls;
using Binding = System.Windows.Data.Binding;
using GridViewColumnCollection = Telerik.Windows.Controls.GridViewColumnCollection;

namespace RalbeTro.Controls.Design.Variables {
    internal class VariableDataColumnConverter : IValueConverter {
        public VariableDataColumnConverter() {
            UseGrouping = false;
        }

        public bool UseGrouping { get; set; }
        public string Format { get; set; }
        public Style DisabledCellStyle { get; set; }

        public object Convert(
            object value,
            Type targetType,
            object parameter,
            CultureInfo culture
        ) {
            // Any other input, including null, yields no columns.
            if (!(value is IEnumerable<VariableData>)) {
                return null;
            }

            var variables = ((IEnumerable<VariableData>)value).ToList();

            var groups = new Dictionary<int, string>();
            var index = 1;

            // For example, group keys 5 (two variables), 7 (one) and 9 (three) map to "1", "" and
            // "2", numbered in order of first appearance.
            foreach (var grouping in variables.GroupBy(x => x.Group)) {
                if (grouping.ToList().Count() > 1) {
                    groups[grouping.Key] = index++.ToString("D0");
                }
                else {
                    groups[grouping.Key] = "";
                }
            }

            var dataColumns = variables.Select(
                (VariableData v) => {
                    var header = new VariableColumnHeader {
                        Text = v.GetDisplayNameForHeader(),
                        IsDeprecated = v.Deprecated,
                        DeprecationTip = v.DeprecatedToolTip,
                        CanUseOptimizer = v.CanUseOptimizer,
                        UseOptimizer = v.CanUseOptimizer && v.IsContinuous
                    };

                    var dataColumn = new GridViewDataColumn {
                        DataMemberBinding = new Binding(
                            DynamicDataRow.RemoveSpecialIdCharacters(v.Id)
                        ),
                        Header = header,
                        TextAlignment = TextAlignment.Right,
                        HeaderTextAlignment = TextAlignment.Center,
                        Width = 100,
                        CellStyleSelector = parameter as StyleSelector,
                        CellStyle = parameter is StyleSelector
                            ? null
                            : (v.IsContinuous || v.IsAuto
                                ? DisabledCellStyle
                                : null),
                        ColumnGroupName = UseGrouping ? groups[v.Group] : null,
                        IsReadOnly = v.IsContinuous || v.IsAuto
                    };

                    // Keeps the header's UseOptimizer in two-way sync with the variable's
                    // IsContinuous, so toggling it in the header changes the variable.
                    SetOptimizerBinding(v, header);

                    return dataColumn;
                }
            );

            if (UseGrouping) {
                // The ordering compares group names as strings, so the empty names of
                // single-variable groups come first and "10" sorts before "2".
                dataColumns = dataColumns.OrderBy(x => x.ColumnGroupName);
            }

            var columns = new GridViewColumnCollection();
            // The projection above is lazy; the columns and their header bindings are created only
            // when they are enumerated here.
            columns.AddRange(dataColumns);
            return columns;
        }

        private void SetOptimizerBinding(VariableData v, VariableColumnHeader header) {
            // Without the optimizer, the header keeps UseOptimizer false, as it was set when the
            // header was built.
            if (!v.CanUseOptimizer) {
                return;
            }

            var binding = new Binding {
                Source = v,
                Path = new PropertyPath("IsContinuous"),
                Mode = BindingMode.TwoWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            };
            BindingOperations.SetBinding(
                header,
                VariableColumnHeader.UseOptimizerProperty,
                binding
            );
        }

        public object ConvertBack(
            object value,
            Type targetType,
            object parameter,
            CultureInfo culture
        ) {
            throw new NotSupportedException();
        }
    }
}
