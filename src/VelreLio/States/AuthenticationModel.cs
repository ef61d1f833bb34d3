using System;

using TelmeVik.CasePackUtilities;

#nullable enable

namespace VelreLio.States
{
    /// <summary>
    ///     Object resonsible for containing the relationship information between the parent folder temporary unique ID and the file temporary unique ID.
    /// </summary>
    internal class AuthenticationModel
    {
        /// <summary>
        /// Values are set once, through the constructor or an object initializer, and cannot change
        /// afterwards.
        /// </summary>
        private readonly CasePackTempId _tempId;

        /// <summary>
        ///     This will the parent temporary unique ID of either the folder or file.  
        ///     If this is a root folder, the value will be null.
        /// </summary>
        private readonly Nullable<CasePackTempId> _parentTempId;

        /// <summary>
        /// The constructor does not check info for null. Nullable annotations are not enforced at
        /// run time.
        /// </summary>
        private readonly CasePackInternalInfo _info;

        /// <summary>
        ///     This will the temporary unique ID of either the folder or file.
        /// </summary>
        /// <value>
        ///     File's temporary unique ID.
        /// </value>
        internal CasePackTempId TempId 
        { get => _tempId; init => _tempId = value; }

        /// <summary>
        ///     This will the parent temporary unique ID of either the folder or file.  
        ///     If this is a root folder, the value will be null.
        /// </summary>
        internal Nullable<CasePackTempId> ParentTempId 
        { get => _parentTempId; init => _parentTempId = value; }

        /// <summary>
        /// A caller-supplied value is stored as given, with no copy made here.
        /// </summary>
        internal CasePackInternalInfo Info 
        { get => _info; init => _info = value; }

        /// <param name="tempId">
        ///     Files temporary unique ID.
        /// </param>
        /// <param name="parentTempId">
        ///     The parent temporary unique ID of the file.
        /// </param>
        /// <param name="info">
        ///     Internal information used for reporting.
        /// </param>
        internal AuthenticationModel(CasePackTempId tempId, Nullable<CasePackTempId> parentTempId,
        CasePackInternalInfo info)
        => (_tempId, _parentTempId, _info) = (tempId, parentTempId, info);
    }
}
