/*
 * Wraps one customer JSON element, reading its Name, optional ShareName, Uuid and Cfg node, and
 * builds a DcCustomerConfiguration from Cfg. FromConfigFile builds it without a decryptor and
 * marks it FromFile. The internal constructor can also take a decryptor, which turns a string Cfg
 * into a JSON element before the configuration is built.
 */
using System;
using System.Diagnostics;
using System.Text.Json;

namespace TelmeVik {
    /// <summary></summary>
    /// <remarks></remarks>
    /// <param name="element">Expected shape
    /// 
    ///   {
    ///     "Name": "thename",
    ///     "Uuid": "0804a5fa-6485-4123-9afc-241588f85e39",
    ///     "Cfg":  { ... }
    ///   }</param>
    public class DcCustomerBasicInfo {
        /// <summary></summary>
        public string? ShareName { 
            get {
                return _shareName;
            }
        }

        /// <summary></summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly string? _shareName;

        /// <summary></summary>
        public string AbbreviatedName { 
            get {
                return _abbreviatedName;
            }
        }

        /// <summary></summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly string _abbreviatedName;

        /// <summary></summary>
        public Guid Uuid { 
            get {
                return this._uuid;
            }
        }

        /// <summary></summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly Guid _uuid;

        /// <summary></summary>
        public JsonElement RawCfgNode { 
            get {
                return _rawCfgNode;
            }
        }

        /// <summary></summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly JsonElement _rawCfgNode;

        /// <summary></summary>
        public DcCustomerConfiguration Cfg { 
            get {
                return _cfg;
            }
        }

        /// <summary></summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly DcCustomerConfiguration _cfg;

        /// <summary></summary>
        public bool FromFile {
            get {
                return _fromFile;
            }
        }

        /// <summary></summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly bool _fromFile;

        /// <summary></summary>
        internal DcCustomerBasicInfo(JsonElement element, Func<byte[], JsonElement>? decryptor) {
            // A missing Name property throws, while a JSON null name becomes an empty string.
            _abbreviatedName = element.GetProperty("Name").GetString() ?? string.Empty;
            // ShareName is optional and stays null when absent.
            _shareName = element.TryGetProperty("ShareName", out JsonElement shareName) ? shareName.GetString() : null;
            // A missing Uuid, or one not in GUID format, throws.
            _uuid = element.GetProperty("Uuid").GetGuid();
            JsonElement cfgNode = element.GetProperty("Cfg");
            // A string Cfg holds base64-encoded encrypted data. It is decrypted only when a
            // decryptor is given; otherwise it is read as it stands.
            if (cfgNode.ValueKind == JsonValueKind.String && decryptor != null) {
                // Invalid base64 throws here. The decryptor's result replaces the node, so
                // RawCfgNode and Cfg both see the decrypted element.
                cfgNode = decryptor(cfgNode.GetBytesFromBase64());
            }
            this._rawCfgNode = cfgNode;
            _cfg = new DcCustomerConfiguration(cfgNode);
            // This records only whether a decryptor was given, not whether one was used. An object
            // Cfg with a decryptor still gives false.
            _fromFile = decryptor == null;
        }

        /// <summary></summary>
        public static DcCustomerBasicInfo FromConfigFile(JsonElement element) {
            // Without a decryptor, a string Cfg is kept and passed to DcCustomerConfiguration as a
            // string.
            return new DcCustomerBasicInfo(element, null);
        }
    }
}
