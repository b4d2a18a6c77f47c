/*
 * The root of the view models: property change notification, and the validation errors that the
 * validation rules record per property. HasError is true while an error is recorded; the property
 * grid also sets it, through its two-way binding, while one of its editors holds an invalid value.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace TeltaTro.RasterEngine.UI.ViewModels
{
    public class ValidatableViewModel : INotifyPropertyChanged
    {
        private readonly Dictionary<string, string> _validationErrors = new Dictionary<string, string>();
        private bool _hasError;

        public event PropertyChangedEventHandler PropertyChanged;

        public bool HasError
        {
            get { return _hasError; }
            set
            {
                if (_hasError != value)
                {
                    _hasError = value;
                    NotifyPropertyChanged();
                }
            }
        }

        public void AddValidationError(string propertyName, string error)
        {
            _validationErrors[propertyName] = error;
            HasError = true;
        }

        public void RemoveValidationError(string propertyName)
        {
            _validationErrors.Remove(propertyName);
            HasError = _validationErrors.Count > 0;
        }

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
