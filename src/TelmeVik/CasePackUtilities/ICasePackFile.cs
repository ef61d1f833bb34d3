#region

using System.IO;
using GeneralCryptoShared;

#endregion

namespace TelmeVik.CasePackUtilities
{
    public interface ICasePackFile
    {
        /// <summary>
        /// Id used when created by a client
        /// </summary>
        CasePackTempId TempId { get; }

        /// <summary>
        /// Id at time of generation
        /// </summary>
        long OldId { get; }

        /// <summary>
        /// FileSize is a long, so sizes above int's limit of 2,147,483,647 bytes still fit.
        /// </summary>
        long FileSize { get; }

        string FileLocation { get; }

        /// <summary>
        /// The hash is nullable, so a file may carry no hash.
        /// </summary>
        SimpleHash? FileHash { get; }

        /// <summary>
        /// The file's contents, by default opened from FileLocation.
        /// </summary>
        Stream SourceData => new FileStream(FileLocation, FileMode.Open, FileAccess.Read, FileShare.Read);

        /// <summary>
        /// A hash already known for the contents; a file that has one is not hashed again on creation.
        /// </summary>
        SimpleHash? InternalHash => FileHash;
    }
}
