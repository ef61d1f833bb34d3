using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace VelreLio.Factories
{
    internal partial class ProxyIterator
    {
        /// <summary>
        /// The extensions of the case's files, upper case and without the dot ("RIM" for a.rim).
        /// </summary>
        internal IReadOnlySet<string> CaseFileExtensions => _ConfigurationIterator.PushAlgo()()
            .Select(static x => Path.GetExtension(x.RelativePath).TrimStart('.').ToUpperInvariant())
            .ToHashSet();
    }
}
