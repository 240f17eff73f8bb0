using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Dranetia.Phoenix.Common.Logging;

namespace Dranetia.Phoenix.UI.Util.DragDrop
{
    /// <summary>
    ///     An IDataObject that can be dropped. Categories can be anything
    /// </summary>
    public class DragObject : IDataObject
    {
        /// <summary>
        ///     Create a new dragObject with the given type and data.
        /// </summary>
        /// <param name="format">
        ///     <see cref="string" />
        ///     or <see cref="Type" /> to change format. Note that format shadows the data used to set it
        /// </param>
        /// <param name="data">
        ///     the data
        /// </param>
        public DragObject(Type format, object data)
        {
            // Each format maps to exactly one stored object, keyed by the Type itself rather than
            // its name.
            _objects = new Dictionary<Type, object>();
            try
            {
                // Any failure here, such as a null format, is only logged, so the object can end
                // up holding no data at all.
                SetData(format, data);
            }
            catch (Exception e)
            {
                Log.DebugException(e);
            }
        }

        /// <summary>
        ///     see <see cref="IDataObject.GetData(string,bool)" />
        /// </summary>
        /// <param name="format">
        ///     fully qualified namd of the type of data to retrieve
        /// </param>
        /// <param name="autoConvert">
        ///     <see cref="IDataObject.GetData(string,bool)" />
        /// </param>
        /// <returns>
        ///     the requested format or null
        /// </returns>
        public object GetData(string format, bool autoConvert)
        {
            // Only the converting variant is supported; passing false always throws.
            if (!autoConvert)
            {
                throw new NotImplementedException();
            }

            return GetData(format);
        }

        /// <summary>
        ///     <see cref="IDataObject.GetData(string)" />
        /// </summary>
        /// <param name="format">
        ///     fully qualified namd of the type of data to retrieve
        /// </param>
        /// <returns>
        ///     the requested format or null
        /// </returns>
        public object GetData(string format)
        {
            // An unknown or unresolvable name comes back as null, and a lookup then answers null
            // instead of throwing.
            var type = FormatToType(format) ?? _objects.Keys.FirstOrDefault(key => key.FullName == format);

            if (type == null)
            {
                return null;
            }

            return GetData(type);
        }

        /// <summary>
        ///     Gets object with given type. Throws exceptions if arguments are not of correct type or null
        /// </summary>
        /// <param name="format"><see cref="GetData(System.String,System.Boolean)" />T</param>
        /// <returns>the requested format or null</returns>
        public object GetData(Type format)
        {
            if (format == null)
            {
                throw new ArgumentException("Null argument", nameof(format));
            }

            // A type that was never set yields null.
            object data;
            return _objects.TryGetValue(format, out data) ? data : null;
        }

        /// <summary>
        ///     Check if data of the given type is present
        /// </summary>
        /// <param name="format">
        ///     fully qualified name of the type
        /// </param>
        /// <param name="autoConvert">
        ///     see <see cref="IDataObject.GetDataPresent(string,bool)" />
        /// </param>
        /// <returns>
        ///     true if the requested type is present, false otherwise
        /// </returns>
        public bool GetDataPresent(string format, bool autoConvert)
        {
            if (!autoConvert)
            {
                throw new NotImplementedException();
            }

            return GetDataPresent(format);
        }

        /// <summary>
        ///     Check if data of the given type is present
        /// </summary>
        /// <param name="format">
        ///     fully qualified name of the type
        /// </param>
        /// <returns>
        ///     true if the requested type is present, false otherwise
        /// </returns>
        public bool GetDataPresent(string format)
        {
            // A name that does not resolve to a type reports false rather than throwing.
            var type = FormatToType(format) ?? _objects.Keys.FirstOrDefault(key => key.FullName == format);

            if (type == null)
            {
                return false;
            }

            return GetDataPresent(type);
        }

        /// <summary>
        ///     Check if data of the given type is present. Throws exceptions if data is null or not correct type
        /// </summary>
        /// <param name="format">
        ///     type
        /// </param>
        /// <returns>
        ///     true if the requested type is present, false otherwise
        /// </returns>
        public bool GetDataPresent(Type format)
        {
            if (format == null)
            {
                throw new ArgumentException("Null argument", nameof(format));
            }

            return _objects.ContainsKey(format);
        }

