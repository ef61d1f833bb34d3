using System;
using RalneVex.Authentication;
using RalneVex.Dictionaries;
using GeneralDatabaseShared;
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

    public void Run(IDbWriteTranOps res)
    {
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
