using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using BelviNia.Model;

namespace JalleTro
{
    /// <summary>
    /// Base of the view models: change notification for bindings, validation messages per
    /// property (the wizard steps read them), the currency symbol of the current culture, and a
    /// way to run work after the current dispatcher operation.
    /// </summary>
    public abstract class ViewModelBase : INotifyPropertyChanged, INotifyDataErrorInfo
    {
        private static bool? _inDesignMode;

        /// <summary>
        /// The dispatcher of the thread that built the view model (the UI thread), used by CallLater.
        /// </summary>
        private readonly Dispatcher _dispatcher = Dispatcher.CurrentDispatcher;

        private readonly Dictionary<string, List<string>> _errors = new Dictionary<string, List<string>>();

        /// <summary>
        /// Raised when the thread culture (and with it the currency symbol) is changed, so that
        /// culture-dependent labels are rebuilt.
        /// </summary>
        public static event EventHandler CultureChanged;

        public event PropertyChangedEventHandler PropertyChanged;

        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

        /// <summary>
        /// True while the view model is built by a XAML designer rather than the running program.
        /// </summary>
        public static bool InDesignMode
        {
            get
            {
                if (_inDesignMode == null)
                {
                    var property = DesignerProperties.IsInDesignModeProperty;
                    _inDesignMode = (bool)DependencyPropertyDescriptor.FromProperty(property, typeof(FrameworkElement)).Metadata.DefaultValue;
                }
                return _inDesignMode.Value;
            }
        }

        /// <summary>
        /// The currency symbol of the current thread culture; the tariff editors change the culture
        /// to the tariff's currency and raise this property.
        /// </summary>
        public string CurrencySymbol => CultureInfo.CurrentCulture.NumberFormat.CurrencySymbol;

        /// <summary>
        /// Every currency the model knows, by code.
        /// </summary>
        public IReadOnlyDictionary<string, Currency.CurrencyInfo> Currencies => Currency.Currencies;

        /// <summary>
        /// An empty or null name tells bindings that every property may have changed.
        /// </summary>
        public void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Assigns the field and raises PropertyChanged when the value differs. Returns whether the
        /// value changed, so callers can run follow-up work only on a real change.
        /// </summary>
        protected bool Set<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
            {
                return false;
            }
            field = value;
            RaisePropertyChanged(propertyName);
            return true;
        }

        /// <summary>
        /// Runs the action after the current dispatcher operation, on the view model's thread.
        /// </summary>
        public void CallLater(Action action)
        {
            _dispatcher.BeginInvoke(DispatcherPriority.Background, action);
        }

        /// <summary>
        /// Starts the asynchronous work after the current dispatcher operation, on the view
        /// model's thread.
        /// </summary>
        public void CallLater(Func<Task> action)
        {
            _dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(async () => await action()));
        }

        public bool HasErrors => _errors.Count > 0;

        public IEnumerable GetErrors(string propertyName)
        {
            return _errors.TryGetValue(propertyName ?? string.Empty, out var list) ? list : Enumerable.Empty<string>();
        }

        /// <summary>
        /// Every message of the view model, property by property.
        /// </summary>
        public IEnumerable GetAllErrors()
        {
            return _errors.Values.SelectMany(x => x).ToList();
        }

        /// <summary>
        /// Replaces the messages of a property; a null or empty list clears them.
        /// </summary>
        public void SetErrors(IEnumerable<string> errors, [CallerMemberName] string propertyName = null)
        {
            var key = propertyName ?? string.Empty;
            var list = errors?.Where(e => e != null).ToList();
            if (list == null || list.Count == 0)
            {
                if (!_errors.Remove(key))
                {
                    return;
                }
            }
            else
            {
                if (_errors.TryGetValue(key, out var old) && old.SequenceEqual(list))
                {
                    return;
                }
                _errors[key] = list;
            }
            ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(key));
            RaisePropertyChanged(nameof(HasErrors));
        }
    }
}
