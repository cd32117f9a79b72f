// Stand-in for the maker's UI helpers namespace: the scripts name it, and call nothing in it.
namespace RENDATIA.Fns
{
    internal static class Fns
    {
    }
}
