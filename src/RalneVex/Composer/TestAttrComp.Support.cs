using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Windows;
using VelreLio.Shared;

namespace RalneVex.Composer
{
    internal static class TestAttrCompExtensions
    {
        extension(Serializer)
        {
            /// <summary>
            /// Turns the paths the user picks into files.
            /// </summary>
            internal static FileDecorator PathToFile => FileDecorator.Instance;
        }

        /// <summary>
        /// The application resource named by the key, formatted with the arguments; without such a
        /// resource, the key followed by the arguments.
        /// </summary>
        internal static string Translate(this string key, params object[] args)
            => Application.Current?.TryFindResource(key) is string text ? string.Format(text, args) : $"{key}: {string.Join(", ", args)}";
    }

    internal sealed class FileDecorator
    {
        internal static readonly FileDecorator Instance = new();

        /// <summary>
        /// Null for a blank path.
        /// </summary>
        internal FileInfo? ToFile(string path) => string.IsNullOrWhiteSpace(path) ? null : new FileInfo(path);
    }
}

namespace VelreLio.Helpers
{
    internal static class Loader
    {
        /// <summary>
        /// Tells the user that loading failed.
        /// </summary>
        internal static void ShowError(string message) => MessageBox.Show(message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
    }
}

namespace VelreLio.Modules
{
    internal class NotificationService
    {
        /// <summary>
        /// Raised for every notification, whichever service sends it.
        /// </summary>
        internal static event System.Action<string>? Notified;

        internal void OnNotified(string message) => Notified?.Invoke(message);
    }

    /// <summary>
    /// The case packages opened in this run, each with the provider that reads it.
    /// </summary>
    internal static class OraSingleton
    {
        internal record Package(string Path, VelreLio.Compression.Composer.SequenceInstanceAttrComp Provider);

        internal static List<Package> Packages { get; } = [];

        internal static void Add(Package package)
        {
            lock (Packages)
                Packages.Add(package);
        }
    }
}

namespace VelreLio.Compression.Composer
{
    /// <summary>
    /// Opens the entries of a package, which is a zip archive.
    /// </summary>
    internal sealed class SequenceInstanceAttrComp
    {
        private static readonly SequenceInstanceAttrComp _Provider = new();

        internal static SequenceInstanceAttrComp GetProvider() => _Provider;

        internal ZipArchive Open(string path) => ZipFile.OpenRead(path);
    }
}
