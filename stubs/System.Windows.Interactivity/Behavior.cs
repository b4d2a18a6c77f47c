// Stand-in for System.Windows.Interactivity's behaviours: a behaviour is attached to one object and
// hooks itself up in OnAttached.
namespace System.Windows.Interactivity
{
    public abstract class Behavior : DependencyObject
    {
        internal DependencyObject AssociatedDependencyObject { get; private set; }

        protected virtual void OnAttached()
        {
        }

        internal void Attach(DependencyObject dependencyObject)
        {
            AssociatedDependencyObject = dependencyObject;
            OnAttached();
        }
    }

    public abstract class Behavior<T> : Behavior where T : DependencyObject
    {
        protected T AssociatedObject
        {
            get { return (T)AssociatedDependencyObject; }
        }
    }
}
