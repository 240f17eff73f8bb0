// Stand-in for Esri.ArcGISRuntime.Mapping.LabelDefinition: keeps the label's JSON.
using System;

namespace Esri.ArcGISRuntime.Mapping
{
    public class LabelDefinition
    {
        private LabelDefinition(string json)
        {
            Json = json;
        }

        public string Json { get; }

        /// <summary>
        /// Any non-blank text is accepted and kept as is, while the real FromJson parses it and
        /// rejects invalid JSON.
        /// </summary>
        public static LabelDefinition FromJson(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
            {
                throw new ArgumentException("Empty label definition", nameof(json));
            }

            return new LabelDefinition(json);
        }
    }
}
