/*
 * The root of the view models and of the selectors they hold: property change notification. A
 * view listens to a nested selector through it (Contours listens to the region-area selector).
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace TeltaTro.RasterEngine.UI.ViewModels
{
    public abstract class NotifyPropertyBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public virtual void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
