/*
 * A Button subclass that looks up its default style by its own type and loads its XAML content.
 */
using System.Windows;
using System.Windows.Controls;

namespace RalbeTro.Utils
{  
  public partial class HomerButton : Button
  {
    static HomerButton()
    {
      DefaultStyleKeyProperty.OverrideMetadata(typeof(HomerButton), new FrameworkPropertyMetadata(typeof(HomerButton)));

    }

    public HomerButton()
    {
      InitializeComponent();
    }
  }
}
