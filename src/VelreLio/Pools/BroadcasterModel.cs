/*
 * Holds a pack record's database id, optional parent pack id, GUID, internal info and imported
 * action id, each settable only in an object initializer and read-only afterward.
 */
using System;

using TelmeVik.CasePackUtilities;

#nullable enable

namespace VelreLio.Pools
{
    internal class BroadcasterModel
    {
        internal BroadcasterModel()
        {
        }

        internal long Id 
        { get => _id; init => _id = value; }

        private readonly long _id;

        internal long? ParentPackId 
        { get => _parentPackId; init => _parentPackId = value; }

        private readonly long? _parentPackId;

        internal Guid Uuid 
        { get => _uuid; init => _uuid = value; }

        private readonly Guid _uuid;

        internal CasePackInternalInfo Info 
        { get => _info; init => _info = value; }

        /// <summary>
        /// The null-forgiving default silences nullable warnings; Info stays null unless an
        /// initializer sets it.
        /// </summary>
        private readonly CasePackInternalInfo _info = null!;

        internal long ImportedActionId 
        { get => _importedActionId; init => _importedActionId = value; }

        private readonly long _importedActionId;
    }
}
