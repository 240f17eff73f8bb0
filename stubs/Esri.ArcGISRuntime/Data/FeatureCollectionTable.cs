// Stand-in for Esri.ArcGISRuntime.Data.FeatureCollectionTable: an in-memory list of features.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Esri.ArcGISRuntime.Geometry;
using Esri.ArcGISRuntime.Symbology;

namespace Esri.ArcGISRuntime.Data
{
    public class FeatureCollectionTable : IEnumerable<Feature>
    {
        private readonly List<Feature> _features = new List<Feature>();

        public FeatureCollectionTable(IEnumerable<Field> fields, GeometryType geometryType, SpatialReference spatialReference)
        {
            Fields = fields.ToList();
            GeometryType = geometryType;
            SpatialReference = spatialReference;
        }

        public IReadOnlyList<Field> Fields { get; }
        public GeometryType GeometryType { get; }
        public SpatialReference SpatialReference { get; }
        public string Title { get; set; }
        public Renderer Renderer { get; set; }

        internal bool HasField(string name) => Fields.Any(f => f.Name == name);

        public Feature CreateFeature() => new Feature(this);

        /// <summary>
        /// A point without a spatial reference takes the table's.
        /// </summary>
        public Task AddFeatureAsync(Feature feature)
        {
            if (feature.FeatureTable != this)
            {
                throw new ArgumentException("The feature belongs to another table", nameof(feature));
            }

            if (feature.Geometry is MapPoint point && point.SpatialReference == null)
            {
                feature.Geometry = new MapPoint(point.X, point.Y, SpatialReference);
            }

            _features.Add(feature);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Only checks that the feature is in the table and stores nothing, while the real table
        /// commits the edit; here edits already live on the shared Feature object.
        /// </summary>
        public Task UpdateFeatureAsync(Feature feature)
        {
            if (!_features.Contains(feature))
            {
                throw new ArgumentException("The feature is not in the table", nameof(feature));
            }

            return Task.CompletedTask;
        }

        public Task DeleteFeatureAsync(Feature feature)
        {
            _features.Remove(feature);
            return Task.CompletedTask;
        }

        public IEnumerator<Feature> GetEnumerator() => _features.ToList().GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
