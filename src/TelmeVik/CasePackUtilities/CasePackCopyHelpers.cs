using System;
using System.IO;
using System.Security.Cryptography;
using GeneralCryptoShared;
using GeneralShared;
using TelmeVik.CasePackUtilities;

namespace TelmeVik.Extensions
{
    /// <summary>
    /// The copy steps CasePackHandler.CreatePack runs.
    /// </summary>
    public static class CasePackCopyHelpers
    {
        /// <summary>
        /// Copies the rest of source with the optional hash; percent gets the bytes copied.
        /// </summary>
        public static StreamTransferWithOptionalHashResults CopyIntoPack(this Stream source, Stream destination, out SimplePercent percent, SimpleHashAlgorithm? hashAlg)
        {
            var result = source.CopyStreamWithOptionalHash(destination, hashAlg);
            percent = new(result.BytesRead, result.BytesRead);
            return result;
        }

        /// <summary>
        /// Copies one pack file into the encrypting stream. The hash step copies and hashes it; when
        /// the step gives no hash (the file already has one) the file is copied here as it is.
        /// progress gets the bytes copied so far as its first argument.
        /// </summary>
        public static SimpleHash? CopyIntoPack(this Stream source, CryptoStream destination, out SimplePercent percent, ICasePackFile file,
            Action<ulong, ulong> progress, Func<long> moved, Func<ICasePackFile, CryptoStream, StreamTransferOptions, SimpleHashAlgorithm?, SimpleHash?> hashStep)
        {
            long length = source.Length;
            percent = new(0, length);
            // The last snapshot of a copy is a bare 100 %, with no amount.
            var options = new StreamTransferOptions { SnapshotHandler = x => progress((ulong)(x.Total is null && x.Percent == 100 ? length : x.AmountHandled), 0) };
            SimpleHash? hash = hashStep(file, destination, options, file.FileHash?.Algorithm);
            if (hash is null)
            {
                source.Position = 0;
                source.CopyStreamWithProgress(destination, options);
            }

            moved();
            return hash;
        }

        /// <summary>
        /// CopyIntoPack over the file's own contents; progress gets the bytes copied as its second argument.
        /// </summary>
        public static SimpleHash? CopySourceIntoPack(this ICasePackFile source, CryptoStream destination, out SimplePercent percent, ICasePackFile file,
            Action<ulong, ulong> progress, Func<long> moved, Func<ICasePackFile, CryptoStream, StreamTransferOptions, SimpleHashAlgorithm?, SimpleHash?> hashStep)
        {
            using Stream data = source.SourceData;
            return data.CopyIntoPack(destination, out percent, file, (done, _) => progress(0, done), moved, hashStep);
        }

        /// <summary>
        /// Posts a fraction of the whole work (0 to 1) as the total percent.
        /// </summary>
        public static SimpleTwoStepProgressSnapshot Update(this SimpleTwoStepProgress progress, double fraction)
            => progress.UpdateTotalPercent(new SimplePercent((long)(Math.Clamp(double.IsNaN(fraction) ? 0 : fraction, 0, 1) * 10_000), 10_000));

        /// <summary>
        /// Writes the value to the debug output and returns it.
        /// </summary>
        public static T LogDebug<T>(this T value)
        {
            Debug.WriteLine(value);
            return value;
        }

        extension(SimpleHashAlgorithm)
        {
            /// <summary>
            /// No algorithm: a copy given NONE computes no hash.
            /// </summary>
            public static SimpleHashAlgorithm? NONE => null;

            /// <summary>
            /// The algorithm of a hash known beforehand, or NONE without one.
            /// </summary>
            public static SimpleHashAlgorithm? FromExistingMetaData(SimpleHash? existing) => existing?.Algorithm;
        }
    }
}

namespace GeneralShared.ExtendedSystemObjects
{
    public static class StopwatchHelpers
    {
        extension(Stopwatch)
        {
            /// <summary>
            /// Runs the task and writes its name and time taken to the debug output.
            /// </summary>
            public static T LogTask<T>(string name, Func<T> task)
            {
                var watch = Stopwatch.StartNew();
                T result = task();
                Debug.WriteLine($"{name}: {watch.Elapsed}");
                return result;
            }

            public static TimeSpan LogTask(string name, Action task)
            {
                var watch = Stopwatch.StartNew();
                task();
                Debug.WriteLine($"{name}: {watch.Elapsed}");
                return watch.Elapsed;
            }
        }
    }
}
