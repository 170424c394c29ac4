namespace RalbeTro.Controls.Results
{
   using System.Windows;
   using System.Windows.Controls;
   using System.Windows.Ink;
   using System.Windows.Media.Animation;
   using Telerik.Windows.Controls.ChartView;

   /// <summary>
   /// Interaction logic for CostSummaryView.xaml.
   /// </summary>
   public partial class CostSummaryView
   {
      /// <summary>
      /// Initializes a new instance of the <see cref="CostSummaryView"/> class.
      /// </summary>
      public CostSummaryView()
      {
         // Loads the cost summary chart layout from its XAML; the view code adds nothing beyond
         // that.
         this.InitializeComponent();
      }
   }
}
