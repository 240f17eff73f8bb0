// Stand-in for Esri.ArcGISRuntime.Data.FieldType.
namespace Esri.ArcGISRuntime.Data
{
    /// <summary>
    /// Fewer members than the real FieldType, which also has OID, GlobalID, Guid, Geometry and
    /// more.
    /// </summary>
    public enum FieldType
    {
        Int16,
        Int32,
        Float32,
        Float64,
        Text,
        Date
    }
}
