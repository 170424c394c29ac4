/*
 * Code-behind for the case comparison view. It hands its two grids out for printing at a requested
 * size. It also turns a double-click on the case grid into the view model's details command,
 * passing the enclosing window as the command parameter.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using RalbeTro.Utils;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace RalbeTro.Controls.Results
{
	/// <summary>
	/// Interaction logic for CompareEconomicsCasesView.xaml
	/// </summary>
	public partial class CompareEconomicsCasesView
	{
		public CompareEconomicsCasesView()
		{
			InitializeComponent();
		}

		public RadGridView PrintComparedCasesGrid(double width, double height)
		{
			ComparedCasesGrid.Width = width;
			ComparedCasesGrid.Height = height;
			// The clip rectangle starts 30 units down, so the top 30-unit strip of the grid is not
			// drawn; the bottom edge of the clip is the requested height.
			ComparedCasesGrid.Clip = new System.Windows.Media.RectangleGeometry(new Rect(new Point(0, 30), new Point(width, height)));
			return ComparedCasesGrid;
		}

		public RadGridView PrintMetricsGrid(double width, double height)
		{
			MetricsGrid.Width = width;
			MetricsGrid.Height = height;
			MetricsGrid.Clip = new System.Windows.Media.RectangleGeometry(new Rect(new Point(0, 30), new Point(width, height)));
			foreach (var column in MetricsGrid.Columns)
			{
				// Every metrics column gets the same fixed width of 150 for printing.
				column.Width = 150;
			}
			return MetricsGrid;
		}

		private void CaseGrid_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			var win = VisualTreeFinder.FindParentControl<Window>(this);
			// This cast requires the DataContext to be a CompareEconomicsCasesViewModel, and it
			// throws for any other type.
			var vm = (CompareEconomicsCasesViewModel) DataContext;
			// The enclosing window is passed as the parameter, and the view model uses it as the
			// owner of the details dialog.
			if (vm.DetailsCommand.CanExecute(win))
			{
				vm.DetailsCommand.Execute(win);
			}
		}
	}
}
