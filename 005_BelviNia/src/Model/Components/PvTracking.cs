namespace BelviNia.Model.Components
{
    /// <summary>
    /// Names for the PV tracking codes that PV.Tracking stores: 0 no tracking, 4 horizontal axis with
    /// continuous adjustment, 5 vertical axis with continuous adjustment, 6 two axes. Tracking kinds the
    /// model has no code for get codes it never stores; the horizontal axis with monthly, weekly or daily
    /// adjustment (1 to 3) has no name here.
    /// </summary>
    public static class PvTracking
    {
        public const int None = 0;
        public const int HorizontalSingleAxis = 4;
        public const int VerticalSingleAxis = 5;
        public const int TwoAxis = 6;
        public const int TiltedSingleAxis = 7;
        public const int HorizontalSingleAxisAzimuth = 8;
        public const int FixedSlopeVariableAzimuth = 9;
    }
}
