/*
 * Gives a Freezable a DataContext so it can sit in resources and pick up its host element's data
 * context, optionally narrowed to the current item of that context's default collection view.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace RalbeTro.Utils
{
    public class DataContextSpy : Freezable
    {
        // Using a DependencyProperty as the backing store for DataContext.  This enables animation, styling, 
        // binding, etc...
        public static readonly DependencyProperty DataContextProperty =
            FrameworkElement.DataContextProperty.AddOwner(
                typeof(DataContextSpy),
                new PropertyMetadata(null, null, OnCoerceDataContext));

        public DataContextSpy()
        {
            // An empty Binding targets the inherited data context itself, and the coercion
            // callback then decides what value is stored.
            BindingOperations.SetBinding(this, DataContextProperty, new Binding());
            IsSynchronizedWithCurrentItem = true;
        }

        public bool IsSynchronizedWithCurrentItem { get; set; }

        public object DataContext
        {
            get { return GetValue(DataContextProperty); }
            set { SetValue(DataContextProperty, value); }
        }

        private static object OnCoerceDataContext(DependencyObject depObj, object value)
        {
            var spy = depObj as DataContextSpy;
            if (spy == null) return value;
            if (!spy.IsSynchronizedWithCurrentItem) return value;
            // While synchronization is on, a collection is replaced by its default view's current
            // item; a null view leaves the value unchanged.
            var collectionView = CollectionViewSource.GetDefaultView(value);
            return collectionView != null ? collectionView.CurrentItem : value;
        }

        protected override Freezable CreateInstanceCore()
        {
            // No copies can be created, so cloning this object throws.
            throw new NotSupportedException();
        }
    }
}
