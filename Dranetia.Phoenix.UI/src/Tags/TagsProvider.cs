/*
 * Loads tags from the security manager's tag repository and groups them by name into collapsed
 * models, so tags that share a name appear as one entry.
 */
namespace Dranetia.Phoenix.UI.Tags
{
    using Dranetia.Phoenix.Shared.Util;
    using Dranetia.Serenity.Interfaces;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;

    public class TagsProvider
    {
        public async Task<IEnumerable<CollapsedIXMERIATagsModel>> GetTags(ISecurityManager securityManager)
        {
            // The refresh cannot be cancelled here because it is given CancellationToken.None.
            var serTags = await securityManager.Repository.Tags.Refresh(CancellationToken.None);
            // Only tags that Populate marks as public or owned are kept.
            var models = serTags.Select(serTag => new IXMERIATagModel(serTag)).Where(t => t.IsPublic || t.IsOwner).ToList();
            return TagsProvider.CollapseTags(models);
        }

        public static IEnumerable<CollapsedIXMERIATagsModel> CollapseTags(IList<IXMERIATagModel> tags)
        {
            var tagsDict = new Dictionary<string, CollapsedIXMERIATagsModel>();
            foreach (var tag in tags)
            {
                CollapsedIXMERIATagsModel collapsedIXMERIATagsModel;
                // Grouping uses exact Name under the default string comparer, so case differences
                // give separate groups; tags A, B, A yield two groups, A holding two tags in input
                // order.
                if (tagsDict.TryGetValue(tag.Name, out collapsedIXMERIATagsModel))
                {
                    collapsedIXMERIATagsModel.Tags.Add(tag);
                }
                else
                {
                    collapsedIXMERIATagsModel = new CollapsedIXMERIATagsModel();
                    collapsedIXMERIATagsModel.Tags.Add(tag);

                    tagsDict.Add(tag.Name, collapsedIXMERIATagsModel);
                }
            }

            return tagsDict.Values.ToList().OrderBy(t => t.Name).ToList();
        }
    }
}
