namespace TelmeVik.CasePackUtilities;

/// <summary>
/// The settings used when creating a case pack (.cpak) file.
/// </summary>
/// <param name="Info">The Info header object that stores all addiontal settings with this case pack.</param>
/// <param name="IncludeNotes">True if you want any notes to also be included in the pack file. Notes can still be excluded based on access..</param>
/// <param name="Password">The passphrase to use with the casepack when creating.</param>
/// <param name="Iterations">The amount of iterations used by PBKDF2 to encrypt.</param>
/// <param name="IncludePackInfo">True if you want to embed pack details in this .cpak file.</param>
/// <param name="DestinationFile">The full path and file name of the .cpak file (usually stored in memory at creation time).</param>
/// <param name="VerifyAllFiles">
/// True if you want everyone who uses this case pack file to have the file contents verified. This will also cause all files and notes to be also verified after
/// decryption is complete. Any notes/files that are valid will appear. Any notes or files that have errors will not appear, in addition to a message explaining why they 
/// don't appear. <br />
/// If false, translation strictness will not be applied when the pack file is used, so corrupted files could possibly slip by.
/// </param>
/// <param name="RequireHashesForAllFiles">
/// True if you want all file contents that are stored in this .cpak file pack to be verified based on a previously known hash value. false when you want to disable this (deviation) or 
/// the hash value was not known at the time of creation.<br />
/// True is a MUST for most situations, and will almost always be this value.
/// </param>
public record CasePackCreatorOptions(CasePackInternalInfo Info, bool IncludeNotes, string Password, int Iterations, bool IncludePackInfo,
                                     string DestinationFile, bool VerifyAllFiles, bool RequireHashesForAllFiles);
