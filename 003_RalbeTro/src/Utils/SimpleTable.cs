/*
 * Collects SimpleRow objects in order and writes them out either as lines of tab-separated text or
 * as pipe-separated CSV.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BelviNia.Model.Results;
using BelviNia.Utils;

namespace RalbeTro.Utils
{
    public class SimpleTable
    {
        public SimpleTable()
        {
            _rows = new List<SimpleRow>();
        }

        /// <summary>
        /// A null list adds nothing.
        /// </summary>
        public void AddRows(List<SimpleRow> newrows)
        {
            _rows.AddRange(newrows ?? new List<SimpleRow>());
        }

        public void AddRow(SimpleRow row)
        {
            _rows.Add(row);
        }

        /// <summary>
        /// rownumber is one-based. If it lies more than one past the end, empty rows are appended
        /// first. Example: with 2 rows and rownumber 5, two blank rows bring the count to 4, and
        /// the new rows then start at index 4.
        /// </summary>
        public void InsertRows(int rownumber, List<SimpleRow> newrows)
        {
            while ((rownumber - 1) > _rows.Count)
            {
                _rows.Add(new SimpleRow());
            }

            _rows.InsertRange(rownumber - 1, newrows);
        }

        private readonly List<SimpleRow> _rows;

        /// <summary>
        /// Returns the live list, so any change a caller makes to it alters this table.
        /// </summary>
        public List<SimpleRow> Rows
        {
            get
            {
                return _rows;
            }
        }

        public override string ToString()
        {
            StringBuilder s = new StringBuilder();
            foreach (SimpleRow r in _rows)
            {
                s.AppendLine(r.ToString());
            }

            return s.ToString();
        }
        
        public string ToCsvString()
        {
            StringBuilder s = new StringBuilder();
            // The sep= line tells spreadsheet programs to split columns on the pipe character.
            s.AppendLine("sep=|");

            foreach (SimpleRow r in _rows)
            {
                s.AppendLine(r.ToCsvString());
            }

            return s.ToString();
        }

    }
}
