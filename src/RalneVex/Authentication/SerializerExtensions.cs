using System.Collections.Generic;
using System.Linq;
using VelreLio.Models;
using VelreLio.Shared;

namespace RalneVex.Authentication
{
    internal static class SerializerExtensions
    {
        /// <summary>
        /// The serializer's files as they stand now, each with its position. The list is a copy,
        /// so later changes to the serializer do not reach it.
        /// </summary>
        internal static IReadOnlyList<(int Index, ImportedFileModel File)> IndexedFiles(this Serializer serializer)
            => serializer.Select(static (x, i) => (i, x)).ToList();
    }
}
