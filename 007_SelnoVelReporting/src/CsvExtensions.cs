namespace SelnoVel.Reporting {
    /// <summary>
    /// Helpers for the CSV text that the reports hand to their charts.
    /// </summary>
    public static class CsvExtensions {
        /// <summary>
        /// Makes text safe as one CSV cell: text holding a comma, a quote or a line break is put in
        /// quotes, with quotes doubled; null becomes an empty cell.
        /// </summary>
        public static string ToCsvCell(this string self) {
            if(self == null) {
                return string.Empty;
            }
            if(self.IndexOfAny(new[] { ',', '"', '\r', '\n' }) < 0) {
                return self;
            }
            return "\"" + self.Replace("\"", "\"\"") + "\"";
        }
    }
}
