using System.Runtime.CompilerServices;

namespace VelreLio.Resolver
{
    /// <summary>
    /// Holds no instance state, and the static flag stays false until something assigns it.
    /// </summary>
    internal class InitializerSpecificationResolver
    {
        private static bool producerAnnotation;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void OrderTemplate()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public InitializerSpecificationResolver()
        {
        }
    }
}
