namespace Dranetia.Phoenix.PluginHostInterfaces.Drawing
{
    public class ArgbColor
    {
        /// <summary>
        /// Alpha comes first, then red, green and blue. There is no range check: values above 255
        /// are kept as given.
        /// </summary>
        public ArgbColor(uint a, uint r, uint g, uint b)
        {
            A = a;
            R = r;
            G = g;
            B = b;
        }

        public uint A { get; set; }

        public uint R { get; set; }

        public uint G { get; set; }

        public uint B { get; set; }
    }
}
