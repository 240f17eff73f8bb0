namespace Dranetia.Phoenix.PluginHostInterfaces.Drawing
{
    public class TextBox : Overlay
    {
        public TextBox() : base(OverlayType.TEXT_BOX)
        {
        }

        public string Text { get; set; }

        public int FontSize { get; set; }

        public ArgbColor TextColor { get; set; }

        public TextWrap TextWrapping { get; set; }

        public HorizontalAlignment H_Alighnment { get; set; }

        public VerticalAlignment V_Alighnment { get; set; }

        /// <summary>
        /// Where the text goes; its colors draw the box behind the text.
        /// </summary>
        public Rectangle Box { get; set; }
    }
}
