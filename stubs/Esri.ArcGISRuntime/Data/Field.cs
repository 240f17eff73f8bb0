// Stand-in for Esri.ArcGISRuntime.Data.Field: a named attribute column.
namespace Esri.ArcGISRuntime.Data
{
    public class Field
    {
        public Field(FieldType fieldType, string name, string alias, int length, object domain, bool isEditable, bool isNullable)
        {
            Name = name;
        }

        public string Name { get; }
    }
}
