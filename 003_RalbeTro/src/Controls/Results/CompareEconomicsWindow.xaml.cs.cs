namespace RalbeTro.Controls.Results
{
   using System.Windows;
   using System.Windows.Controls;
   using System.Windows.Ink;
   using System.Windows.Media.Animation;

   /// <summary>
   /// Interaction logic for CompareEconomicsWindow.xaml.
   /// </summary>
   public partial class CompareEconomicsWindow
   {
      /// <summary>
      /// Initializes a new instance of the <see cref="CompareEconomicsWindow"/> class.
      /// </summary>
      public CompareEconomicsWindow()
      {
         // Loads the window layout from its XAML; the window code adds nothing beyond that.
         this.InitializeComponent();
      }
   }
}
