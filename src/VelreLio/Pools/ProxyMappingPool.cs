/*
 * Builds schema version 1.1, in which Run creates the CaseFiles, FileHashes and ImportedCasePacks
 * tables in the caller's write transaction. The static constructor makes its two factory calls
 * once, before the type is first used.
 */
using System;
using RalneVex.Maps;
using RalneVex.Objects;
using GeneralCryptoShared;
using GeneralDatabaseShared;
using VelreLio.Resolver;

namespace VelreLio.Pools;

using Factories;

/// <summary>
/// Upgrade step for one database version: the case files, their hashes and the imported case
/// packs.
/// </summary>
internal class ProxyMappingPool : IDatabaseVersionScript
{
    private readonly Version m_DbVersion;
    public Version DbVersion => m_DbVersion;

    public void Run(IDbWriteTranOps tran)
    {
        tran.Execute(new DbSqlText("CREATE TABLE CaseFiles (Id INTEGER PRIMARY KEY, LatestPackId INTEGER, OriginalPackUuid TEXT, OriginalUuid TEXT NOT NULL, OriginalCustAbbrev TEXT, ParentFolderId INTEGER, ParentFileId INTEGER, Priority TEXT, FsoType INTEGER NOT NULL, FileOrigin INTEGER NOT NULL, FileExtension TEXT, FileSize INTEGER NOT NULL, LocalPath TEXT NOT NULL, CreationTime TEXT NOT NULL, CreationActionId INTEGER NOT NULL, DeletionActionId INTEGER, Info TEXT)"));
        // FileId refers to a CaseFiles Id, but no foreign key is declared here. FileHash is TEXT
        // because ServiceAttrStruct writes the hash with ToString and reads it back with
        // SimpleHash.FromHexHash.
        tran.Execute(new DbSqlText("CREATE TABLE FileHashes (Id INTEGER PRIMARY KEY, FileId INTEGER NOT NULL, FileHash TEXT NOT NULL)"));
        tran.Execute(new DbSqlText("CREATE TABLE ImportedCasePacks (Id INTEGER PRIMARY KEY, ParentPackId INTEGER, Uuid TEXT NOT NULL, Info TEXT, ImportedActionId INTEGER NOT NULL)"));
    }

    public ProxyMappingPool()
    {
        // The two-part Version(1, 1) compares greater than StatusTaskProperty's Version(1, 0).
        m_DbVersion = new Version(1, 1);
    }

    static ProxyMappingPool()
    {
        AccountIteratorFactory.ClonePrototype();
        AccountIteratorFactory.SetDatabase();
    }
}
