/*
 * Holds an empty internal Initialize method that is marked never to be inlined.
 */
namespace Bootstrap
{
    internal static class Initializer
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void Initialize()
        {
        }
    }
}
