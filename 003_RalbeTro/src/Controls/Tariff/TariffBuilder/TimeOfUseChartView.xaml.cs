/*
 * Draws a boolean grid as a small bitmap with labeled axes. Setting Map rebuilds the image through
 * the dependency property callback. OnLoaded places hour ticks on the vertical axis and day ticks
 * on the horizontal one.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using RalbeTro.Utils;
using BelviNia.Genability.Model.Tariff;
using SelnoVel.Reporting.Plots;

namespace RalbeTro.Controls.Tariff.TariffBuilder
{
	public partial class TimeOfUseChartView
	{
		public TimeOfUseChartView()
		{
			this.InitializeComponent();
		}

		public static readonly DependencyProperty MapProperty = DependencyProperty.Register("Map", typeof(bool[][]),typeof(TimeOfUseChartView), new PropertyMetadata(null,OnMapChanged));

		public bool[][] Map
		{
			get { return (bool[][]) GetValue(MapProperty); }
			set { SetValue(MapProperty, value); }
		}

		private static void OnMapChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
		{
			((TimeOfUseChartView) sender).OnMapChanged();
		}

		private void OnMapChanged()
		{
			var source = CreateImage(Map);
			MapImage.Source = source;
		}

		private ImageSource CreateImage(bool[][] data)
		{
			// Null or empty input yields a blank image instead of a zero-sized bitmap.
			if (data == null || data.Length == 0 || data[0].Length == 0)
			{
				return new BitmapImage();
			}

			var off = Colors.Black;
			var on = Colors.Green;

			// The outer index is the column and the inner index is the row; every column is read
			// up to data[0].Length.
			var width = data.Length;
			var height = data[0].Length;

			var bmp = new WriteableBitmap(width, height, 96,96, PixelFormats.Bgr32, null);
			var pixels = new int[width * height];

			foreach (var w in Enumerable.Range(0, width))
			{
				foreach (var h in Enumerable.Range(0, height))
				{
					// Rows are flipped so row 0 lands at the bottom: with width 3 and height 2,
					// data[1][0] goes to pixel 1*3+1 = 4.
					var invertedHeight = height - h - 1;
					var color = data[w][h] ? on : off;
					pixels[invertedHeight * width + w] = color.ToRgbBytes();
				}
			}

			var rect = new Int32Rect(0, 0, width, height);

			// The stride is 4 * width because Bgr32 uses four bytes per pixel.
			bmp.WritePixels(rect, pixels,4 * width,0);

			return bmp;
		}

		private void OnLoaded(object sender, RoutedEventArgs e)
		{
			VerticalAxis.Ticks = new Tick[]
			{
				new Tick {T = 0/24.0, Label = "0"},
				new Tick {T = 6/24.0, Label = "6"},
				new Tick {T = 12/24.0, Label = "12"},
				new Tick {T = 18/24.0, Label = "18"},
				new Tick {T = 24/24.0, Label = "24"},
			};

			// Each day takes one seventh of the axis, and the half-day offset centers each label
			// in its band, so Mon sits at 1/14.
			double weekDays = 1.0 / 7;
			double tickOffset = weekDays * 0.5;
			HorizontalAxis.Ticks = new System.Collections.Generic.List<Tick>
			{
				new Tick {T = tickOffset + 0 * weekDays, Label = "Mon"},
				new Tick {T = tickOffset + 1 * weekDays, Label = "Tue"},
				new Tick {T = tickOffset + 2 * weekDays, Label = "Wed"},
				new Tick {T = tickOffset + 3 * weekDays, Label = "Thu"},
				new Tick {T = tickOffset + 4 * weekDays, Label = "Fri"},
				new Tick {T = tickOffset + 5 * weekDays, Label = "Sat"},
				new Tick {T = tickOffset + 6 * weekDays, Label = "Sun"},
			};
		}
	}
}
