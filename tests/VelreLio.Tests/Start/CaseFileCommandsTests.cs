using GeneralDatabaseShared;
using RalneVex.Composer;
using RalneVex.Watchers;
using TelmeVik;
using VelreLio.DbOperations;
using VelreLio.Exporters;
using VelreLio.Models;
using VelreLio.Pools;
using VelreLio.Resolver;
using VelreLio.Rules;

namespace VelreLio.Tests.Start;

/// <summary>
/// The main window's DeleteFile and ChangePriority commands and its customer configuration, on the
/// temporary data folder.
/// </summary>
public class CaseFileCommandsTests
{
    [Fact]
    public void Delete_records_one_RemoveFiles_action_and_priority_is_written_to_the_case_files()
    {
        Directory.CreateDirectory(Path.Combine(AppSpecificGlobal.WRITE_PATH, CaseListDbOps.DataDirectory));
        var data = CaseListDbOps.Open(CaseListDbOps.DataDirectory);
        // The database name is the case id as text, matching the 301 passed to the importer and
        // WatcherAttrComp.
        var caseDb = CaseListDbOps.Open("301");
        var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), $"cmd-{Guid.NewGuid():N}"));
        File.WriteAllText(Path.Combine(folder.FullName, "a.txt"), "a");
        File.WriteAllText(Path.Combine(folder.FullName, "b.txt"), "bb");
        var importer = new CaseFileImporter(caseDb, 301);
        // The import also lists the folder itself, whose FileSize is null, so only the two files
        // remain.
        var files = importer.Import(folder.FullName).Where(x => x.FileSize != null).ToList();
        var comp = new WatcherAttrComp(301, Guid.NewGuid());

        // Priority is set before the delete, so both files carry "High".
        CaseListDbOps.ChangePriority(comp, files, "High");
        CaseListDbOps.DeleteFiles(comp, files.Take(1));

        // Only the second file is still listed after deleting the first.
        Assert.Equal(new[] { files[1].RelativePath }, importer.Files().Where(x => x.FileSize != null).Select(x => x.RelativePath));
        using (var reader = caseDb.GetReader())
            Assert.Equal(new[] { "High", "High" }, reader.Query<string>(new DbSqlText("SELECT Priority FROM CaseFiles WHERE FsoType = @File", new { File = (int)FsObjectType.File })));
        using (var reader = data.GetReader())
            Assert.Equal(1, reader.QuerySingle<int>(new DbSqlText("SELECT COUNT(*) FROM Actions WHERE CaseId = 301 AND ActionType = @Type", new { Type = (int)ActionTypeId.RemoveFiles })));
        folder.Delete(true);
    }

    [Fact]
    public void A_new_case_is_listed_under_its_name_and_a_blank_name_is_refused()
    {
        Directory.CreateDirectory(Path.Combine(AppSpecificGlobal.WRITE_PATH, CaseListDbOps.DataDirectory));
        long caseId = 0;
        // The local function stores each created id in caseId for the lookup below.
        long Create(string name) => caseId = CaseListDbOps.CreateCase(CasePackCreator.ProgramDatabase, ProccesorMappingPool.Instance.GlobalSequences, name);

        // Attempt turns the refusal of a blank name into an invalid result instead of an
        // exception.
        Assert.False(IssuerRule.Attempt(x => Create(x), "  ", "Create").IsValid);
        Assert.True(IssuerRule.Attempt(x => Create(x), "Harbour theft", "Create").IsValid);

        IReadOnlyList<MessageSpecificationResolver> cases;
        using (var reader = CasePackCreator.ProgramDatabase.GetReader())
            cases = CaseListDbOps.ReadCases(reader);
        // The program database is shared between tests, so the case is picked by its id.
        Assert.Equal("Harbour theft", Assert.Single(cases, x => x.Id == caseId).CaseName);
    }

    [Fact]
    public void A_deleted_folder_takes_everything_below_it()
    {
        Directory.CreateDirectory(Path.Combine(AppSpecificGlobal.WRITE_PATH, CaseListDbOps.DataDirectory));
        CaseListDbOps.Open(CaseListDbOps.DataDirectory);
        var caseDb = CaseListDbOps.Open("302");
        var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), $"cmd-{Guid.NewGuid():N}"));
        Directory.CreateDirectory(Path.Combine(folder.FullName, "deep", "deeper"));
        File.WriteAllText(Path.Combine(folder.FullName, "a.txt"), "a");
        File.WriteAllText(Path.Combine(folder.FullName, "deep", "c.rim"), "c");
        File.WriteAllText(Path.Combine(folder.FullName, "deep", "deeper", "d.bcbxf"), "d");
        var importer = new CaseFileImporter(caseDb, 302);
        // RelativePath uses backslashes and starts with the imported folder's name.
        var deep = importer.Import(folder.FullName).Single(x => x.RelativePath.EndsWith(@"\deep"));

        // Deleting "deep" also removes "deeper", c.rim and d.bcbxf.
        CaseListDbOps.DeleteFiles(new WatcherAttrComp(302, Guid.NewGuid()), [deep]);

        // Only the imported root folder and a.txt remain.
        Assert.Equal([$@"\{folder.Name}", $@"\{folder.Name}\a.txt"], importer.Files().Select(x => x.RelativePath));
        folder.Delete(true);
    }

    [Fact]
    public void Customer_configuration_comes_from_the_data_folder_else_the_modes_backup_info()
    {
        var file = Path.Combine(AppSpecificGlobal.WRITE_PATH, CaseListDbOps.CustomerConfigFile);
        Directory.CreateDirectory(AppSpecificGlobal.WRITE_PATH);
        // With no file in the data folder, the mode's own info is used and FromFile is false.
        Assert.False(CaseListDbOps.ReadCustomerInfo(AppRuntimeModeInfo.Standalone)!.FromFile);

        var storage = Path.Combine(Path.GetTempPath(), $"storage-{Guid.NewGuid():N}");
        // With $$$, only the triple braces interpolate. Serializing the path escapes its
        // backslashes for JSON.
        File.WriteAllText(file, $$$"""{"Name":"ACME","Uuid":"{{{Guid.NewGuid()}}}","Cfg":{"storageDirUnescaped":{{{System.Text.Json.JsonSerializer.Serialize(storage)}}}}}""");
        try
        {
            var info = CaseListDbOps.ReadCustomerInfo(AppRuntimeModeInfo.Standalone)!;
            // "Name" is read into AbbreviatedName.
            Assert.Equal(("ACME", storage), (info.AbbreviatedName, info.Cfg.StorageDirUnescaped));
        }
        finally
        {
            File.Delete(file);
            // Directory.Delete throws if the folder is absent, so reading the configuration is
            // expected to create it.
            Directory.Delete(storage, true);
        }
    }
}
