// Stand-in for the Teigha (ODA) SDK: the file type written.
namespace Teigha.TD
{
    public enum SaveType
    {
        kDwg = 0,
        kDxf = 1
    }
}
