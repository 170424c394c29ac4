using System;
using System.ComponentModel;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

namespace RalbeTro.Utils
{
    /// <summary>
    /// A modal window that runs one piece of work on a background thread and shows its progress
    /// (0 to 100) until it ends. Cancel, when allowed, signals the work's cancellation token; the
    /// work decides when to stop. An exception thrown by the work is thrown again from Execute
    /// once the window has closed.
    /// </summary>
    public partial class ProgressDialog : Window
    {
        private readonly CancellationTokenSource _cancellation = new CancellationTokenSource();
        private Func<Task> _start;
        private bool _finished;

        public ProgressDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The text shown above the progress bar.
        /// </summary>
        public string Label
        {
            get => LabelText.Text;
            set => LabelText.Text = value;
        }

        /// <summary>
        /// Whether the Cancel button is shown.
        /// </summary>
        public bool IsCancellable
        {
            get => CancelButton.Visibility == Visibility.Visible;
            set => CancelButton.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Whether the bar only shows that work is going on, rather than how far it got.
        /// </summary>
        public bool IsIndeterminate
        {
            get => Bar.IsIndeterminate;
            set => Bar.IsIndeterminate = value;
        }

        /// <summary>
        /// Runs the work behind the dialog and returns its result.
        /// </summary>
        public T Execute<T>(Func<CancellationToken, IProgress<int>, T> work)
        {
            return Run(progress => Task.Run(() => work(_cancellation.Token, progress)));
        }

        /// <summary>
        /// Runs asynchronous work behind the dialog, which stays open until the work's task ends.
        /// </summary>
        public Task<T> Execute<T>(Func<CancellationToken, IProgress<int>, Task<T>> work)
        {
            return Task.FromResult(Run(progress => Task.Run(() => work(_cancellation.Token, progress))));
        }

        /// <summary>
        /// Runs work without a result behind the dialog.
        /// </summary>
        public void Execute(Action<CancellationToken, IProgress<int>> work)
        {
            Run(progress => Task.Run(() =>
            {
                work(_cancellation.Token, progress);
                return true;
            }));
        }

        private T Run<T>(Func<IProgress<int>, Task<T>> start)
        {
            var result = default(T);
            Exception error = null;
            _start = async () =>
            {
                // Created on the UI thread, so reports reach the bar through the dispatcher.
                var progress = new Progress<int>(value => Bar.Value = value);
                try
                {
                    result = await start(progress);
                }
                catch (Exception e)
                {
                    error = e;
                }
                _finished = true;
                Close();
            };
            ShowDialog();
            if (error != null)
            {
                ExceptionDispatchInfo.Capture(error).Throw();
            }
            return result;
        }

        private async void ProgressDialog_OnLoaded(object sender, RoutedEventArgs e)
        {
            await _start();
        }

        /// <summary>
        /// The window closes only when the work has ended; closing it before asks for a cancel
        /// when that is allowed.
        /// </summary>
        private void ProgressDialog_OnClosing(object sender, CancelEventArgs e)
        {
            if (_finished)
            {
                return;
            }
            e.Cancel = true;
            if (IsCancellable)
            {
                _cancellation.Cancel();
            }
        }

        private void Cancel_OnClick(object sender, RoutedEventArgs e)
        {
            CancelButton.IsEnabled = false;
            _cancellation.Cancel();
        }
    }
}
