/*
 * Accepts a path only when it resolves to a file whose extension is exactly ".cpak", reporting a
 * translated error otherwise. Accepted paths get registered with a provider, followed by a
 * notification.
 */
using MahApps.Metro.IconPacks;
using VelreLio.Shared;

#pragma warning disable S2486

namespace RalneVex.Composer;

internal static class TestAttrComp
{
    internal static bool TryOpenPack(string path)
    {
        var file = Serializer.PathToFile.ToFile(path);

        // The pattern also rejects a null file. The error text then receives string.Empty.
        if (file is not { Extension: ".cpak" })
        {
            VelreLio.Helpers.Loader.ShowError("Unzip.UnzipFile().Error.FileType".Translate(file?.Extension is null or { Length: 0 } ? string.Empty : file.Extension));

            return false;
        }

        RegisterPack(path);

        return true;
    }

    private static void RegisterPack(string path)
    {
        var notifications = new VelreLio.Modules.NotificationService();

        VelreLio.Modules.OraSingleton.Add(new(path, VelreLio.Compression.Composer.SequenceInstanceAttrComp.GetProvider()));

        notifications.OnNotified("");
    }
}
