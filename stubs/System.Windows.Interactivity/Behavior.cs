// Stand-in for System.Windows.Interactivity's behaviours: a behaviour is attached to one object at a
// time and hooks itself up in OnAttached and unhooks in OnDetaching.
namespace System.Windows.Interactivity
{
    public abstract class Behavior : DependencyObject
    {
        private readonly Type _associatedType;
        private DependencyObject _associatedObject;

        internal Behavior(Type associatedType)
        {
            _associatedType = associatedType;
        }

        internal DependencyObject AssociatedDependencyObject
        {
            get { return _associatedObject; }
        }

        protected virtual void OnAttached()
        {
        }

        protected virtual void OnDetaching()
        {
        }

        internal void Attach(DependencyObject dependencyObject)
        {
            // Attaching again to the object it is already attached to throws here, unlike the
            // library's Behavior, where that call does nothing.
            if (_associatedObject != null)
            {
                throw new InvalidOperationException("The behavior is already attached to an object.");
            }

            if (!_associatedType.IsInstanceOfType(dependencyObject))
            {
                throw new InvalidOperationException("The behavior attaches only to " + _associatedType.Name + ".");
            }

            _associatedObject = dependencyObject;
            OnAttached();
        }

        internal void Detach()
        {
            OnDetaching();
            _associatedObject = null;
        }
    }

    public abstract class Behavior<T> : Behavior where T : DependencyObject
    {
        protected Behavior()
            : base(typeof(T))
        {
        }

        protected T AssociatedObject
        {
            get { return (T)AssociatedDependencyObject; }
        }
    }
}
