using VelreLio.Resolver;
using GeneralCryptoShared;

namespace VelreLio.Expressions
{
    internal class ParameterModel : MapSpecificationResolver
    {
        /// <summary>
        /// Settable, unlike FileId, which is init-only.
        /// </summary>
        private long _id;

        private readonly long _fileId;

        /// <summary>
        /// Holds its default value until SetFileHash is called. It can then be replaced at any
        /// time.
        /// </summary>
        private SimpleHash _fileHash;

        /// <value>
        ///     Origin ID that the file was assigned per the database.
        /// </value>
        public long Id { get => _id; set => _id = value; }

        internal long FileId { get => _fileId; init => _fileId = value; }

        internal SimpleHash FileHash()
        => _fileHash;

        internal void SetFileHash(SimpleHash hash)
        { _fileHash = hash; }
    }
}
