/*
 * Builds one table row as an ordered list of SimpleCell objects and renders it as text,
 * tab-separated for display or pipe-separated for export. Every constructor and add method appends
 * to the end of the list, so the order of the cells is the order of the calls.
 */
using System.Collections.Generic;
using BelviNia.Model.Results;
using BelviNia.Utils;

namespace RalbeTro.Utils
{
    public class SimpleRow
    {
        public SimpleRow()
        {
            _cells = new List<SimpleCell>();
        }
        public SimpleRow(string str)
        {
            _cells = new List<SimpleCell> { new SimpleCell(str) };
        }

        /// <summary>
        /// Each string becomes one cell. The params overload below does the same for a literal
        /// argument list.
        /// </summary>
        public SimpleRow(List<string> strList)
        {
            _cells = new List<SimpleCell>();
            foreach (string s in strList)
            {
                AddCell(s);
            }
        }

        public SimpleRow(params string[] strArray)
        {
            _cells = new List<SimpleCell>();
            foreach (string s in strArray)
            {
                AddCell(s);
            }
        }

        /// <summary>
        /// Produces three cells: the label, then the quantity's value and its units.
        /// </summary>
        public SimpleRow(string str, Quantity q)
        {
            _cells = new List<SimpleCell> { new SimpleCell(str) };
            AddQuantityPair(q);
        }

        private readonly List<SimpleCell> _cells;

        public void AddCell()
        {
            _cells.Add(new SimpleCell(""));
        }
        public void AddCell(string str)
        {
            _cells.Add(new SimpleCell(str));
        }

        public void AddCell(decimal? d, string param = "N")
        {
            _cells.Add(new SimpleCell(d, param));
        }

        public void AddCell(SimpleCell c)
        {
            _cells.Add(c);
        }

        /// <summary>
        /// Always adds exactly two cells so that columns stay aligned. A null quantity gives "N/A"
        /// and an empty units cell.
        /// </summary>
        public void AddQuantityPair(Quantity q)
        {
            _cells.Add(new SimpleCell(q?.Value, "N"));
            _cells.Add(new SimpleCell(q?.Units ?? ""));
        }

        public void AddQuantityPair(decimal v, string u = "")
        {
            _cells.Add(new SimpleCell(v, "N"));
            _cells.Add(new SimpleCell(u));
        }

        /// <summary>
        /// Throws for an index outside the range 0 to Count - 1.
        /// </summary>
        public SimpleCell Cell(int index)
        {
            return _cells[index];
        }

        public int Count
        {
            get { return _cells.Count; }
        }

        /// <summary>
        /// string.Join calls each cell's ToString, which returns its Contents.
        /// </summary>
        public override string ToString()
        {
            return string.Join("\t", _cells);
        }

        /// <summary>
        /// Uses the pipe separator that SimpleTable.ToCsvString declares in its header line.
        /// </summary>
        public string ToCsvString()
        {
            return string.Join("|", _cells);
        }

    }
}
