namespace RalbeTro.Controls.Results
{
   using System.Windows;
   using System.Windows.Controls;
   using System.Windows.Ink;
   using System.Windows.Media.Animation;

   /// <summary>
   /// Interaction logic for ConverterResultsView.xaml.
   /// </summary>
   public partial class ConverterResultsView
   {
      /// <summary>
      /// Initializes a new instance of the <see cref="ConverterResultsView" /> class.
      /// </summary>
      public ConverterResultsView()
      {
         // Loads the converter results layout from its XAML; the view code adds nothing beyond
         // that.
         this.InitializeComponent();
      }
   }
}
