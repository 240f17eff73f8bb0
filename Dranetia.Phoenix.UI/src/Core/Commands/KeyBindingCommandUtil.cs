/*
 * Uses reflection to find the public properties of an object declared exactly as KeyBindingCommand
 * or a closed KeyBindingCommand<T>. It reads each value and binds it to the given element.
 * Properties typed as other subclasses are not matched, because the type comparison is exact.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using Dranetia.Phoenix.Common.Extensions.CollectionExtensions;

namespace Dranetia.Phoenix.UI.Core.Commands
{
    public static class KeyBindingCommandUtil
    {
        public static void BindAll(object obj, UIElement uiElement)
        {
            FindKeyBindingCommandProperties(obj).ForEach(prop =>
            {
                // dynamic lets Bind be called without knowing the generic argument T.
                dynamic propValue = prop.GetValue(obj);
                propValue.Bind(uiElement);
            });
        }

        public static IEnumerable<PropertyInfo> FindKeyBindingCommandProperties(object obj)
        {
            return obj.GetType().GetProperties().Where(IsOfTypeKeyBindingCommand);
        }

        public static bool IsOfTypeKeyBindingCommand(PropertyInfo prop)
        {
            var type = prop.PropertyType;

            return type == typeof(KeyBindingCommand) ||
                   (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(KeyBindingCommand<>));
        }
    }
}
