using System.Runtime.CompilerServices;

namespace VelreLio.Resolver
{
    /// <summary>
    /// Holds no instance state; the static flag turns true once OrderTemplate has run.
    /// </summary>
    internal class InitializerSpecificationResolver
    {
        private static bool producerAnnotation;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void OrderTemplate()
        {
            producerAnnotation = true;
        }

        /// <summary>
        /// Runs the work off the calling thread; the returned task carries its fault.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Task ExecStageAsync(Func<Task> toRun) => Task.Run(toRun);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public InitializerSpecificationResolver()
        {
        }
    }
}
