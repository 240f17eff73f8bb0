/*
 * Supplies cell grid layouts: three fixed grids, several observable layout collections, and
 * lookups by string id, by LayoutType or by keyboard Key. The increasing and decreasing lookups
 * take a current layout id and return another layout, with separate variants for investigation
 * tabs.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Dranetia.Phoenix.DataTypes.Enum;
using Dranetia.Phoenix.UI.Tab;
using System.Windows.Input;
using Dranetia.Serenity.Interfaces.Custom;

namespace Dranetia.Phoenix.UI.Util
{
	public interface ITabLayoutManager
	{
		ISerCellGridDefinition OneUpLayout { get; }

		ISerCellGridDefinition FourUpLayout { get; }

		ISerCellGridDefinition NineUpLayout { get; }

      ObservableCollection<ISerCellGridDefinition> AllLayouts { get; }

      ObservableCollection<ISerCellGridDefinition> PredefinedLayouts { get; }

      ObservableCollection<ISerCellGridDefinition> InvestigationLayouts { get; }

      ObservableCollection<ISerCellGridDefinition> ShortcutLayouts { get; }

      /// <summary>
      /// This is a plain List of string ids, so unlike the layout collections it raises no change
      /// notifications.
      /// </summary>
      List<string> AccessibleLayoutIds { get; }

      ISerCellGridDefinition GetLayout(string id);

      ISerCellGridDefinition GetLayoutByEnum(LayoutType layoutType);

      ISerCellGridDefinition GetIncreasingLayout(string id);

      ISerCellGridDefinition GetIncreasingLayoutForInvestigation(string id);

		ISerCellGridDefinition GetDecreasingLayout(string id);

		ISerCellGridDefinition GetLayoutByKey(Key key);

		ISerCellGridDefinition GetDecreasingLayoutForInvestigation(string id);

      IList<TabDefinitionModel> GetNewTabDefinitionsList();
   }
}
