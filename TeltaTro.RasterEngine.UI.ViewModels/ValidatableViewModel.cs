/*
 * The view models' validation errors (their notification is NotifyPropertyBase's), which the
 * validation rules record per property. HasError is true while an error is recorded; the property
 * grid also sets it, through its two-way binding, while one of its editors holds an invalid value.
 */
using System.Collections.Generic;

namespace TeltaTro.RasterEngine.UI.ViewModels
{
    public class ValidatableViewModel : NotifyPropertyBase
    {
        private readonly Dictionary<string, string> _validationErrors = new Dictionary<string, string>();
        private bool _hasError;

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
    }
}
