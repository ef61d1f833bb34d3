/*
 * Identifies a file within a case by the pair of ids, with value equality so two instances holding
 * the same case and file ids compare equal and hash alike. CustomerPackConfig can be changed after
 * construction and is left out of both equality and the hash code.
 */
using System;

namespace RalneVex.Polices
{
    class Context : IEquatable<Context>
    {
        readonly long caseId;
        readonly long fileId;

        internal Context(long caseId, long fileId)
        {
            this.caseId = caseId;
            this.fileId = fileId;
        }

        internal long CaseId
        {
            get { return caseId; }
        }

        internal long FileId
        {
            get { return fileId; }
        }

        /// <summary>
        /// Set by the iterator that takes the file's pipeline; not part of equality.
        /// </summary>
        internal CustomerPackConfig CustomerPackConfig { get; set; } = null!;

        /// <summary>
        /// Static object.Equals handles a null on either side before it calls the typed Equals, so
        /// comparing with null does not throw.
        /// </summary>
        public static bool operator ==(Context left, Context right)
        {
            return Equals(left, right);
        }

        public static bool operator !=(Context left, Context right)
        {
            return !Equals(left, right);
        }

        public bool Equals(Context? other)
        {
            return other is not null && caseId == other.caseId && fileId == other.fileId;
        }

        public override bool Equals(object? obj)
        {
            return Equals(obj as Context);
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(caseId, fileId);
        }
    }
}
