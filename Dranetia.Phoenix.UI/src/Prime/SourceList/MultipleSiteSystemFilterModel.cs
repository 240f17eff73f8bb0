/*
 * System filter entry that also keeps an IP address and a duplicate-name flag, which ToString uses
 * to tell apart systems that share a name.
 */
using Dranetia.Phoenix.Common.Model;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Serenity.Interfaces;

namespace Dranetia.Phoenix.UI.Prime.SourceList
{
    public class MultipleSiteSystemFilterModel : SystemFilterModel
    {
        #region Constructor
        public MultipleSiteSystemFilterModel(string id, string name, string ip, bool isAggregated = true) : base(id, name, isAggregated)
        {
            Id = id;
            Name = name;
            Ip = ip;
            IsAggregated = isAggregated;
        }

        public MultipleSiteSystemFilterModel(SystemModel system) : base(system)
        {
            Ip = system.Address;
        }
        #endregion

        public string Ip { get; set; }
        public bool IsDuplicateName { get; set; }

        /// <summary>
        /// A unique name shows Name alone; a duplicate adds a space and Ip; an aggregated duplicate
        /// also appends the localized aggregated text. IsAggregated alone does not change the text.
        /// </summary>
        public override string ToString()
        {
            return IsDuplicateName && IsAggregated
                ? Name + " " + Ip + " " + PhoenixStrings.AggregatedText
                : IsDuplicateName
                    ? Name + " " + Ip
                    : Name;
        }
    }
}
