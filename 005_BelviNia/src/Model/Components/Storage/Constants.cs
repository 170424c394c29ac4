namespace BelviNia.Model.Components.Storage
{
    /// <summary>
    /// Physical and calendar constants of the storage models, in decimal so they combine with the
    /// model parameters without conversion.
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// The zero that parameters are compared with and bounded by.
        /// </summary>
        public const decimal CommonZeroValue = 0M;

        /// <summary>
        /// Hours in a 365-day year.
        /// </summary>
        public const decimal HoursPerYear = 8760M;

        /// <summary>
        /// Added to a temperature in degrees Celsius to give kelvin.
        /// </summary>
        public const decimal CelsiusToKelvin = 273.15M;
    }
}
