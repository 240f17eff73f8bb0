using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using Dranetia.Phoenix.Common.Extensions;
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
            return ValidateProperty(((MemberExpression)property.Body).Member.Name, value);
        }

        /// <summary>
        /// Checks the named property's value against its validation attributes and records its errors; true when valid.
        /// </summary>
        protected bool ValidateProperty(string propertyName, object value)
        {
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

        /// <summary>
        /// Checks every property against its validation attributes and records the errors; true when all are valid.
        /// </summary>
        public bool ValidateObject()
        {
            var results = new List<ValidationResult>();
            var valid = Validator.TryValidateObject(this, new ValidationContext(this), results, true);
            var changed = _errors.Keys.ToList();
            _errors.Clear();
            foreach (var group in results.SelectMany(r => r.MemberNames.DefaultIfEmpty(string.Empty), (r, m) => new { r.ErrorMessage, m }).GroupBy(x => x.m))
            {
                _errors[group.Key] = group.Select(x => x.ErrorMessage).ToList();
                changed.Add(group.Key);
            }
            foreach (var name in changed.Distinct())
            {
                ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(name));
            }
            RaisePropertyChanged(nameof(HasErrors));
            return valid;
        }

        /// <summary>
        /// Lets a task run on without awaiting it; a fault is logged.
        /// </summary>
        protected static void RunAsync(System.Threading.Tasks.Task task)
        {
            task.RunAsync();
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
        public bool IsCleanedUp { get; protected set; }

        /// <summary>
        /// Raised before a property changes, for the properties that announce it.
        /// </summary>
        public event System.ComponentModel.PropertyChangingEventHandler PropertyChanging;

        /// <summary>
        /// Tells listeners that the property is about to change.
        /// </summary>
        protected void NotifyPropertyChanging(string propertyName)
        {
            PropertyChanging?.Invoke(this, new System.ComponentModel.PropertyChangingEventArgs(propertyName));
        }

        /// <summary>
        /// Whether the view model holds anything that Cleanup must let go of; those that don't may be dropped without it.
        /// </summary>
        public bool RequiresCleanup { get; protected set; } = true;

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
