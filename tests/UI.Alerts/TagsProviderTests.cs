using System.Linq;
using System.Threading.Tasks;
using Dranetia.Phoenix.Shared.Util;
using Dranetia.Phoenix.UI.Tags;
using Xunit;

namespace Dranetia.Phoenix.Tests.UI.Alerts
{
    /// <summary>
    /// Tags: the tags of the in-memory system (folder "Building A" and tag "Entrances", both
    /// private to admin) as the tag lists get them, for their owner and for another user.
    /// </summary>
    public class TagsProviderTests
    {
        [Fact]
        public async Task GetTags_GivesTheOwnerTheirPrivateTags_AndHidesThemFromAnotherUser()
        {
            // SignIn with no arguments signs in as the owner of both private tags.
            var tags = (await new TagsProvider().GetTags(await StandInSession.SignIn())).ToList();

            Assert.Equal(new[] { "Building A", "Entrances" }, tags.Select(t => t.Name));
            // The tags come back sorted by name, so "Entrances" is second.
            var entrances = tags[1];
            Assert.True(entrances.IsOwner);
            Assert.True(entrances.IsPrivate);
            Assert.False(entrances.IsOwnedByAnotherUser);
            Assert.False(entrances.IsFolderTag);
            Assert.True(tags[0].IsFolderTag);

            // Another user gets neither private tag, not even the folder.
            Assert.Empty(await new TagsProvider().GetTags(await StandInSession.SignIn("operator", "operator123")));
        }

        [Fact]
        public void CollapseTags_GroupsSameNamedTagsOfSeveralSystems()
        {
            var first = new IXMERIATagModel { Name = "Lobby", IsPublic = true };
            var second = new IXMERIATagModel { Name = "Lobby", IsPublic = true };
            var other = new IXMERIATagModel { Name = "Garage", IsPublic = true };

            // Input order is Lobby, Garage, Lobby. The result is sorted by name, and one entry
            // keeps both Lobby tags in their input order.
            var collapsed = TagsProvider.CollapseTags(new[] { first, other, second }).ToList();

            Assert.Equal(new[] { "Garage", "Lobby" }, collapsed.Select(c => c.Name));
            Assert.Equal(new[] { first, second }, collapsed[1].Tags);
            // The sorter agrees that Garage comes before Lobby.
            Assert.True(new IXMERIATagSorter().Compare(collapsed[0], collapsed[1]) < 0);
        }
    }
}
