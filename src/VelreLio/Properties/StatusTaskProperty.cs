/*
 * Builds schema version 1.0, in which Run executes five CREATE TABLE statements in order, all in
 * the transaction it is given. No table declares a foreign key, so links such as CaseId, ActionId
 * and FileId are plain integers. The static constructor runs its factory calls once, before first
 * use.
 */
using System;
using RalneVex.Maps;
using RalneVex.Objects;
using GeneralDatabaseShared;
using VelreLio.Factories;

namespace VelreLio.Properties;

internal class StatusTaskProperty : IDatabaseVersionScript
{
    private readonly Version m_DbVersion;

    /// <summary>
    /// The first version: the data directory's cases, their actions and the asset pipelines.
    /// </summary>
    public Version DbVersion => m_DbVersion;

    /// <summary>
    /// Creates the tables of this version in the transaction passed in.
    /// </summary>
    public void Run(IDbWriteTranOps tran)
    {
        tran.Execute(new DbSqlText("CREATE TABLE Cases (Id INTEGER PRIMARY KEY, Uuid TEXT NOT NULL, Info TEXT, CreationActionId INTEGER NOT NULL, ArchivedActionId INTEGER)"));
        // When is quoted because WHEN is an SQL keyword, and left bare it would make this
        // statement fail to parse.
        tran.Execute(new DbSqlText("CREATE TABLE Actions (Id INTEGER PRIMARY KEY, ParentId INTEGER, CaseId INTEGER, ActionType INTEGER NOT NULL, \"When\" TEXT NOT NULL)"));
        tran.Execute(new DbSqlText("CREATE TABLE ActionDetails (Id INTEGER PRIMARY KEY, ActionId INTEGER NOT NULL, FieldType INTEGER NOT NULL, FileId INTEGER, Info TEXT)"));
        // Times are stored as TEXT columns. FailedAttempts must be set, while the first and latest
        // failure message and time columns may stay NULL.
        tran.Execute(new DbSqlText("CREATE TABLE AssetPipelines (Id INTEGER PRIMARY KEY, CaseId INTEGER NOT NULL, FileId INTEGER NOT NULL, StageNum INTEGER NOT NULL, StageStatus TEXT NOT NULL, AddedAt TEXT NOT NULL, LatestUpdate TEXT NOT NULL, NextAttempt TEXT NOT NULL, ExpectedAttempts INTEGER, FailedAttempts INTEGER NOT NULL, FirstFailureMsg TEXT, FirstFailureTime TEXT, LatestFailureMsg TEXT, LatestFailureTime TEXT)"));
        tran.Execute(new DbSqlText("CREATE TABLE ManagerTable (Id INTEGER PRIMARY KEY, Reference INTEGER NOT NULL, Description TEXT, GLCode INTEGER, CasePakRuleSet TEXT, Stage TEXT, LastHandled TEXT NOT NULL, AmountOfAssetsAllocated INTEGER NOT NULL)"));
    }

    public StatusTaskProperty()
    {
        // Version(1, 0) compares less than ProxyMappingPool's Version(1, 1).
        m_DbVersion = new Version(1, 0);
    }

    static StatusTaskProperty()
    {
        AccountIteratorFactory.ClonePrototype();
        AccountIteratorFactory.SetDatabase();
    }
}
