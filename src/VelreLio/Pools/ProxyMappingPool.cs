using System;
using RalneVex.Maps;
using RalneVex.Objects;
using GeneralCryptoShared;
using GeneralDatabaseShared;
using VelreLio.Resolver;

namespace VelreLio.Pools;

using Factories;

/// <summary>
/// Upgrade step for one database version. DbVersion is null and Run does nothing with the write
/// operations it gets.
/// </summary>
internal class ProxyMappingPool : IDatabaseVersionScript
{
    private readonly Version _ObserverModel;
    /// <summary>
    /// Null for every instance.
    /// </summary>
    public Version DbVersion => null;

    public void Run(IDbWriteTranOps init)
    {
    }

    public ProxyMappingPool()
    {
    }

    static ProxyMappingPool()
    {
        AccountIteratorFactory.ClonePrototype();
        AccountIteratorFactory.SetDatabase();
    }
}
