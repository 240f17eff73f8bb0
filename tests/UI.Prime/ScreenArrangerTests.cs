using Dranetia.Phoenix.UI.Prime.ScreenArranger;
using Xunit;

namespace Dranetia.Phoenix.Tests.UI.Prime
{
    /// <summary>
    /// The saved tab and workspace lists' category filter (my views, global views, other users' views).
    /// </summary>
    public class ScreenArrangerTests
    {
        private const string ME = "ana@site";

        [Theory]
        // category: 0 my and global, 1 mine, 2 global, 3 other users'
        [InlineData(0, ME, true)]
        [InlineData(0, "", true)]
        [InlineData(0, "bo@site", false)]
        [InlineData(1, ME, true)]
        [InlineData(1, "", false)]
        [InlineData(2, "", true)]
        [InlineData(2, ME, false)]
        [InlineData(3, "bo@site", true)]
        [InlineData(3, ME, false)]
        [InlineData(3, null, false)]
        public void CategoryShowsTheViewsOfItsOwners(int category, string owner, bool shown)
        {
            var helper = new TabWorkspaceHelper();

            Assert.Equal(4, helper.GetCategories(false).Count);
            Assert.Equal(shown, helper.SelectedCategoryFilterPredicate(category, owner, ME, false));
        }

        [Fact]
        public void MultiSiteOffersNoCategoriesAndShowsEveryView()
        {
            var helper = new TabWorkspaceHelper();

            Assert.Empty(helper.GetCategories(true));
            Assert.True(helper.SelectedCategoryFilterPredicate(1, "bo@site", ME, true));
        }
    }
}
