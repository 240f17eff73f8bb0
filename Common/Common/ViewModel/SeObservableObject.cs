using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Runtime.CompilerServices;
using GalaSoft.MvvmLight;

namespace Dranetia.Phoenix.Common.ViewModel
{
    /// <summary>
    /// Observable base of the client's models: MVVM Light's ObservableObject (Set, RaisePropertyChanged)
    /// plus NotifyPropertyChanged, which names the calling property when no name is given.
    /// </summary>
    public class SeObservableObject : ObservableObject, INotifyDataErrorInfo
    {
        private readonly Dictionary<string, List<string>> _errors = new Dictionary<string, List<string>>();

        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

        public bool HasErrors => _errors.Count > 0;

        public IEnumerable GetErrors(string propertyName)
        {
            return propertyName != null && _errors.TryGetValue(propertyName, out var errors) ? errors : Enumerable.Empty<string>();
        }

        /// <summary>
        /// Checks one property against its validation attributes and records its errors; true when valid.
        /// </summary>
        public bool RevalidateProperty(object value, [CallerMemberName] string propertyName = null)
        {
            var results = new List<ValidationResult>();
            var valid = Validator.TryValidateProperty(value, new ValidationContext(this) { MemberName = propertyName }, results);
            SetErrors(propertyName, results.Select(r => r.ErrorMessage).ToList());
            return valid;
        }

        /// <summary>
        /// Checks one property, named by the caller, against its validation attributes; true when valid.
        /// </summary>
        public bool ValidateProperty(object value, [CallerMemberName] string propertyName = null)
        {
            return RevalidateProperty(value, propertyName);
        }

        /// <summary>
        /// Checks every property against its validation attributes and records the errors; true when all are valid.
        /// </summary>
        public bool ValidateObject()
        {
            var results = new List<ValidationResult>();
            var valid = Validator.TryValidateObject(this, new ValidationContext(this), results, true);
            foreach (var name in _errors.Keys.ToList())
            {
                SetErrors(name, new List<string>());
            }
            foreach (var group in results.SelectMany(r => r.MemberNames.DefaultIfEmpty(string.Empty), (r, m) => new { r.ErrorMessage, m }).GroupBy(x => x.m))
            {
                SetErrors(group.Key, group.Select(x => x.ErrorMessage).ToList());
            }
            return valid;
        }

        private void SetErrors(string propertyName, List<string> errors)
        {
            propertyName = propertyName ?? string.Empty;
            var had = _errors.ContainsKey(propertyName);
            if (errors.Count > 0)
            {
                _errors[propertyName] = errors;
            }
            else
            {
                _errors.Remove(propertyName);
            }
            if (had || errors.Count > 0)
            {
                ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(propertyName));
                RaisePropertyChanged(nameof(HasErrors));
            }
        }

        public void NotifyPropertyChanged([CallerMemberName] string propertyName = null)
        {
            RaisePropertyChanged(propertyName);
        }
    }
}
