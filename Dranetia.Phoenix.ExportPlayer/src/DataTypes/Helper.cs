/*
 * Reflection-based helpers for listing enum members, removing items from observable collections by
 * predicate, converting loosely typed values, and comparing objects property by property.
 * Conversion flows from GetConvertedValue to GetConvertedValueForCulture. That method handles
 * generic types, Guid, enums and bool itself and passes everything else to
 * GetConvertedCultureValue. The GetConvertedValue overloads that take a default return it on empty
 * input or on any failure. The remaining overload lets failures surface as a plain Exception.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Collections.ObjectModel;

namespace Dranetia.Phoenix.ExportPlayer.DataTypes
{
    public static class Helper
    {
        /// <summary>
        /// Get ObservableCollection of Enum Fields
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public static ObservableCollection<T> GetEnumTypeObservableCollection<T>()
        {
            ObservableCollection<T> observableCollection = new ObservableCollection<T>();
            // An enum exposes each member as a public static field typed as the enum itself. The
            // filter therefore skips the instance field that holds the underlying integer and
            // keeps only the members.
            foreach (var f in typeof(T).GetFields())
            {
                if (f.FieldType == typeof(T))
                {
                    // The field is static, so the object passed to GetValue is ignored.
                    var enumValue = (T)f.GetValue(f);
                    observableCollection.Add(enumValue);
                }
            }
            return observableCollection;
        }

        /// <summary>
        /// Remove by condition
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="collection"></param>
        /// <param name="condition"></param>
        public static void RemoveAll<T>(this ObservableCollection<T> collection, Func<T, bool> condition)
        {
            // Walking backwards keeps the indexes of the items not yet visited valid after each
            // RemoveAt. The condition runs once per item, and each removal raises its own
            // collection change.
            for (int i = collection.Count - 1; i >= 0; i--)
            {
                if (condition(collection[i]))
                {
                    collection.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Returns the Enum value of the <see cref="string"/>.
        /// </summary>
        /// <param name="conversionType"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static object GetEnumValue(Type conversionType, string value)
        {
            try
            {
                // Enum.Parse here is case-sensitive and also accepts numeric strings and
                // comma-separated names. Any failure, including null or an unknown name, is
                // rethrown as a generic Exception without the original attached.
                return Enum.Parse(conversionType, value);
            }
            catch
            {
                throw new Exception(string.Format("COULD_NOT_CONVERT_TYPE", value, conversionType.ToString()));
            }
        }

        public static T GetEnumValue<T>(string value)
        {
            return (T)GetEnumValue(typeof(T), value);
        }

        public static T GetConvertedValueForCulture<T>(object value, CultureInfo culture)
        {
            try
            {
                // Generic types such as Guid? or int? take this branch. Null and DBNull give
                // default(T), which is null for nullable types. Only the first generic argument is
                // checked for Guid.
                if (typeof(T).IsGenericType)
                {
                    if (value == null || value == DBNull.Value) return default(T);

                    if (typeof(T).GetGenericArguments()[0] == typeof(Guid))
                    {
                        return (T)(object)new Guid(value.ToString());
                    }

                    return GetConvertedCultureValue<T>(value, culture);
                }

                if (typeof(T) == typeof(Guid))
                {
                    return (T)(object)new Guid(value.ToString());
                }

                // Only enum types have Enum as their base type. A null value throws at ToString,
                // and the catch below wraps that.
                if (typeof(T).BaseType == typeof(Enum))
                {
                    return GetEnumValue<T>(value.ToString());
                }

                // Only "yes" or "true" in any letter case, or exactly "1", give true. For example
                // "Yes" gives true, while "2", "on" and null give false.
                if (typeof(T) == typeof(bool))
                {
                    bool result = false;
                    if (value != null)
                    {
                        if (value.ToString().ToLowerInvariant().Equals("yes")
                            || value.ToString().ToLowerInvariant().Equals(Boolean.TrueString.ToLowerInvariant())
                            || value.ToString().Equals("1"))
                        {
                            result = true;
                        }
                    }
                    // Going through Convert.ChangeType returns an object, so the cast to the
                    // generic T compiles.
                    return (T)Convert.ChangeType(result, typeof(bool));
                }

                return GetConvertedCultureValue<T>(value, culture);
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("COULD_NOT_CONVERT_TYPE", value, typeof(T).ToString(), ex.Message));
            }
        }

        public static T GetConvertedValue<T>(object value, T defaultValue, CultureInfo culture)
        {
            try
            {
                // Null, or a value whose string form is empty, skips conversion. Any exception
                // also returns the default, so GetConvertedValue<int>("abc", 5) yields 5.
                if (value == null || value.ToString() == string.Empty)
                {
                    return defaultValue;
                }

                return GetConvertedValueForCulture<T>(value, culture);
            }
            catch
            {
                return defaultValue;
            }
        }

        public static T GetConvertedValue<T>(object value, T defaultValue)
        {
            // Parsing uses CurrentUICulture, so a string such as "1,5" becomes a double according
            // to the UI culture's decimal separator.
            return GetConvertedValue<T>(value, defaultValue, CultureInfo.CurrentUICulture);
        }

        public static T GetConvertedValue<T>(object value)
        {
            // There is no default here, so a failed conversion throws the wrapped Exception to the
            // caller.
            return GetConvertedValueForCulture<T>(value, CultureInfo.CurrentUICulture);
        }

        /// <summary>
        /// Gets the converted culture value.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="value">The value.</param>
        /// <param name="culture">The culture.</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentNullException">culture</exception>
        private static T GetConvertedCultureValue<T>(object value, CultureInfo culture)
        {
            if (culture == null)
            {
                throw new ArgumentNullException(nameof(culture));
            }
            var type = typeof(T);

            // Nullable types are converted through their underlying type. For T = int? and value
            // "42", type becomes int, ChangeType yields a boxed 42, and unboxing to int? succeeds.
            if (type.IsGenericType && type.GetGenericTypeDefinition().Equals(typeof(Nullable<>)))
            {
                if (value == null)
                    return default(T);

                var nc = new NullableConverter(type);
                type = nc.UnderlyingType;
            }
            // Values that do not implement IConvertible are returned unchanged and must already be
            // T, or the final cast throws InvalidCastException.
            var convertible = value as IConvertible;
            if (convertible != null)
                value = (T)Convert.ChangeType(value, type, culture);
            return (T)value;
        }

        /// <summary>
        /// Expensive comparison to determine if an object is "equal" to another instance of that object by comparing
        /// each PUBLIC INSTANCE PROPERTY using PropertyInfo.GetValue().Equals().  
        /// </summary>
        /// <typeparam name="T">The Type to use.</typeparam>
        /// <param name="self">the object instance that we are comparing to.</param>
        /// <param name="to">the object instance that we are comparing.</param>
        /// <param name="ignore">any property Names that you would like to be ignored as part of the comparison.</param>
        public static bool PublicInstancePropertiesEqual<T>(this T self, T to, params string[] ignore) where T : ICloneable
        {
            // Properties come from the static type T, not the runtime type. Values are compared
            // first by reference and then with Equals, and Any stops at the first difference. For
            // example, two instances that differ only in a property named "Id" compare equal when
            // "Id" is in ignore.
            if (self != null && to != null)
            {
                var type = typeof(T);
                var ignoreList = new List<string>(ignore);
                return !(from pi in type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                         where !ignoreList.Contains(pi.Name)
                         let selfValue = type.GetProperty(pi.Name).GetValue(self, null)
                         let toValue = type.GetProperty(pi.Name).GetValue(to, null)
                         where selfValue != toValue && (selfValue == null || !selfValue.Equals(toValue))
                         select selfValue).Any();
            }
            // Reached when either side is null; the result is true only if both are null.
            return (object)self == (object)to;
        }
    }
}
