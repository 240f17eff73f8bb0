using System.Runtime.Serialization;
using Dranetia.Phoenix.Common.ViewModel;

namespace Dranetia.Phoenix.Common.Model
{
    /// <summary>
    /// A user-defined column of the systems list: its name, the value a site holds for it, and the
    /// name it had when loaded (so a rename or delete can find the stored values).
    /// </summary>
    [DataContract]
    public class CustomFieldModel : SeObservableObject
    {
        private string _name;
        private string _value;
        private bool _isFocused;
        private bool _isSelected;

        public CustomFieldModel()
        {
        }

        public CustomFieldModel(string name)
        {
            _name = name;
            OriginalName = name;
        }

        [DataMember]
        public string Name
        {
            get => _name;
            set => Set(nameof(Name), ref _name, value);
        }

        [DataMember]
        public string Value
        {
            get => _value;
            set => Set(nameof(Value), ref _value, value);
        }

        [IgnoreDataMember]
        [System.Xml.Serialization.XmlIgnore]
        public string OriginalName { get; }

        [IgnoreDataMember]
        [System.Xml.Serialization.XmlIgnore]
        public bool IsFocused
        {
            get => _isFocused;
            set => Set(nameof(IsFocused), ref _isFocused, value);
        }

        /// <summary>
        /// Whether the systems list shows a column for this field.
        /// </summary>
        [IgnoreDataMember]
        [System.Xml.Serialization.XmlIgnore]
        public bool IsSelected
        {
            get => _isSelected;
            set => Set(nameof(IsSelected), ref _isSelected, value);
        }
    }
}
