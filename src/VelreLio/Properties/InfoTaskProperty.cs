using System.Collections.Generic;
using System.Text.Json;
using GeneralDatabaseShared;
using OrchestrateDataCentral.Extensions;
using TelmeVik.CasePackUtilities;
using RalneVex.Authentication;
using RalneVex.Composer;
using RalneVex.Maps;
using RalneVex.Objects;
using RalneVex.Watchers;
using DevExpress.Xpf.Core;
using MahApps.Metro.Controls;
using VelreLio.Resolver;
using VelreLio.Definitions;
using VelreLio.Pools;
using VelreLio.Expressions;

namespace VelreLio.Properties;

using Factories;

/// <summary>
/// Loads the info records of the mapping that was queried.
/// </summary>
internal static class InfoTaskProperty
{
    private static readonly string[] _TemplateModel;

    private static readonly string _ParamsModel;

    static InfoTaskProperty()
    {
        AccountIteratorFactory.ClonePrototype();
        AccountIteratorFactory.SetDatabase();
        AccountIteratorFactory.CalculateDatabase();
        InitializerSpecificationResolver.OrderTemplate();
        _TemplateModel = new[]
        {
            AccountIteratorFactory.InterruptDatabase(1485298368 ^ 1485279816),
            AccountIteratorFactory.InterruptDatabase(942530903 ^ 942519553), 
            AccountIteratorFactory.InterruptDatabase(6044625 ^ 6059807), 
            AccountIteratorFactory.InterruptDatabase(-149359429 ^ -149374891), 
            AccountIteratorFactory.InterruptDatabase(865212946 ^ 865226336)
        };
        // Built from a further key and all five entries. ReadImportedPacks passes it to QueryLabelled as
        // the query.
        _ParamsModel = ProccesorMethod.DisableSetter(AccountIteratorFactory.InterruptDatabase(-1173264767 ^ -1173279303), _TemplateModel, ProccesorMethod.CompareContainer);
    }

    internal static void InsertImportedPack(MerchantSpecificationDef tran, BroadcasterModel pack)
    {
        tran.Execute(new DbSqlText("INSERT INTO ImportedCasePacks (Id, ParentPackId, Uuid, Info, ImportedActionId) VALUES (@Id, @ParentPackId, @Uuid, @Info, @ImportedActionId)",
            new { pack.Id, pack.ParentPackId, Uuid = pack.Uuid.ToString(), Info = pack.Info?.ToJsonText(), pack.ImportedActionId }));
    }

    /// <summary>
    /// The query runs inside files.ReadLabelled; the mapped rows are keyed by their Id.
    /// </summary>
    internal static ClassListenerObject ReadImportedPacks(RoleAnnotationMapping files) => new(files.ReadLabelled(dbReadOps =>
        {
            var startColumn = dbReadOps.QueryLabelled(_ParamsModel, AccountIteratorFactory.InterruptDatabase(713576391 ^ 713595104));
            // A null result becomes an empty list, so ClassListenerObject never receives null.
            return startColumn == null ? new List<BroadcasterModel>() : startColumn.Select(ToModel).ToList();
        }, AccountIteratorFactory.Prototype().AssignDatabase(AccountIteratorFactory.SetDatabase().InterruptDatabase(1997998941 ^ 1997994985), AccountIteratorFactory.MapDatabase().InterruptDatabase(795972805 ^ 795996652))));

    /// <summary>
    /// One ImportedCasePacks row; Info is kept as its JSON text, or NULL.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] private static BroadcasterModel ToModel(object rawRow) => new()
    {
        Id = (long)rawRow.Get("Id")!, ParentPackId = (long?)rawRow.Get("ParentPackId"), Uuid = Guid.Parse((string)rawRow.Get("Uuid")!),
        Info = rawRow.Get("Info") is string info ? CasePackInternalInfo.FromJson(JsonDocument.Parse(info).RootElement) : null!, ImportedActionId = (long)rawRow.Get("ImportedActionId")!
    };
}
