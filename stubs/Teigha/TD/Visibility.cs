// Stand-in for the Teigha (ODA) SDK: entity visibility.
namespace Teigha.TD
{
    public enum Visibility
    {
        kVisible = 0,
        kInvisible = 1
    }
}
