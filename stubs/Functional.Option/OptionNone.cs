// Stand-in for Functional.Option's untyped "no value", which becomes an empty Option<T> of any T.
namespace Functional.Option
{
    public struct OptionNone
    {
    }
}
