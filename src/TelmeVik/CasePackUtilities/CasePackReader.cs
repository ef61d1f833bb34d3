/*
 * Opening a pack takes two steps. VerifyFromFile or VerifyFromStream reads the header, pack info
 * and encryption data, rejects iteration counts above the caller's limit, derives the key and
 * checks its SHA-256 against the stored verification bytes. The derived key is returned as a
 * CasePackPostIterationsPass. FromFile or FromStream then takes that pass, reads the same three
 * sections again and wraps the rest of the stream in a decrypting CryptoStream. The verify and
 * iteration-count methods put the stream position back, so one stream can go through verification
 * and then be opened.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using OrchestrateDataCentral.Exceptions;
using GeneralCrypto;
using GeneralCryptoShared;

namespace TelmeVik.CasePackUtilities;

/// <summary>
/// Wraps an opened .cpak. DbAndFilesStream yields the decrypted db core and files, and Dispose
/// closes the decrypting stream and, unless it was opened with leaveOpen, the raw stream.
/// </summary>
public class CasePackReader : IDisposable
{
    private readonly ICryptoTransform Decrypter;

    /// <summary>
    /// The same flag is given to the CryptoStream, and Dispose uses it to decide whether
    /// CipheredStream is closed.
    /// </summary>
    private readonly bool LeaveOpen;

    /// <summary>
    /// Access to the raw encrypted contents stored inside the .cpak file.
    /// </summary>
    public Stream CipheredStream { get; }

    public CasePackHeader Header { get; }

    public CasePackEncData EncData { get; }

    public CasePackInternalInfo PackInfo { get; }

    /// <summary>
    /// The notes written into the pack, with or without its pack info; null when it has none.
    /// </summary>
    public string? Notes { get; private init; }

    /// <summary>
    /// Plain bytes come out in the order CasePackHandler wrote them: the db core first, then each
    /// attached file in list order.
    /// </summary>
    public Stream DbAndFilesStream { get; }

    public long DbPlainStreamLength => this.EncData.DbPlainStreamLength;

    private CasePackReader(Stream cipheredStream, CasePackHeader header, CasePackEncData encData, CasePackInternalInfo packInfo,
                                        ICryptoTransform decrypterTransform, Stream dbAndFilesStream, bool leaveOpen)
    {
        this.CipheredStream = cipheredStream;
        this.Header = header;
        this.EncData = encData;
        this.PackInfo = packInfo;
        this.Decrypter = decrypterTransform;
        this.DbAndFilesStream = dbAndFilesStream;
        this.LeaveOpen = leaveOpen;
    }

    /// <summary>
    /// The file stream is closed once verification returns, so the pass carries only the derived
    /// key and no open handle.
    /// </summary>
    public static CasePackPostIterationsPass VerifyFromFile(FileInfo casePackFile, string password, int maxAllowedIterations)
    {
        if (File.Exists(casePackFile.FullName) == false)
        {
            throw new ArgumentException("The specified file does not exist on disk or the filename is invalid.");
        }

        using FileStream inFileStream = new(casePackFile.FullName, FileMode.Open, FileAccess.Read, FileShare.Read);

        return VerifyFromStream(inFileStream, password, maxAllowedIterations);
    }

    public static CasePackPostIterationsPass VerifyFromStream(Stream cipheredStream, string password, int maxAllowedIterations)
    {
        if (cipheredStream.Length == 0)
        {
            throw new ArgumentException("The source stream is empty/has a length of zero.");
        }

        // Saved so the finally block can rewind, because FromStream reads the header again from
        // the current position.
        long initialPosition = cipheredStream.Position;

        try
        {
            var header = CasePackHeader.Read(cipheredStream);
            var packInfo = CasePackInternalInfo.From(cipheredStream);
            var encData = CasePackEncData.From(cipheredStream);

            // Checked before the key is derived, so a pack asking for more iterations than allowed
            // costs no derivation work.
            if (encData.Iterations > maxAllowedIterations)
            {
                throw new PasswordTooManyIterationsException(encData.Iterations, maxAllowedIterations);
            }

            byte[] keyPass = GeneralContentAccess.DeriveKey(password, encData.PasswordSalt, encData.Iterations, encData.KeyLength);
            // Only a hash of the derived key is stored, so a wrong password is caught here before
            // any data is decrypted.
            if (CommonFixedTimeCheck.BytesAreEqual(SHA256.HashData(keyPass), encData.PasswordVerification) == false)
            {
                throw new PasswordIncorrectException();
            }

            // FromStream feeds PassBytes straight into the decrypter, so the key is derived only
            // once per open.
            return new CasePackPostIterationsPass(keyPass);
        }
        finally
        {
            // Runs on every path, including the password and iteration exceptions, leaving the
            // stream where the caller had it.
            cipheredStream.Position = initialPosition; //move back to the start
        }
    }

    public static int RetrieveIterationCountOnly(FileInfo casePackFile)
    {
        if (File.Exists(casePackFile.FullName) == false)
        {
            throw new ArgumentException("The specified file does not exist on disk or the filename is invalid.");
        }

        using FileStream inFileStream = new(casePackFile.FullName, FileMode.Open, FileAccess.Read, FileShare.Read);
        return RetrieveIterationCountOnly(inFileStream);
    }

    /// <summary>
    /// Needs no password; it reads the three leading sections only to return the iteration count,
    /// for example to compare with a limit before calling VerifyFromStream.
    /// </summary>
    public static int RetrieveIterationCountOnly(Stream casePackStream)
    {
        if (casePackStream.Length == 0)
        {
            throw new ArgumentException("The source stream is empty/has a length of zero.");
        }

        long initialPosition = casePackStream.Position;

        try
        {
            _ = CasePackHeader.Read(casePackStream);
            _ = CasePackInternalInfo.From(casePackStream);
            var encData = CasePackEncData.From(casePackStream);

            return encData.Iterations;
        }
        finally
        {
            casePackStream.Position = initialPosition; //move back to the start
        }
    }

    public static CasePackReader FromFile(FileInfo casePackFile, CasePackPostIterationsPass pass)
    {
        if (File.Exists(casePackFile.FullName) == false)
        {
            throw new ArgumentException("The specified file does not exist on disk or the filename is invalid.");
        }

        // The returned reader owns the stream and closes it in Dispose; a pack that gives no reader
        // has it closed here.
        FileStream inFileStream = new(casePackFile.FullName, FileMode.Open, FileAccess.Read, FileShare.Read);

        try
        {
            return FromStream(inFileStream, pass, leaveOpen: false);
        }
        catch
        {
            inFileStream.Dispose();
            throw;
        }
    }

    public static CasePackReader FromStream(Stream cipheredStream, CasePackPostIterationsPass pass, bool leaveOpen = false)
    {
        // Length is taken before any reading and compared with DataLength below; on a mismatch
        // nothing is decrypted and InvalidDataException is thrown.
        long eof = cipheredStream.Length;

        var header = CasePackHeader.Read(cipheredStream);
        // This overload also hands back the notes, which are set on the reader's Notes property.
        var packInfo = CasePackInternalInfo.From(cipheredStream, out var notes);
        var encData = CasePackEncData.From(cipheredStream);

        ICryptoTransform decrypter = CryptographyCasePack.CreateInboundDecrypter(pass.PassBytes, encData.DataFilesIv);

        if (encData.DataLength != (ulong)eof)
        {
            throw new InvalidDataException("Data length not the expected size.");
        }

        // Decryption starts at the current position, which is just past the encryption data, so
        // the first byte read is the first encrypted byte.
        Stream dataAndFilesStream = new CryptoStream(cipheredStream, decrypter, CryptoStreamMode.Read, leaveOpen: leaveOpen);

        return new CasePackReader(cipheredStream, header, encData, packInfo, decrypter, dataAndFilesStream, leaveOpen) { Notes = notes };
    }

    /// <summary>
    /// The decrypting stream is closed first; with leaveOpen it leaves the raw stream open as well,
    /// so the caller keeps ownership.
    /// </summary>
    public void Dispose()
    {
        this.DbAndFilesStream.Dispose();
        if (this.LeaveOpen == false)
        {
            this.CipheredStream.Dispose();
        }
    }
}

/// <summary>
/// This record is used to ensure the correct password and that the password has been checked to ensure compliance (not too many iterations).
/// </summary>
public record CasePackPostIterationsPass(byte[] PassBytes);
