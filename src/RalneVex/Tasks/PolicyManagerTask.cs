using System;
using RalneVex.Authentication;
using RalneVex.Dictionaries;
using GeneralDatabaseShared;
using VelreLio.DbOperations;
using VelreLio.Factories;

namespace RalneVex.Tasks;

/// <summary>
/// Upgrade step built from a time and a flag: its version is the time's date, CallAttr gives the
/// time and CheckAttr the flag.
/// </summary>
internal class PolicyManagerTask : IDatabaseVersionScript
{
    private readonly Version initializerModel;
    private readonly DateTimeOffset m_ExceptionModel;
    private readonly bool requestModel;

    #region Implementation of IDatabaseVersionScript

    public Version DbVersion => initializerModel;

    public DateTimeOffset CallAttr() => m_ExceptionModel;

    public bool CheckAttr() => requestModel;

    #endregion

    internal PolicyManagerTask(DateTimeOffset var1, bool iscont)
    {
        initializerModel = new Version(var1.Year, var1.Month, var1.Day, 0);
        m_ExceptionModel = var1;
        requestModel = iscont;
    }

    /// <summary>
    /// Records the step's time and flag in the internal settings, in the installer's transaction.
    /// </summary>
    public void Run(IDbWriteTranOps res)
    {
        var settings = new InternalSettingDbOps<InternalPrimitiveTypeE>(res);
        settings.SetSetting(res, InternalPrimitiveTypeE.UpgradeTime, CallAttr().ToString("O"));
        settings.SetSetting(res, InternalPrimitiveTypeE.UpgradeFlag, CheckAttr() ? 1 : 0);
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
