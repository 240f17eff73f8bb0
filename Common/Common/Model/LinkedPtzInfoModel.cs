namespace Dranetia.Phoenix.Common.Model
{
    /// <summary>
    /// A PTZ camera linked to a data source: its address and name.
    /// </summary>
    public class LinkedPtzInfoModel
    {
        public LinkedPtzInfoModel(string ip, string name)
        {
            IP = ip;
            Name = name;
        }

        public string IP { get; }

        public string Name { get; }
    }
}
