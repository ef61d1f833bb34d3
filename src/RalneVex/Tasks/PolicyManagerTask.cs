using System;
using RalneVex.Authentication;
using RalneVex.Dictionaries;
using GeneralDatabaseShared;
using VelreLio.DbOperations;
using VelreLio.Factories;

namespace RalneVex.Tasks;

/// <summary>
/// Upgrade step built from a time and a flag: its version is the time's date, Time gives the
/// time and Flag the flag.
/// </summary>
internal class PolicyManagerTask : IDatabaseVersionScript
{
    private readonly Version dbVersion;
    private readonly DateTimeOffset m_Time;
    private readonly bool flag;

    #region Implementation of IDatabaseVersionScript

    public Version DbVersion => dbVersion;

    public DateTimeOffset Time() => m_Time;

    public bool Flag() => flag;

    #endregion

    internal PolicyManagerTask(DateTimeOffset time, bool upgradeFlag)
    {
        dbVersion = new Version(time.Year, time.Month, time.Day, 0);
        m_Time = time;
        flag = upgradeFlag;
    }

    /// <summary>
    /// Records the step's time and flag in the internal settings, in the installer's transaction.
    /// </summary>
    public void Run(IDbWriteTranOps tran)
    {
        var settings = new InternalSettingDbOps<InternalPrimitiveTypeE>(tran);
        settings.SetSetting(tran, InternalPrimitiveTypeE.UpgradeTime, Time().ToString("O"));
        settings.SetSetting(tran, InternalPrimitiveTypeE.UpgradeFlag, Flag() ? 1 : 0);
    }

    /// <summary>
    /// One-time factory setup, in the same order as the other steps.
    /// </summary>
    static PolicyManagerTask()
    {
        AccountIteratorFactory.ClonePrototype();
        AccountIteratorFactory.SetDatabase();
    }
}
