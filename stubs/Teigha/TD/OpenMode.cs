// Stand-in for the Teigha (ODA) SDK: how an object is opened.
namespace Teigha.TD
{
    public enum OpenMode
    {
        kNotOpen = -1,
        kForRead = 0,
        kForWrite = 1,
        kForNotify = 2
    }
}
