// Stand-in for the video management server's client SDK (Dranetia.Serenity): views sent to other workstations (the data of a client push event).
using System.Collections.Generic;
using System.Linq;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Interfaces.Custom;
using Newtonsoft.Json;

namespace Dranetia.Serenity.Resources.Custom
{
    public class SerLaunchViews
    {
        /// <summary>
        /// The client id that client push events of sent views carry.
        /// </summary>
        public const string ClientId = "com.dranetia.oc.launchviews";

        [JsonConstructor]
        private SerLaunchViews()
        {
        }

        public SerLaunchViews(IList<ISerTab> tabs, IList<ISerWorkspace> workspaces, IList<ISerDestination> destinations, string originatorsName, bool forceAcceptance)
        {
            ViewsToDestinations = new SerViewsToDestinations
            {
                TabSourceList = tabs?.ToList() ?? new List<ISerTab>(),
                WorkspaceSourceList = workspaces?.ToList() ?? new List<ISerWorkspace>(),
                DestinationList = destinations?.ToList() ?? new List<ISerDestination>()
            };
            OriginatorsName = originatorsName;
            ForceAcceptance = forceAcceptance;
        }

        public SerViewsToDestinations ViewsToDestinations { get; set; }
        public string OriginatorsName { get; set; }
        public bool ForceAcceptance { get; set; }

        public static SerLaunchViews ParseData(string data)
        {
            return string.IsNullOrEmpty(data) ? null : JsonConvert.DeserializeObject<SerLaunchViews>(data);
        }
    }
}
