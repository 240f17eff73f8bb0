// Stand-in for Esri.ArcGISRuntime.Data.Field: a named attribute column.
namespace Esri.ArcGISRuntime.Data
{
    public class Field
    {
        public Field(FieldType fieldType, string name, string alias, int length, object domain, bool isEditable, bool isNullable)
        {
            FieldType = fieldType;
            Name = name;
            Alias = alias;
            Length = length;
            IsEditable = isEditable;
            IsNullable = isNullable;
        }

        public FieldType FieldType { get; }
        public string Name { get; }
        public string Alias { get; }
        public int Length { get; }
        public bool IsEditable { get; }
        public bool IsNullable { get; }
    }
}
