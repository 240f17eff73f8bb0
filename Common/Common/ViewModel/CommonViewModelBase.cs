using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using GalaSoft.MvvmLight;

namespace Dranetia.Phoenix.Common.ViewModel
{
    /// <summary>
    /// Base of the client's view models: MVVM Light's ViewModelBase (Set, Cleanup) plus NotifyPropertyChanged
    /// and the validation of properties against their attributes.
    /// </summary>
    public class CommonViewModelBase : ViewModelBase, INotifyDataErrorInfo
    {
        private readonly Dictionary<string, List<string>> _errors = new Dictionary<string, List<string>>();

        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

        public bool HasErrors => _errors.Count > 0;

        public IEnumerable GetErrors(string propertyName)
        {
            return propertyName != null && _errors.TryGetValue(propertyName, out var errors) ? errors : Enumerable.Empty<string>();
        }

        /// <summary>
        /// Checks the given property's value against its validation attributes and records its errors; true when valid.
        /// </summary>
        protected bool ValidateProperty<T>(Expression<Func<T>> property, object value)
        {
            var propertyName = ((MemberExpression)property.Body).Member.Name;
            var results = new List<ValidationResult>();
            var valid = Validator.TryValidateProperty(value, new ValidationContext(this) { MemberName = propertyName }, results);
            var had = _errors.Remove(propertyName);
            if (!valid)
            {
                _errors[propertyName] = results.Select(r => r.ErrorMessage).ToList();
            }
            if (had || !valid)
            {
                ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(propertyName));
                RaisePropertyChanged(nameof(HasErrors));
            }
            return valid;
        }

        public CommonViewModelBase()
        {
        }

        public CommonViewModelBase(GalaSoft.MvvmLight.Messaging.IMessenger messenger) : base(messenger)
        {
        }

        /// <summary>
        /// True once Cleanup ran: late callbacks check it and do nothing.
        /// </summary>
        public bool IsCleanedUp { get; private set; }

        public override void Cleanup()
        {
            IsCleanedUp = true;
            base.Cleanup();
        }

        public void NotifyPropertyChanged([CallerMemberName] string propertyName = null)
        {
            RaisePropertyChanged(propertyName);
        }

        public void NotifyPropertyChanged<T>(Expression<Func<T>> propertyExpression)
        {
            RaisePropertyChanged(propertyExpression);
        }
    }
}
