/*
 * Supplies the category labels and the filter rule for a list of views grouped by ownership.
 * GetCategories returns four labels whose positions match the index constants.
 * SelectedCategoryFilterPredicate decides from an item's owner whether it belongs to the selected
 * index. In multi-site mode there are no categories and every item passes. IWorkspaceEditWindow,
 * declared alongside, is the closable window contract through which the workspace edit view model
 * closes the window or refocuses its name field.
 */
using System.Collections.Generic;
using Dranetia.Phoenix.Common.Constants;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Interfaces;
using Dranetia.Phoenix.Common.Resources;
using PhoenixStrings = Dranetia.Phoenix.Common.Resources.PhoenixStrings;

namespace Dranetia.Phoenix.UI.Prime.ScreenArranger
{
    public class TabWorkspaceHelper
    {
        /// <summary>
        /// These indexes must stay in the same order as the labels returned by GetCategories.
        /// </summary>
        private const int MY_AND_GLOBAL_VIEWS_INDEX = 0;
        private const int MY_VIEWS_INDEX = 1;
        private const int GLOBAL_VIEWS_INDEX = 2;
        private const int OTHER_USER_VIEWS_INDEX = 3;

        internal List<string> GetCategories(bool multiSite)
        {
            if (multiSite)
            {

                // Multi-site mode offers no category choices, and the predicate accepts every item
                // in that mode.
                return new List<string>();
            }

            return new List<string>
            {
                PhoenixStrings.MyViewsAndGlobalViews,
                PhoenixStrings.MyViews,
                PhoenixStrings.GlobalViewsOnly,
                PhoenixStrings.OtherUsersViews
            };
        }

        internal bool SelectedCategoryFilterPredicate(int selectedCategoryIndex, string owner, string loggedInUserUpn, bool multiSite)
        {
            if (multiSite)
            {
                return true;
            }

            // An owner for which IsNullOrEmpty holds counts as a global view. Example: with user
            // "a", owner "a" passes indexes 0 and 1, owner "" passes 0 and 2, and owner "b" passes
            // only 3.
            bool ownerIsNullOrEmpty = owner.IsNullOrEmpty();
            bool isSameUser = false;
            if (!ownerIsNullOrEmpty)
            {
                // This is an ordinal, case-sensitive match against the logged-in user's UPN.
                isSameUser = owner.Equals(loggedInUserUpn);
            }

            switch (selectedCategoryIndex)
            {
                case MY_VIEWS_INDEX:
                    if (isSameUser)
                    {
                        return true;
                    }

                    break;

                case GLOBAL_VIEWS_INDEX:
                    if (ownerIsNullOrEmpty)
                    {
                        return true;
                    }

                    break;

                case MY_AND_GLOBAL_VIEWS_INDEX:
                    if (isSameUser || ownerIsNullOrEmpty)
                    {
                        return true;
                    }

                    break;

                case OTHER_USER_VIEWS_INDEX:
                    if (!ownerIsNullOrEmpty && !isSameUser)
                    {
                        return true;
                    }

                    break;

                // An index outside 0 to 3, such as -1 when nothing is selected, lets every item
                // through.
                default:
                    return true;
            }

            return false;
        }

        public int GetDefaultCategoryIndex(bool multiSite)
        {
            // Both branches yield index 0, so the default category is "my and global views"
            // whatever multiSite is.
            return multiSite ? MY_AND_GLOBAL_VIEWS_INDEX : MY_AND_GLOBAL_VIEWS_INDEX;
        }
    }

    public interface IWorkspaceEditWindow : ICloseable
    {
        void FocusNameField();
    }
}
