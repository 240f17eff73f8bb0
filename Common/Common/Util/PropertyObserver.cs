using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;

namespace Dranetia.Phoenix.Common.Util
{
    /// <summary>
    /// Watches the PropertyChanged event of a source and calls the handler registered for the property that changed.
    /// </summary>
    public class PropertyObserver<TPropertySource> where TPropertySource : class
    {
        private readonly TPropertySource _source;
        private readonly Dictionary<string, Action<TPropertySource>> _handlers = new Dictionary<string, Action<TPropertySource>>();

        public PropertyObserver(TPropertySource propertySource)
        {
            // A source without INotifyPropertyChanged is accepted, but its handlers are never
            // called.
            _source = propertySource ?? throw new ArgumentNullException(nameof(propertySource));
            if (propertySource is INotifyPropertyChanged notifier)
            {
                // The subscription ties this observer to the source until the last handler is
                // unregistered.
                notifier.PropertyChanged += OnPropertyChanged;
            }
        }

        public PropertyObserver<TPropertySource> RegisterHandler(Expression<Func<TPropertySource, object>> expression, Action<TPropertySource> handler)
        {
            // One handler per property: registering again replaces the earlier one. Returning this
            // allows chained calls.
            _handlers[GetPropertyName(expression)] = handler ?? throw new ArgumentNullException(nameof(handler));
            return this;
        }

        public PropertyObserver<TPropertySource> UnregisterHandler(Expression<Func<TPropertySource, object>> expression)
        {
            _handlers.Remove(GetPropertyName(expression));
            if (_handlers.Count == 0 && _source is INotifyPropertyChanged notifier)
            {
                notifier.PropertyChanged -= OnPropertyChanged;
            }
            return this;
        }

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A null or empty name means every property may have changed, so every handler runs.
            if (string.IsNullOrEmpty(e.PropertyName))
            {
                // The copy lets a handler register or unregister handlers during the loop.
                foreach (var handler in new List<Action<TPropertySource>>(_handlers.Values))
                {
                    handler(_source);
                }
            }
            else if (_handlers.TryGetValue(e.PropertyName, out var handler))
            {
                handler(_source);
            }
        }

        private static string GetPropertyName(Expression<Func<TPropertySource, object>> expression)
        {
            // Value-type properties arrive wrapped in a conversion to object, e.g. x => x.Count,
            // so the wrapper is removed.
            var body = expression.Body is UnaryExpression unary ? unary.Operand : expression.Body;
            if (body is MemberExpression member)
            {
                return member.Member.Name;
            }
            // Method calls, constants and other expressions that aren't member access end here.
            throw new ArgumentException("The expression must name a property.", nameof(expression));
        }
    }
}
