using System;
using RalneVex.Maps;
using RalneVex.Objects;
using GeneralDatabaseShared;
using VelreLio.Factories;

namespace VelreLio.Properties;

internal class StatusTaskProperty : IDatabaseVersionScript
{
    private readonly Version _MessageModel;

    /// <summary>
    /// Null for every instance, so this step names no version.
    /// </summary>
    public Version DbVersion => null;

    /// <summary>
    /// Does nothing with the write operations passed in.
    /// </summary>
    public void Run(IDbWriteTranOps setup)
    {
    }

    public StatusTaskProperty()
    {
    }

    static StatusTaskProperty()
    {
        AccountIteratorFactory.ClonePrototype();
        AccountIteratorFactory.SetDatabase();
    }
}
