/*
 * Shows a text box's validation errors in a tooltip above it when the box loses focus, and closes
 * that tooltip 2.5 seconds later. Attaching builds the tooltip, binds its content to the box's
 * error list through ValidationErrorsToStringConverter, creates the timer and hooks the focus and
 * tooltip-opening events. Detaching undoes each of these steps. On focus loss the text binding is
 * pushed to its source so validation runs, and the tooltip opens and the timer starts only if
 * errors result. The timer callback then closes the tooltip on the UI thread.
 */
using System;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Interactivity;

namespace RalbeTro.Utils
{
    public class ErrorToolTipBehavior : Behavior<TextBox>
    {
        private static readonly TimeSpan Duration = TimeSpan.FromMilliseconds(2500.0);
        private ToolTip _toolTip;
        private Timer _timer;

        protected override void OnAttached()
        {
            base.OnAttached();
            var binding = new Binding {
                Path = new PropertyPath(Validation.ErrorsProperty),
                Source = AssociatedObject,
                Converter = new ValidationErrorsToStringConverter()
            };
            _toolTip = new ToolTip {
                Placement = PlacementMode.Top,
                PlacementTarget = AssociatedObject
            };
            _toolTip.SetBinding(ContentControl.ContentProperty, binding);
            AssociatedObject.ToolTip = _toolTip;
            // Created with no due time, so it stays idle until ShowToolTip schedules it.
            _timer = new Timer(OnToolTipTimeout);
            AssociatedObject.LostFocus += OnLostFocus;
            ToolTipService.AddToolTipOpeningHandler(AssociatedObject, OnToolTipOpening);
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.LostFocus -= OnLostFocus;
            ToolTipService.RemoveToolTipOpeningHandler(AssociatedObject, OnToolTipOpening);
            _timer.Dispose();
            _timer = null;
            AssociatedObject.ToolTip = null;
            BindingOperations.ClearBinding(_toolTip, ContentControl.ContentProperty);
            _toolTip = null;
        }

        private void OnLostFocus(object sender, RoutedEventArgs args)
        {
            Validate();
            if (!Validation.GetHasError(AssociatedObject))
                return;
            ShowToolTip();
        }

        private void OnToolTipTimeout(object state)
        {
            // Timer callbacks run on a thread-pool thread, so closing the tooltip is handed to the
            // dispatcher that owns it.
            Dispatcher.Invoke(HideToolTip);
        }

        private void OnToolTipOpening(object sender, ToolTipEventArgs args)
        {
            // With no errors the converter yields an empty string, so marking the event handled
            // keeps an empty tooltip from opening on hover.
            if (string.IsNullOrEmpty(_toolTip.Content as string))
                args.Handled = true;
        }

        private void Validate()
        {
            var bindingExpressionBase = (BindingExpressionBase)BindingOperations.GetBindingExpression(AssociatedObject, TextBox.TextProperty) ??
                                        BindingOperations.GetMultiBindingExpression(AssociatedObject, TextBox.TextProperty);
            if (bindingExpressionBase == null)
                return;
            // If the non-public NeedsUpdate property is not found, the source is updated anyway;
            // if it is found, the update runs only when it reports a pending change.
            var propertyInfo = typeof(BindingExpressionBase).GetProperty("NeedsUpdate", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
            if (!(propertyInfo == null || (bool)propertyInfo.GetValue(bindingExpressionBase)))
                return;
            bindingExpressionBase.UpdateSource();
        }

        private void ShowToolTip()
        {
            _toolTip.IsOpen = true;
            // A period of InfiniteTimeSpan makes this a one-shot schedule, and a later focus loss
            // restarts the 2.5 s count.
            _timer.Change(Duration, Timeout.InfiniteTimeSpan);
        }

        private void HideToolTip()
        {
            _toolTip.IsOpen = false;
        }
    }
}
