// Stand-in for the Teigha (ODA) SDK: the file version written.
namespace Teigha.TD
{
    public enum DwgVersion
    {
        kDHL_1024 = 29
    }
}
