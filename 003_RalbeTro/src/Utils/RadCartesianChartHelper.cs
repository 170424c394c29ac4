/*
 * Exposes an attached property holding a list of annotations, and on a RadCartesianChart each new
 * value replaces the chart's annotations. Values arrive through SetAnnotationsCollection or
 * XAML/binding, and WPF runs the change callback only when the stored value changes.
 */
using System.Collections.Generic;
using System.Windows;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.ChartView;

namespace RalbeTro.Utils {
  public static class RadCartesianChartHelper {
    public static readonly DependencyProperty AnnotationsCollectionProperty =
      DependencyProperty.RegisterAttached(
        "AnnotationsCollection",
        typeof(List<CartesianChartAnnotation>),
        typeof(RadCartesianChartHelper),
        new PropertyMetadata(OnAnnotationsCollectionsChanged));

    /// <summary>
    /// Событие изменения коллекциианнотаций
    /// </summary>
    private static void OnAnnotationsCollectionsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
      // Non-chart targets are ignored, so setting the property elsewhere has no effect.
      if (!(d is RadCartesianChart chart))
        return;

      // Clearing happens before the null check, so setting null removes every annotation: two
      // shown annotations become zero.
      chart.Annotations.Clear();

      if (!(e.NewValue is List<CartesianChartAnnotation> anns))
        return;

      // Items are added in list order, and later edits to the same list are not picked up, because
      // only assigning a different value runs this callback.
      foreach (var ann in anns)
        chart.Annotations.Add(ann);
    }

    /// <summary>
    /// Сеттер, коллекции аннотаций
    /// </summary>
    /// <param name="d">Объект</param>
    /// <param name="annotations">Аннотации</param>
    public static void SetAnnotationsCollection(DependencyObject d,
      List<CartesianChartAnnotation> annotations) {
      d.SetValue(AnnotationsCollectionProperty, annotations);
    }

    /// <summary>
    /// Геттер, коллекции аннотаций
    /// </summary>
    /// <param name="d">Объект</param>
    public static List<CartesianChartAnnotation> GetAnnotationsCollection(DependencyObject d) {
      return (List<CartesianChartAnnotation>)d.GetValue(AnnotationsCollectionProperty);
    }
  }
}
