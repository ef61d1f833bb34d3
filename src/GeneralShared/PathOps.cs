using GeneralShared.Resources;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.IO;
using System.Linq;

namespace GeneralShared {
    /// <summary>
    /// A set of operations for filename and path manipulations.
    /// </summary>
    public static class PathOps {
        /// <summary>
        /// Base path limit is 256 characters and filename length is limited to 255 characters (NTFS) for each directory returned by GetDirectory().
        /// </summary>
        public const int MaxNtfsFilenameLength = 255;

        /// <summary>
        /// For invalid path chars <see cref="System.IO.Path.GetInvalidFileNameChars"/> or <see cref="GetInvalidPathChars"/>
        /// </summary>
        static readonly char[] InvalidCharsArray;

        /// <summary>
        /// For invalid path chars <see cref="System.IO.Path.GetInvalidFileNameChars"/> or <see cref="GetInvalidPathChars"/>
        /// </summary>
        static readonly HashSet<char> InvalidChars;

        /// <summary>
        /// Windows filenames blacklisted by Windows OS, but valid otherwise in NTFS filesystem.
        /// </summary>
        static readonly HashSet<string> BlacklistedFilenames;

        /// <summary>
        /// Control characters 0 to 31 are added explicitly, so they are rejected even on platforms
        /// whose GetInvalidFileNameChars returns fewer characters.
        /// </summary>
        static PathOps() {
            InvalidChars = new HashSet<char>();
            HashSetHelpers.AddRange(InvalidChars, Path.GetInvalidFileNameChars());
            HashSetHelpers.AddRange(InvalidChars, "");
            HashSetHelpers.AddRange(InvalidChars, Enumerable.Range(0, 32).Select(x => (char)x));
            // IndexOfAny needs a char array, so the set is also kept as an array.
            InvalidCharsArray = InvalidChars.ToArray();

            // Reserved names match regardless of case, e.g. an all-lowercase variant is rejected
            // too.
            BlacklistedFilenames = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            HashSetHelpers.AddRange(BlacklistedFilenames, new[] { "RESERVED_NAME_1", "RESERVED_NAME_2", "RESERVED_NAME_3", "RESERVED_NAME_4" });
            // Range(1, 9) yields the suffixes 1 through 9, giving nine names per prefix.
            HashSetHelpers.AddRange(BlacklistedFilenames, Enumerable.Range(1, 9).Select(x => "RESERVED_PREFIX_A" + x));
            HashSetHelpers.AddRange(BlacklistedFilenames, Enumerable.Range(1, 9).Select(x => "RESERVED_PREFIX_B" + x));
        }

        /// <inheritdoc/>
        public static string TryFixFilenameOrFail(string filename, string badCharacterReplacement = "_") {
            if (filename == null) {
                throw new ValidationException(ExceptionStrings.PathOps_FilenameNotNull);
            }

            // The name is trimmed first, so whitespace-only input counts as empty and the trimmed
            // form is what gets returned.
            if (filename.Length == 0 || (filename = filename.Trim()).Length == 0) {
                throw new ValidationException(ExceptionStrings.PathOps_FilenameMustHaveLetters);
            }

            // A name that already passes every check is returned trimmed but otherwise unchanged.
            var reason = InvalidFilenameReason(filename);
            if (reason == null) { return filename; }

            var replacedBadCharacters = filename.Trim();
            // Every occurrence of each invalid character is replaced, e.g. on Windows "a:b?c"
            // becomes "a_b_c".
            foreach (var invalidChar in InvalidChars) {
                replacedBadCharacters = replacedBadCharacters.Replace(invalidChar.ToString(), badCharacterReplacement);
            }

            // Trimmed again because the replacement may be blank or empty; a name made only of
            // invalid characters then ends up empty and is rejected.
            if ((replacedBadCharacters = replacedBadCharacters.Trim()).Length == 0) {
                throw new ValidationException(ExceptionStrings.PathOps_FilenameMustNotOnlyInvalidCharacters);
            }

            // A name still invalid after the replacement (too long, ending with a dot, reserved)
            // fails with its reason.
            if ((reason = InvalidFilenameReason(replacedBadCharacters)) != null) {
                throw new ValidationException(reason);
            }
            return replacedBadCharacters;
        }

        /// <inheritdoc/>
        public static string InvalidFilenameReason(string filename) {
            if (filename == null) {
                return ExceptionStrings.PathOps_FilenameNotNull;
            }

            if (filename.Length == 0 || (filename = filename.Trim()).Length == 0) {
                return ExceptionStrings.PathOps_FilenameMustHaveLetters;
            }

            // The length is measured after trimming: 255 characters pass and 256 fail, and the
            // message reports both numbers.
            if (filename.Length > MaxNtfsFilenameLength) {
                return ExceptionStrings.PathOps_FilenameTooLong.FormatWith(filename.Length, MaxNtfsFilenameLength);
            }

            // Only the first invalid character found is reported.
            var foundIndex = filename.IndexOfAny(InvalidCharsArray);
            if (foundIndex >= 0) {
                return ExceptionStrings.PathOps_FilenameInvalidCharacter.FormatWith(filename[foundIndex]);
            }

            // The checks run in a fixed order, so the first rule that fails decides the message.
            if (filename.EndsWith(".", StringComparison.Ordinal)) {
                return ValidationExceptionStrings.PathOps_FilenameCannotEndWithDot;
            }

            // This matches only the whole trimmed name, so a reserved name followed by an
            // extension does not match here.
            if (BlacklistedFilenames.Contains(filename)) {
                return ValidationExceptionStrings.PathOps_FilenameBlacklisted.FormatWith(filename);
            }
            // Null means the name is valid.
            return null;
        }

        /// <inheritdoc/>
        public static bool IsValidFilename(string filename) {
            var reason = InvalidFilenameReason(filename);
            return reason == null;
        }

        /// <inheritdoc/>
        public static string EnsureValidFilename(string filename) {
            // Null and blank names fail with their own messages, any other invalid name with its
            // reason from InvalidFilenameReason.
            if (filename == null) {
                throw new ValidationException(ExceptionStrings.PathOps_FilenameNotNull);
            }

            if (filename.Length == 0 || (filename = filename.Trim()).Length == 0) {
                throw new ValidationException(ExceptionStrings.PathOps_FilenameMustHaveLetters);
            }

            var reason = InvalidFilenameReason(filename);
            if (reason != null) {
                throw new ValidationException(reason);
            }
            return filename;
        }
    }
}
