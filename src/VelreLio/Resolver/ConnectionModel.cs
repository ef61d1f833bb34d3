using GeneralCryptoShared;
using TelmeVik.CasePackUtilities;

#nullable disable warnings

namespace VelreLio.Resolver
{
    /// <summary>
    /// Read-only implementation of ICasePackFile. Every value comes from the constructor. Nullable
    /// warnings are off, so FileLocation and FileHash may be null unnoticed.
    /// </summary>
    internal class ConnectionModel : ICasePackFile
    {
        private readonly CasePackTempId _tempId;

        public CasePackTempId TempId
            => _tempId;

        /// <summary>
        /// The database primary key is exposed as OldId, kept apart from the temporary TempId.
        /// </summary>
        private readonly long _id;

        /// <summary>
        ///     Origin ID that the file was assigned per the database.
        /// </summary>
        public long OldId => _id;

        private readonly long _fileSize;

        public long FileSize
            => _fileSize;

        private readonly string _fileLocation;

        public string FileLocation
            => _fileLocation;

        private readonly SimpleHash _fileHash;

        public SimpleHash FileHash
            => _fileHash;

        /// <param name="tempId">
        ///     Temporary unique ID.
        /// </param>
        /// <param name="id">
        ///     Primary ID within database.
        /// </param>
        /// <param name="fileSize">
        ///     File size.
        /// </param>
        /// <param name="fileLocation">
        ///     The file's location.
        /// </param>
        /// <param name="fileHash">
        ///     The file's SHA hash.
        /// </param>
        internal ConnectionModel(
            CasePackTempId tempId, long id, long fileSize, string fileLocation, SimpleHash fileHash)
            => (_tempId, _id, _fileSize, _fileLocation, _fileHash) = (tempId, id, fileSize, fileLocation, fileHash);
    }
}
