using System;

namespace VelreLio.Rules
{
    internal class IssuerRule
    {
        private readonly string _Definition;
        /// <summary>
        /// Nullable, but the constructor takes a plain bool, so it is never null here.
        /// </summary>
        private readonly bool? _Resolver;
        internal string CreateProduct() => _Definition;
        internal bool? CalculateProduct() => _Resolver;

        internal IssuerRule(string key, bool bclose)
        {
            _Definition = key;
            _Resolver = bclose;
        }

        /// <summary>
        /// Always sets the flag to true. The message defaults to null.
        /// </summary>
        internal static IssuerRule Success(Action successIfRun, string newValue = null) => new IssuerRule(newValue, true);
    }
}
