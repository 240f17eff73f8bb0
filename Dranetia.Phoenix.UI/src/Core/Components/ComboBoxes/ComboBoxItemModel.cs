/*
 * Pairs a caption with any value; ToString returns Caption, so default item display shows the
 * caption.
 */
namespace Dranetia.Phoenix.UI.Core.Components.ComboBoxes {
    public class ComboBoxItemModel {
        public string Caption {
            get;
            set;
        }
        public object Value {
            get;
            set;
        }
        public override string ToString() => Caption;
    }
}
