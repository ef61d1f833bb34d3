using System.Collections.Generic;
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
/// Loads info records and stamps each one with the context of the mapping that was queried.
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
        // Built from a further key and all five entries. SetupAttr passes it to CallProperty as
        // the query.
        _ParamsModel = ProccesorMethod.DisableSetter(AccountIteratorFactory.InterruptDatabase(-1173264767 ^ -1173279303), _TemplateModel, ProccesorMethod.CompareContainer);
    }

    internal static void SelectAttr(MerchantSpecificationDef item, BroadcasterModel visitor)
    {
    }

    /// <summary>
    /// The query runs inside init.EnumerateProperty. The chain after it then works on the mapped
    /// rows.
    /// </summary>
    internal static ClassListenerObject SetupAttr(RoleAnnotationMapping init) => init.EnumerateProperty(dbReadOps =>
        {
            var startColumn = dbReadOps.CallProperty(_ParamsModel, AccountIteratorFactory.InterruptDatabase(713576391 ^ 713595104));
            // A null result becomes an empty list, so the chain below never receives null.
            return startColumn == null ? new List<BroadcasterModel>() : ToModel(startColumn);
        }, AccountIteratorFactory.Prototype().AssignDatabase(AccountIteratorFactory.SetDatabase().InterruptDatabase(1997998941 ^ 1997994985), AccountIteratorFactory.MapDatabase().InterruptDatabase(795972805 ^ 795996652)))
       .MergeModel(startRow
                 =>
            {
                // Each row gets init.Context in fmK before the cast, so rows carry the context of
                // the mapping they came from.
                startRow._LogSpecification.fmK = init.Context;


                // Throws InvalidCastException if a row is not a BroadcasterModel.
                return (BroadcasterModel)startRow;
            })
       .BackProperty().ReceiveProperty()
       .CallStrategy();

    /// <summary>
    /// Returns null for every row.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] private static BroadcasterModel ToModel(object rawRow) => null;
}
