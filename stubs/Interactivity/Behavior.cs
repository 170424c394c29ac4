// Stand-in for System.Windows.Interactivity (Blend SDK): the behaviour base classes that the project's
// behaviours derive from, and the attached Interaction.Behaviors collection that hosts them in XAML.
using System;
using System.Collections.ObjectModel;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/expression/2010/interactivity", "System.Windows.Interactivity")]

namespace System.Windows.Interactivity
{
    /// <summary>A piece of behaviour attached to one element; it is a DependencyObject so that it has a Dispatcher.</summary>
    public abstract class Behavior : DependencyObject
    {
        private readonly Type _associatedType;
        private DependencyObject _associatedObject;

        internal Behavior(Type associatedType)
        {
            _associatedType = associatedType;
        }

        protected DependencyObject AssociatedObjectCore => _associatedObject;

        public void Attach(DependencyObject dependencyObject)
        {
            if (dependencyObject == _associatedObject) return;
            if (_associatedObject != null)
                throw new InvalidOperationException("The behavior is already attached to another element.");
            if (dependencyObject != null && !_associatedType.IsInstanceOfType(dependencyObject))
                throw new InvalidOperationException($"{GetType().Name} can only be attached to a {_associatedType.Name}.");
            _associatedObject = dependencyObject;
            if (dependencyObject != null) OnAttached();
        }

        public void Detach()
        {
            if (_associatedObject == null) return;
            OnDetaching();
            _associatedObject = null;
        }

        protected virtual void OnAttached() { }

        protected virtual void OnDetaching() { }
    }

    /// <summary>A behaviour for elements of type T; AssociatedObject is the element it is attached to.</summary>
    public abstract class Behavior<T> : Behavior where T : DependencyObject
    {
        protected Behavior() : base(typeof(T)) { }

        protected T AssociatedObject => (T)AssociatedObjectCore;
    }

    /// <summary>The behaviours of one element: each one added is attached to it, each one removed is detached.</summary>
    public sealed class BehaviorCollection : ObservableCollection<Behavior>
    {
        internal DependencyObject Owner { get; private set; }

        internal void AttachTo(DependencyObject owner)
        {
            Owner = owner;
            foreach (var behavior in this) behavior.Attach(owner);
        }

        protected override void InsertItem(int index, Behavior item)
        {
            base.InsertItem(index, item);
            if (Owner != null) item.Attach(Owner);
        }

        protected override void RemoveItem(int index)
        {
            this[index].Detach();
            base.RemoveItem(index);
        }

        protected override void SetItem(int index, Behavior item)
        {
            this[index].Detach();
            base.SetItem(index, item);
            if (Owner != null) item.Attach(Owner);
        }

        protected override void ClearItems()
        {
            foreach (var behavior in this) behavior.Detach();
            base.ClearItems();
        }
    }

    /// <summary>Holds the attached Behaviors collection (XAML: i:Interaction.Behaviors).</summary>
    public static class Interaction
    {
        private static readonly DependencyProperty ShadowBehaviorsProperty = DependencyProperty.RegisterAttached(
            "ShadowBehaviors", typeof(BehaviorCollection), typeof(Interaction), new PropertyMetadata(null));

        public static BehaviorCollection GetBehaviors(DependencyObject obj)
        {
            if (obj == null) throw new ArgumentNullException(nameof(obj));
            var behaviors = (BehaviorCollection)obj.GetValue(ShadowBehaviorsProperty);
            if (behaviors == null)
            {
                behaviors = new BehaviorCollection();
                behaviors.AttachTo(obj);
                obj.SetValue(ShadowBehaviorsProperty, behaviors);
            }
            return behaviors;
        }
    }
}
