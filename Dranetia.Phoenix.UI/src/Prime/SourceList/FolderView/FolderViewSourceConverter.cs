using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Data;

namespace Dranetia.Phoenix.UI.Prime.SourceList.FolderView
{
    /// <summary>
    /// Converts the FolderView view collection based on caller specified filter 
    /// settings.
    /// </summary>
    public class FolderViewSourceConverter : IMultiValueConverter
    {

        #region IMultiValueConverter Members

        /// <summary>
        /// Required by interface, but we don't really need to convert anything back.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// When the converter is asked to convert the value, we return the tree collection passed
        /// as the first value, or the children of its first node when the second value is not true.
        /// </summary>
        /// <param name="values">Expects an array with 2 elements; a collection of tree nodes as the first element,
        /// followed by a bool as the second element.  For example:
        /// 
        /// [ObservableCollection, true]
        /// </param>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Fewer than two bound values gives no source at all rather than a guess.
            if (values.Length < 2)
            {
                return null;
            }

            ObservableCollection<TreeNodeModel> TreeModel = values[0] as ObservableCollection<TreeNodeModel>;
            // A missing or non-bool second value counts as false, so the top node is skipped and
            // its children shown; an empty or null collection is returned unchanged.
            if (!((values[1] as bool?) ?? false) && TreeModel != null && TreeModel.Any())
            {
                return (TreeModel[0].Children);
            }
            return TreeModel;
        }
        #endregion
    }
}
