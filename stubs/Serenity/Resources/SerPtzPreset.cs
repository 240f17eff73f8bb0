// Stand-in for the video management server's client SDK (Dranetia.Serenity): a PTZ preset of a camera.
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Dranetia.Serenity.Resources
{
    public class SerPtzPreset
    {
        public int Index { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }
        public bool CanDelete => Owner != null;
        public bool CanReposition => false;

        [JsonIgnore]
        internal SerPtzPresets Owner { get; set; }

        public Task<bool> DeleteAsync()
        {
            return Task.FromResult(Owner?.Items.Remove(this) == true);
        }

        public Task<bool> Reposition()
        {
            return Task.FromResult(false);
        }
    }
}
