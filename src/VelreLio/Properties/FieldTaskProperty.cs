using System;

using VelreLio.Models;
using TelmeVik.CasePackUtilities;

using RalneVex.Polices;

using Exception = VelreLio.States.Exception;

#nullable enable

namespace VelreLio.Properties
{
    /// <summary>
    ///     Represents the description of a family object of any type.
    /// </summary>
    internal class FieldTaskProperty
    {
        private readonly CasePackTempId _tempId;

        /// <summary>
        ///     UUID of the pack that the object was originally included in.
        /// </summary>
        private readonly Nullable<Guid> _originalPackUuid;

        /// <summary>
        ///     Universally unique identifier of the object.
        /// </summary>
        private readonly Guid _originalUuid;

        /// <summary>
        ///     Customer abbreviation that the object was originally assigned to.
        /// </summary>
        private readonly string _originalCustAbbrev;

        /// <summary>
        /// Not readonly, unlike the other ids, so the parent folder can be reassigned after
        /// creation through the setter.
        /// </summary>
        private Nullable<CasePackTempId> _parentFolderTempId;

        private readonly Nullable<CasePackTempId> _parentFileTempId;

        private readonly string _priority;

        private readonly FsObjectType _fsoType;

        private readonly FileOriginType _fileOrigin;

        private Exception _createMerchant;

        private readonly string _fileExtension;

        private readonly long _fileSize;

        private readonly string _localFilename;

        private RuleAuthenticationPolicy _info;

        /// <summary>
        /// Most properties are init-only, so values come from an object initializer. Non-nullable
        /// strings are not checked and can stay null.
        /// </summary>
        internal FieldTaskProperty()
        {
        }

        internal CasePackTempId TempId 
        { get => _tempId; init => _tempId = value; }

        internal Nullable<Guid> OriginalPackUuid
        { get => _originalPackUuid; init => _originalPackUuid = value; }

        /// <summary>
        ///     Universally unique identifier of the object.
        /// </summary>
        internal Guid OriginalUuid 
        { get => _originalUuid; init => _originalUuid = value; }

        internal string OriginalCustAbbrev
        { get => _originalCustAbbrev; init => _originalCustAbbrev = value; }

        /// <value>
        ///     The parent folder temporary unique ID if present.
        /// </value>
        internal Nullable<CasePackTempId> ParentFolderTempId
        { get => _parentFolderTempId; set => _parentFolderTempId = value; }

        /// <summary>
        /// Kept separate from ParentFolderTempId. Either, both or neither may be null, and nothing
        /// here checks that they agree.
        /// </summary>
        internal Nullable<CasePackTempId> ParentFileTempId
        { get => _parentFileTempId; init => _parentFileTempId = value; }

        /// <summary>
        ///     Encodes the priority of an object.
        ///     Typically corresponding to an email thread; can be used to provide grouping of related email threads.
        /// </summary>
        internal string Priority
        { get => _priority; init => _priority = value; }

        internal FsObjectType FsoType
        { get => _fsoType; init => _fsoType = value; }

        internal FileOriginType FileOrigin 
        { get => _fileOrigin; init => _fileOrigin = value; }

        /// <summary>
        /// Built from the temp id and the extension, e.g. a TempId formatting as "42" with
        /// FileExtension "pdf" gives "42.pdf". A null or empty extension still leaves the trailing
        /// dot.
        /// </summary>
        internal string Filename => $"{TempId}.{FileExtension}";

        /// <summary>
        /// One of only three settable members, with ParentFolderTempId and Info. It can change
        /// after the object is built.
        /// </summary>
        internal Exception CreateMerchant 
        { get => _createMerchant; set => _createMerchant = value; }

        internal string FileExtension
        { get => _fileExtension; init => _fileExtension = value; }

        internal long FileSize 
        { get => _fileSize; init => _fileSize = value; }

        internal string LocalFilename 
        { get => _localFilename; init => _localFilename = value; }

        internal RuleAuthenticationPolicy Info 
        { get => _info; set=>_info=value; }
    }
}
