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
    /// Stores the hash in FileHashes.
    /// </summary>
    /// <param name="mapping">The mapping.</param>
    /// <param name="hash">The hash.</param>
    internal static void Insert(MerchantSpecificationDef mapping, ParameterModel hash)
    {
        mapping.DoInWriteTran(tran => tran.Execute(new DbSqlText("INSERT INTO FileHashes (Id, FileId, FileHash) VALUES (@Id, @FileId, @FileHash)", new { hash.Id, hash.FileId, FileHash = hash.FileHash().ToString() })));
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
    /// The hashes of the case files that are kept or deleted, as filter asks.
    /// </summary>
    internal static IReadOnlyList<ParameterModel> ForCaseFiles(RoleAnnotationMapping mapping, InvocationModel filter)
        => mapping.Read(db => db.Query(new DbSqlText($"SELECT * FROM FileHashes WHERE FileId IN (SELECT Id FROM CaseFiles WHERE {mapping.Context.DeletionCondition(filter)} 1) ORDER BY Id")).Select(static x => ToModel(x)).ToList());



    /// <summary>
    /// The hash with this id; null when there is none.
    /// </summary>
    /// <param name="mapping">The mapping.</param>
    /// <param name="id">The id.</param>
    /// <returns></returns>
    internal static ParameterModel ById(RoleAnnotationMapping mapping, long id)
        => mapping.Read(db => db.QuerySingleOrDefault(new DbSqlText("SELECT * FROM FileHashes WHERE Id = @Id", new { Id = id })) is object row ? ToModel(row) : null);

    /// <summary>
    /// Every hash of the file fileId.
    /// </summary>
    internal static IReadOnlyList<ParameterModel> ForFile(RoleAnnotationMapping mapping, long fileId)
        => mapping.Read(db => db.Query(new DbSqlText("SELECT * FROM FileHashes WHERE FileId = @FileId ORDER BY Id", new { FileId = fileId })).Select(static x => ToModel(x)).ToList());


    /// <summary>
    /// The hash of the file fileId of the given type; null when it has none.
    /// </summary>
    internal static ParameterModel ForFileOfType(RoleAnnotationMapping mapping, long fileId, SimpleHashType hashType)
    => ForFile(mapping, fileId).FirstOrDefault(x => x.FileHash().HashType == hashType);


    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] private static ParameterModel ToModel(object rawRow)
    {
        var model = new ParameterModel { Id = (long)rawRow.Get("Id")!, FileId = (long)rawRow.Get("FileId")! };
        model.SetFileHash(SimpleHash.FromHexHash((string)rawRow.Get("FileHash")!));
        return model;
    }
}
