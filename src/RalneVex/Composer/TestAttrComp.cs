using MahApps.Metro.IconPacks;
using VelreLio.Shared;

#pragma warning disable S2486

namespace RalneVex.Composer;

internal static class TestAttrComp
{
    internal static bool TryOpenPack(string instance)
    {
        var file = Serializer.PathToFile.ToFile(instance);

        // The constant pattern compares ordinally, so only a lower-case ".cpak" passes. A null
        // result is rejected here as well.
        if (file is not { Extension: ".cpak" })
        {
            VelreLio.Helpers.Loader.ShowError("Unzip.UnzipFile().Error.FileType".Translate(file?.Extension is null or { Length: 0 } ? string.Empty : file.Extension));

            return false;
        }

        RegisterPack(instance);

        return true;
    }

    private static void RegisterPack(string spec)
    {
        // The package is registered before the notification is raised.
        var manager = new VelreLio.Modules.NotificationService();

        VelreLio.Modules.OraSingleton.Add(new(spec, VelreLio.Compression.Composer.SequenceInstanceAttrComp.GetProvider()));

        manager.OnNotified("");
    }
}
