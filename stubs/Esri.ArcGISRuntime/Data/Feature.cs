// Stand-in for Esri.ArcGISRuntime.Data.Feature: attributes by field name plus a geometry.
using System;
using System.Collections.Generic;

namespace Esri.ArcGISRuntime.Data
{
    public class Feature
    {
        private readonly Dictionary<string, object> _attributes = new Dictionary<string, object>();

        internal Feature(FeatureCollectionTable table)
        {
            FeatureTable = table;
        }

        public FeatureCollectionTable FeatureTable { get; }

        public Geometry.Geometry Geometry { get; set; }

        /// <summary>
        /// Only the table's fields can be set, as in the real engine.
        /// </summary>
        public void SetAttributeValue(string fieldName, object value)
        {
            if (!FeatureTable.HasField(fieldName))
            {
                throw new ArgumentException($"No field {fieldName} in {FeatureTable.Title}", nameof(fieldName));
            }

            _attributes[fieldName] = value;
        }

        public object GetAttributeValue(string fieldName)
        {
            return _attributes.TryGetValue(fieldName, out var value) ? value : null;
        }

        public object GetAttributeValue(Field field) => GetAttributeValue(field.Name);
    }
}
