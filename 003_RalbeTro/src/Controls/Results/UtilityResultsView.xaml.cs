using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using RalbeTro.Controls.Results;
using BelviNia.Model.Results;
using System.ComponentModel;

namespace RalbeTro.Controls.Results
{
	/// <summary>
	/// Interaction logic for UtilityResultsView.xaml
	/// </summary>
	public partial class UtilityResultsView : UserControl
	{
		public UtilityResultsView()
		{
			InitializeComponent();
		}

		private void OnAutoGeneratingColumn(object sender, DataGridAutoGeneratingColumnEventArgs e)
		{
			string displayName = GetPropertyDisplayName(e.PropertyDescriptor);

			if (!string.IsNullOrEmpty(displayName))
				e.Column.Header = displayName;
		}

		/// <summary>
		/// The descriptor arrives as object, so this accepts either a PropertyDescriptor or a
		/// PropertyInfo. Any other type, or the lack of a usable attribute, gives null.
		/// </summary>
		private static string GetPropertyDisplayName(object descriptor)
		{
			var pd = descriptor as PropertyDescriptor;
			if (pd != null)
			{
				// Check for DisplayName attribute and set the column header accordingly
				var displayName = pd.Attributes[typeof(DisplayNameAttribute)] as DisplayNameAttribute;
				// Attributes equal to DisplayNameAttribute.Default are skipped, which leaves the
				// generated header in place.
				if (displayName != null && displayName != DisplayNameAttribute.Default)
					return displayName.DisplayName;
			}
			else
			{
				PropertyInfo pi = descriptor as PropertyInfo;
				if (pi != null)
					// Check for DisplayName attribute and set the column header accordingly
					foreach (DisplayNameAttribute displayName in pi.GetCustomAttributes(typeof(DisplayNameAttribute), true))
					{
						if (displayName != null && displayName != DisplayNameAttribute.Default)
							return displayName.DisplayName;
					}
			}

			return null;
		}
	}
}
