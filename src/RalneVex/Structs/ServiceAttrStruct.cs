using System.Collections.Generic;
using RalneVex.Authentication;
using RalneVex.Dictionaries;
using RalneVex.Maps;
using RalneVex.Structs;
using RalneVex.Tasks;
using RalneVex.Watchers;
using GeneralCryptoShared;
using GeneralDatabaseShared;
using VelreLio.Expressions;
using VelreLio.Resolver;
using VelreLio.Definitions;
using OrchestrateDataCentral.Extensions;

namespace RalneVex.Structs;

using VelreLio.Factories;

/// <summary>
/// Lookups of the stored file hashes (FileHashes), each read as a ParameterModel. A lookup of one
/// record gives null when there is none.
/// </summary>
internal static class ServiceAttrStruct
{
    private static readonly string[] _TagModel;
    /// <summary>
    /// Counts the process.
    /// </summary>
    /// <param name="ident">The ident.</param>
    /// <param name="counter">The counter.</param>
    internal static void CountProperty(MerchantSpecificationDef ident, ParameterModel counter)
    {
        ident.DoInWriteTran(tran => tran.Execute(new DbSqlText("INSERT INTO FileHashes (Id, FileId, FileHash) VALUES (@Id, @FileId, @FileHash)", new { counter.Id, counter.FileId, FileHash = counter.FileHash().ToString() })));
    }

    private static readonly string _ContainerModel;

    /// <summary>
    /// The four setup calls come before the first InterruptDatabase call, in the same order as in
    /// InfoTaskProperty.
    /// </summary>
    static ServiceAttrStruct()
    {
        AccountIteratorFactory.ClonePrototype();
        AccountIteratorFactory.SetDatabase();
        AccountIteratorFactory.CalculateDatabase();
        InitializerSpecificationResolver.OrderTemplate();
        // Four entries, each from InterruptDatabase with a constant key. _ContainerModel below is
        // built from the whole array.
        _TagModel = new[]
        {
            AccountIteratorFactory.InterruptDatabase(1410062325 ^ 1410047869), 
            AccountIteratorFactory.InterruptDatabase(851607422 ^ 851588870), 
            AccountIteratorFactory.InterruptDatabase(~270474542 ^ -270486589), 
            AccountIteratorFactory.InterruptDatabase(-18549131 ^ -18569591)
        };
        // Built once from a further key, the four entries and CompareContainer. It is readonly
        // afterwards, so every caller sees the same value.
        _ContainerModel = ProccesorMethod.DisableSetter(AccountIteratorFactory.InterruptDatabase(-877461836 ^ -877480564), _TagModel, ProccesorMethod.CompareContainer);
    }


    /// <summary>
    /// The hashes of the case files that are kept or deleted, as b asks.
    /// </summary>
    internal static IReadOnlyList<ParameterModel> PublishProperty(RoleAnnotationMapping key, InvocationModel b)
        => key.LoginService(db => db.Query(new DbSqlText($"SELECT * FROM FileHashes WHERE FileId IN (SELECT Id FROM CaseFiles WHERE {key.Context.ComputeAnnotation(b)} 1) ORDER BY Id")).Select(static x => ToModel(x)).ToList());



    /// <summary>
    /// Assets the process.
    /// </summary>
    /// <param name="value">The value.</param>
    /// <param name="selection">The selection.</param>
    /// <returns></returns>
    internal static ParameterModel AssetProperty(RoleAnnotationMapping value, long selection)
        => value.LoginService(db => db.QuerySingleOrDefault(new DbSqlText("SELECT * FROM FileHashes WHERE Id = @Id", new { Id = selection })) is object row ? ToModel(row) : null);

    /// <summary>
    /// Every hash of the file token.
    /// </summary>
    internal static IReadOnlyList<ParameterModel> LogoutProperty(RoleAnnotationMapping key, long token)
        => key.LoginService(db => db.Query(new DbSqlText("SELECT * FROM FileHashes WHERE FileId = @FileId ORDER BY Id", new { FileId = token })).Select(static x => ToModel(x)).ToList());


    /// <summary>
    /// The hash of the file cfg_count of the given type; null when it has none.
    /// </summary>
    internal static ParameterModel RevertProperty(RoleAnnotationMapping setup, long cfg_count, SimpleHashType template)
    => LogoutProperty(setup, cfg_count).FirstOrDefault(x => x.FileHash().HashType == template);


    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] private static ParameterModel ToModel(object rawRow)
    {
        var model = new ParameterModel { Id = (long)rawRow.Get("Id")!, FileId = (long)rawRow.Get("FileId")! };
        model.SetFileHash(SimpleHash.FromHexHash((string)rawRow.Get("FileHash")!));
        return model;
    }
}
