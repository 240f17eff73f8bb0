// Stand-in for the Teigha (ODA) SDK: horizontal text alignment.
namespace Teigha.TD
{
    public enum TextHorzMode
    {
        kTextLeft = 0,
        kTextCenter = 1,
        kTextRight = 2
    }
}
