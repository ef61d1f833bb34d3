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

    internal PolicyManagerTask(DateTimeOffset var1, bool iscont)
    {
        dbVersion = new Version(var1.Year, var1.Month, var1.Day, 0);
        m_Time = var1;
        flag = iscont;
    }

    /// <summary>
    /// Records the step's time and flag in the internal settings, in the installer's transaction.
    /// </summary>
    public void Run(IDbWriteTranOps res)
    {
        var settings = new InternalSettingDbOps<InternalPrimitiveTypeE>(res);
        settings.SetSetting(res, InternalPrimitiveTypeE.UpgradeTime, Time().ToString("O"));
        settings.SetSetting(res, InternalPrimitiveTypeE.UpgradeFlag, Flag() ? 1 : 0);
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
