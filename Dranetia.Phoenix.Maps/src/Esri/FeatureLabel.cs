using Esri.ArcGISRuntime.Mapping;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Serenity.Interfaces.Custom;

namespace Dranetia.Phoenix.Maps.Esri
{
    /// <summary>
    /// A class to aid in creating <see cref="LabelDefinition"/> for user with <see cref="ArcGISFeatureLayer"/>
    /// </summary>
    /// <remarks>
    /// This solution was heavily inspired via this blog: https://blogs.esri.com/esri/arcgis/2015/06/07/dynamic-labeling-with-arcade-answers-an-unexpected-problem-for-arcgis-runtime-developers/
    /// Keep in mind that this API wants (normally) bare-bones literal expressions, so the REST blog is used much more than the API docs.
    /// 
    /// Inspiration source: **Esri.ArcGISRuntime.Mapping+LabelDefinition.FromJson**:
    /// <code>
    /// LabelDefinition labelDef = LabelDefinition.FromJson("{\"labelExpressionInfo\":{\"expression\":\"return $feature.GPA;\"},"+
    /// "\"labelPlacement\":\"esriServerPointLabelPlacementAboveCenter\","+
    /// "\"symbol\":{\"color\":[255,255,0,255],\"type\":\"esriTS\"}}");
    /// </code>
    /// </remarks>
    public class FeatureLabel
    {
        /// <summary>
        /// Read once at construction; later setting changes do not alter an existing Definition.
        /// </summary>
        private readonly ISerMapSettings _settings;

        /// <summary>
        /// Instantiates the feature label
        /// </summary>
        /// <param name="settings">Settings that dictate the label color within</param>
        /// <param name="attributeName">Attribute name within the featurelayer data that gets labeled</param>
        public FeatureLabel(ISerMapSettings settings, string attributeName)
        {
            _settings = settings;
            // Built once in the constructor, so _settings must be assigned first.
            Definition = MakeDefinition(attributeName);
        }

        /// <summary>
        /// Pre-constructed definition
        /// </summary>
        /// <remarks>
        /// Supply's an arcade expression to insert attribute values as a label for entities within a FeatureLayer 
        /// </remarks>
        public LabelDefinition Definition { get; }

        /// <summary>
        /// Makes the label definition
        /// </summary>
        protected LabelDefinition MakeDefinition(string attributeName)
        {
            // The packed colour is split into channels, then written below in R, G, B, A order.
            var colors = _settings.CameraNumberColor.UnpackABGR();

            // attributeName is inserted into the expression as is, so a name containing a quote or
            // backslash breaks the JSON or the expression.
            return LabelDefinition.FromJson(
                    //This leaves a lot to be desired. Some color theory/scripting could be used to expose more options for developers
                    //* Ultimately, only once constant font value can be specified this way
                    $@"
                {{
                  ""labelExpressionInfo"": {{
                    ""expression"": ""return $feature[\""{attributeName}\""];""
                  }},
                  ""labelPlacement"": ""esriServerPointLabelPlacementAboveCenter"",
                  ""symbol"": {{
                    ""color"": [{colors.R},{colors.G},{colors.B},{colors.A}],
                    ""font"": {{
                        ""size"": 18,
                        ""weight"": ""bold""
                    }},
                    ""type"": ""esriTS""
                  }}
                }}");
        }
    }
}
