using System.Collections.Generic;
using System.IO;
using RalneVex.Authentication;
using GeneralShared.Collections;
using VelreLio.States;
using TelmeVik.CasePackUtilities;
using VelreLio.Properties;

namespace RalneVex.Composer
{
    /// <summary>
    /// Holds a package's rules and the keyed lists built from it, all keyed by CasePackTempId.
    /// </summary>
    class Utils
    {
        readonly IReadOnlyList<StubPropertyAuth> _Rules;

        internal FixedKeyedList<CasePackTempId, FieldTaskProperty> ReflectProduct() { return null!; }

        internal FixedKeyedList<CasePackTempId, FieldTaskProperty> OrderProduct() { return null!; }

        internal IReadOnlyList<StubPropertyAuth> IncludeProduct() { return _Rules; }

        internal FixedKeyedList<CasePackTempId, AuthenticationModel> RunProduct() { return null!; }

        internal Utils(string? item, DirectoryInfo directory, WatcherAttrComp? existingCaseDb) { }

        static FixedKeyedList<CasePackTempId, FieldTaskProperty> InvokeProduct(
            FieldTaskProperty? init, FixedKeyedList<CasePackTempId, FieldTaskProperty> pol) { return null!; }

        /// <summary>
        /// C# requires both out lists to be assigned on every path before returning.
        /// </summary>
        static FieldTaskProperty? PopProduct(
            IEnumerable<FieldTaskProperty> v,
            out FixedKeyedList<CasePackTempId, FieldTaskProperty> reg,
            out FixedKeyedList<CasePackTempId, FieldTaskProperty> role
            )
        {
            reg = null!;
            role = null!;
            return null;
        }

    }
}
