using GeneralDatabaseShared;
using RalneVex.Composer;
using RalneVex.Watchers;
using TelmeVik;
using VelreLio.DbOperations;
using VelreLio.Models;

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
        var caseDb = CaseListDbOps.Open("301");
        var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), $"cmd-{Guid.NewGuid():N}"));
        File.WriteAllText(Path.Combine(folder.FullName, "a.txt"), "a");
        File.WriteAllText(Path.Combine(folder.FullName, "b.txt"), "bb");
        var importer = new CaseFileImporter(caseDb, 301);
        var files = importer.Import(folder.FullName).Where(x => x.FileSize != null).ToList();
        var comp = new WatcherAttrComp(301, Guid.NewGuid());

        CaseListDbOps.ChangePriority(comp, files, "High");
        CaseListDbOps.DeleteFiles(comp, files.Take(1));

        Assert.Equal(new[] { files[1].RelativePath }, importer.Files().Where(x => x.FileSize != null).Select(x => x.RelativePath));
        using (var reader = caseDb.GetReader())
            Assert.Equal(new[] { "High", "High" }, reader.Query<string>(new DbSqlText("SELECT Priority FROM CaseFiles WHERE FsoType = @File", new { File = (int)FsObjectType.File })));
        using (var reader = data.GetReader())
            Assert.Equal(1, reader.QuerySingle<int>(new DbSqlText("SELECT COUNT(*) FROM Actions WHERE CaseId = 301 AND ActionType = @Type", new { Type = (int)ActionTypeId.RemoveFiles })));
        folder.Delete(true);
    }

    [Fact]
    public void Customer_configuration_comes_from_the_data_folder_else_the_modes_backup_info()
    {
        var file = Path.Combine(AppSpecificGlobal.WRITE_PATH, CaseListDbOps.CustomerConfigFile);
        Directory.CreateDirectory(AppSpecificGlobal.WRITE_PATH);
        Assert.False(CaseListDbOps.ReadCustomerInfo(AppRuntimeModeInfo.Standalone)!.FromFile);

        var storage = Path.Combine(Path.GetTempPath(), $"storage-{Guid.NewGuid():N}");
        File.WriteAllText(file, $$$"""{"Name":"ACME","Uuid":"{{{Guid.NewGuid()}}}","Cfg":{"storageDirUnescaped":{{{System.Text.Json.JsonSerializer.Serialize(storage)}}}}}""");
        try
        {
            var info = CaseListDbOps.ReadCustomerInfo(AppRuntimeModeInfo.Standalone)!;
            Assert.Equal(("ACME", storage), (info.AbbreviatedName, info.Cfg.StorageDirUnescaped));
        }
        finally
        {
            File.Delete(file);
            Directory.Delete(storage, true);
        }
    }
}
