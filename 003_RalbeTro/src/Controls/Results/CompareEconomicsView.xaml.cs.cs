namespace RalbeTro.Controls.Results
{
   using System.Windows;
   using System.Windows.Controls;
   using System.Windows.Ink;
   using System.Windows.Media.Animation;
   using Telerik.Windows.Controls;

   /// <summary>
   /// Interaction logic for CompareEconomicsView.xaml.
   /// </summary>
   public partial class CompareEconomicsView
   {
      /// <summary>
      /// Initializes a new instance of the <see cref="CompareEconomicsView"/> class.
      /// </summary>
      public CompareEconomicsView()
      {
         // InitializeComponent creates the named chart fields used below, so the print methods
         // cannot run before the constructor finishes.
         this.InitializeComponent();
      }
      /// <summary>
      /// Sets the print height and width for the cumulative discounted comparison chart.
      /// </summary>
      /// <param name="width">The print width.</param>
      /// <param name="height">The print height.</param>
      /// <returns></returns>
      public RadCartesianChart PrintBothCumulativeDiscountedChart(double width, double height)
      {
         return this.PrintChart(this.BothCumulativeDiscountedChart, width, height);
      }
      /// <summary>
      /// Sets the print height and width for the annual nominal selected flow chart.
      /// </summary>
      /// <param name="width">The print width.</param>
      /// <param name="height">The print height.</param>
      /// <returns></returns>
      public RadCartesianChart PrintSelectedAnnualNominalChart(double width, double height)
      {
         return this.PrintChart(this.SelectedAnnualNominalChart, width, height);
      }
      /// <summary>
      /// Sets the print height and width for the annual nominal current flow chart.
      /// </summary>
      /// <param name="width">The print width.</param>
      /// <param name="height">The print height.</param>
      /// <returns></returns>
      public RadCartesianChart PrintCurrentAnnualNominalChart(double width, double height)
      {
         return this.PrintChart(this.CurrentAnnualNominalChart, width, height);
      }
      /// <summary>
      /// Sizes the live chart in place and returns the same instance, not a copy, so the on-screen
      /// chart keeps the print width and height until something resizes it again.
      /// </summary>
      private RadCartesianChart PrintChart(RadCartesianChart chart, double width, double height)
      {
         chart.Width = width;
         chart.Height = height;
         return chart;
      }
   }
}