        /// <summary>
        ///     <see cref="IDataObject.GetFormats(bool)" />
        /// </summary>
        /// <param name="autoConvert">see <see cref="IDataObject.GetFormats(bool)" /></param>
        /// <returns>an array of fully qualified names of all types of data for this object</returns>
        public string[] GetFormats(bool autoConvert)
        {
            if (!autoConvert)
            {
                throw new NotImplementedException();
            }

            return GetFormats();
        }

        /// <summary>
        ///     <see cref="IDataObject.GetFormats()" />
        /// </summary>
        /// <returns>an array of fully qualified names of all types of data for this object</returns>
        public string[] GetFormats()
        {
            // The names come from Type.FullName and carry no assembly; string lookups fall back
            // to matching them against the stored types when FormatToType cannot resolve them.
            return _objects.Keys.Select(key => key.FullName).ToArray();
        }

        /// <summary>
        ///     Sets the object with the given type
        /// </summary>
        /// <param name="format"><see cref="GetDataPresent(string,bool)" /></param>
        /// <param name="data">the data to store</param>
        /// <param name="autoConvert">
        ///     <see cref="GetDataPresent(string,bool)" />
        /// </param>
        public void SetData(string format, object data, bool autoConvert)
        {
            if (!autoConvert)
            {
                throw new NotImplementedException();
            }

            SetData(format, data);
        }

        /// <summary>
        ///     Sets the object with the given type
        /// </summary>
        /// <param name="format"><see cref="GetDataPresent(string,bool)" /></param>
        /// <param name="data">the data to store</param>
        public void SetData(string format, object data)
        {
            // An unresolvable name yields a null type, which the Type overload rejects with
            // ArgumentException.
            var type = FormatToType(format);
            SetData(type, data);
        }

        /// <summary>
        ///     Sets the object with the given type. Throws exceptions if not correct types.
        /// </summary>
        /// <param name="format"><see cref="GetDataPresent(string,bool)" /></param>
        /// <param name="data">
        ///     the data to store
        /// </param>
        public void SetData(Type format, object data)
        {
            if (format == null)
            {
                throw new ArgumentException("Null argument", nameof(format));
            }

            // Dictionary.Add throws on a duplicate key, so each format can be set only once; a
            // second SetData for the same type fails rather than replacing the data.
            _objects.Add(format, data);
        }

        /// <summary>
        ///     Set data using it's type as the format
        /// </summary>
        /// <param name="data">the data</param>
        public void SetData(object data)
        {
            if (data == null)
            {
                throw new ArgumentException("Null argument", nameof(data));
            }

            // The runtime type is the key, so data stored this way is found only under its exact
            // type, never under a base class or interface.
            SetData(data.GetType(), data);
        }

        /// <summary>
        ///     Converts a <see cref="System.String" /> to a <see cref="System.Type" />.
        /// </summary>
        /// <param name="format">
        ///     a fully qualified name
        /// </param>
        /// <remarks>
        ///     The member classes of PluginHostInterface do not specify the assembly, so
        ///     this method will manually add that information to the format string
        /// </remarks>
        /// <returns>the requested type or null.</returns>
        /// <exception cref="ArgumentException">if format is null</exception>
        private static Type FormatToType(string format)
        {
            if (format == null)
            {
                throw new ArgumentException("Null argument", nameof(format));
            }

            // Names under this namespace are given the PluginHostInterfaces assembly name, so
            // Type.GetType can resolve them even when they are not in the calling assembly or
            // mscorlib.
            if (format.StartsWith("Dranetia.Phoenix.PluginHostInterfaces.Launch"))
            {
                return Type.GetType(format + ", PluginHostInterfaces");
            }
            else
            {
                // Type.GetType returns null, rather than throwing, when the type cannot be found.
                return Type.GetType(format);
            }
        }

        /// <summary>
        ///     backing data keyed off the type
        /// </summary>
        private readonly Dictionary<Type, object> _objects;
    }
}
