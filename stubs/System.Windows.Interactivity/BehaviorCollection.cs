// Stand-in for System.Windows.Interactivity's behaviour collection: the behaviours of one object,
// attached to it when added and detached when removed.
using System.Collections.ObjectModel;

namespace System.Windows.Interactivity
{
    public sealed class BehaviorCollection : Collection<Behavior>
    {
        private readonly DependencyObject _owner;

        /// <summary>
        /// Here the owner is fixed when the collection is made; the library makes it without one
        /// and attaches it afterwards.
        /// </summary>
        internal BehaviorCollection(DependencyObject owner)
        {
            _owner = owner;
        }

        protected override void InsertItem(int index, Behavior item)
        {
            item.Attach(_owner);
            base.InsertItem(index, item);
        }

        protected override void SetItem(int index, Behavior item)
        {
            item.Attach(_owner);
            this[index].Detach();
            base.SetItem(index, item);
        }

        protected override void RemoveItem(int index)
        {
            this[index].Detach();
            base.RemoveItem(index);
        }

        protected override void ClearItems()
        {
            foreach (var behavior in this)
            {
                behavior.Detach();
            }

            base.ClearItems();
        }
    }
}
