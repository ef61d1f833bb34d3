/*
 * Pairs an HttpHeaderName with an optional value and looks up the name's string form in a static
 * table that all instances share. The static constructor builds that table before any instance
 * exists. Each constructor call then copies the table's answer into a readonly field. The three
 * getters only return stored values, so an instance never changes after it is built.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;

#nullable enable

namespace GeneralShared.Collections
{
    public class HttpHeaderWrapper
    {
        /// <summary>
        /// Static table from header name to its string form. It holds a single entry, InstallToken
        /// mapped to null, so an instance built for InstallToken reports a null NameString.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly IFixedOrderedDictionary<HttpHeaderName, string?> s_NameStrings;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly HttpHeaderName m_Name;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly string? m_NameString;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly string? m_Value;

        [MethodImpl(MethodImplOptions.NoInlining)]
        static HttpHeaderWrapper()
        {
            s_NameStrings = new FixedOrderedDictionary<HttpHeaderName, string?>(new KeyValuePair<HttpHeaderName, string?>[1]
            {
                new KeyValuePair<HttpHeaderName, string?>(HttpHeaderName.InstallToken, default(string))
            }, ActionIfKeyExists.Fail, default(IEqualityComparer<HttpHeaderName>), default(CollectionOptions));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public HttpHeaderWrapper(HttpHeaderName name, string? value)
        {
            m_Name = name;
            // The name string is resolved once here, not in the getter. For a name outside the
            // table, the result depends on how ByKey treats a missing key.
            m_NameString = s_NameStrings.ByKey(name);
            m_Value = value;
        }

        public HttpHeaderName NameEnum
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return m_Name;
            }
        }

        public string? NameString
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return m_NameString;
            }
        }

        public string? Value
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return m_Value;
            }
        }
    }
}
