using System.Linq;
using System.Threading.Tasks;
using Dranetia.Phoenix.Common.Model;
using Dranetia.Phoenix.Shared.Util;
using Dranetia.Phoenix.UI.Tags;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Transport;
using Dranetia.Serenity.Utils;
using Xunit;

namespace Dranetia.Phoenix.Tests.UI.Alerts
{
    /// <summary>
    /// Tags: the tags of the in-memory system (folder "Building A" and tag "Entrances", both
    /// private to admin) as the tag lists get them, for their owner and for another user.
    /// </summary>
    public class TagsProviderTests
    {
        private sealed class SignedInSession : ISecurityManager
        {
            public ISerSystem SerSystem { get; set; }
            public ISerRepository Repository { get; set; }
            public ISerUser SerUser { get; set; }
            public System.Security.Cryptography.X509Certificates.X509Certificate ServerCertificate { get; set; }
        }

        private static async Task<ISecurityManager> SignIn(string user, string password)
        {
            var session = new SignedInSession { Repository = new SerRepository(new SerenityConnectionStore(new SerClientFactory())) };
            session.SerSystem = await session.Repository.ConnectionStore.AddConnection(
                new SystemModel { Address = "127.0.0.1", Port = 443, UseSsl = true, Username = user, Password = password }, false);
            Assert.NotNull(session.SerSystem);
            return session;
        }

        [Fact]
        public async Task GetTags_GivesTheOwnerTheirPrivateTagsByName()
        {
            var tags = (await new TagsProvider().GetTags(await SignIn("admin", "admin123"))).ToList();

            Assert.Equal(new[] { "Building A", "Entrances" }, tags.Select(t => t.Name));
            var entrances = tags[1];
            Assert.True(entrances.IsOwner);
            Assert.True(entrances.IsPrivate);
            Assert.False(entrances.IsOwnedByAnotherUser);
            Assert.False(entrances.IsFolderTag);
            Assert.True(tags[0].IsFolderTag);
        }

        [Fact]
        public async Task GetTags_HidesAnotherUsersPrivateTags()
        {
            var tags = await new TagsProvider().GetTags(await SignIn("operator", "operator123"));

            Assert.Empty(tags);
        }

        [Fact]
        public void CollapseTags_GroupsSameNamedTagsOfSeveralSystems()
        {
            var first = new IXMERIATagModel { Name = "Lobby", IsPublic = true };
            var second = new IXMERIATagModel { Name = "Lobby", IsPublic = true };
            var other = new IXMERIATagModel { Name = "Garage", IsPublic = true };

            var collapsed = TagsProvider.CollapseTags(new[] { first, other, second }).ToList();

            Assert.Equal(new[] { "Garage", "Lobby" }, collapsed.Select(c => c.Name));
            Assert.Equal(new[] { first, second }, collapsed[1].Tags);
            Assert.True(new IXMERIATagSorter().Compare(collapsed[0], collapsed[1]) < 0);
        }
    }
}
