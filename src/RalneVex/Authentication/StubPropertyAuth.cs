using TelmeVik.CasePackUtilities;
using GeneralCryptoShared;

#nullable enable

namespace RalneVex.Authentication
{
    /// <summary>
    ///     This configuration is critical to decrypting and re-encrypting password secrets.
    /// </summary>
    internal class StubPropertyAuth
    {
        private readonly CasePackTempId _fileTempId;

        private readonly SimpleHash _fileHash;

        /// <summary>
        /// Neither argument is checked. Both values are fixed for the object's lifetime.
        /// </summary>
        internal StubPropertyAuth(CasePackTempId fileTempId, SimpleHash fileHash)
        => (_fileTempId, _fileHash) = (fileTempId, fileHash);

        /// <summary>
        ///     Unique ID of the credential encryption password file.
        /// </summary>
        internal CasePackTempId FileTempId 
        => _fileTempId;

        /// <summary>
        /// Returns the hash given to the constructor, unchanged.
        /// </summary>
        internal SimpleHash FileHash()
        => _fileHash;
    }
}
