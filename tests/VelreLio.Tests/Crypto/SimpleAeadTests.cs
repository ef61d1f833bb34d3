using System.Security.Cryptography;
using System.Text;
using GeneralCryptoShared;

namespace VelreLio.Tests.Crypto;

public class SimpleAeadTests
{
    private static readonly byte[] Message = Encoding.UTF8.GetBytes("A case pack note that must come back unchanged.");

    [Fact]
    public void EncryptThenDecryptGivesThePlaintextBack()
    {
        var aead = new SimpleAead(SimpleAeadInfo.AutoGen());

        var ciphertext = aead.Encrypt(SimpleAeadPlaintext.FromBytes(Message));

        // Count is the plaintext length, not the length of the whole byte form.
        Assert.Equal(Message.Length, ciphertext.Count);
        // The slice drops the first 12 and last 16 bytes, leaving as many bytes as the message, so
        // the comparison covers only the encrypted body.
        Assert.NotEqual(Message, ciphertext.CipherBytes.ToArray()[12..^16]);
        Assert.Equal(Message, aead.DecryptOrFail(ciphertext).PlainBytes.ToArray());
        Assert.Equal(Message, aead.DecryptOrNull(ciphertext)!.PlainBytes.ToArray());
        Assert.True(aead.Authenticate(ciphertext));
    }

    [Fact]
    public void EachEncryptionUsesAFreshNonce()
    {
        var aead = new SimpleAead(SimpleAeadInfo.AutoGen());
        var plaintext = SimpleAeadPlaintext.FromBytes(Message);

        // The same plaintext under the same key must still give different bytes on each call.
        Assert.NotEqual(aead.Encrypt(plaintext).CipherBytes.ToArray(), aead.Encrypt(plaintext).CipherBytes.ToArray());
    }

    [Theory]
    [InlineData("first byte")]
    [InlineData("middle byte")]
    [InlineData("last byte")]
    [InlineData("other label")]
    [InlineData("other key")]
    [InlineData("no label")]
    public void ChangedDataOrOtherKeyOrLabelIsRefused(string change)
    {
        var info = SimpleAeadInfo.AutoGen();
        var bytes = new SimpleAead(info).Encrypt(SimpleAeadPlaintext.FromBytes(Message)).CipherBytes.ToArray();

        var readWith = info;
        switch (change)
        {
            case "first byte":  bytes[0] ^= 1; break;
            // Together with the first and last byte, this flips a bit in the front part, the body
            // and the tail.
            case "middle byte": bytes[bytes.Length / 2] ^= 0x80; break;
            case "last byte":   bytes[^1] ^= 1; break;
            case "other label": readWith = new(info.Key, SimpleAeadLabel.AutoGen()); break;
            case "other key":   readWith = new(SimpleAead256Key.AutoGen(), info.Label); break;
            // Data written with a label must not be readable with no label at all.
            case "no label":    readWith = new(info.Key, null); break;
        }
        var aead = new SimpleAead(readWith);
        var ciphertext = SimpleAeadCiphertext.FromBytes(bytes);

        // All three read paths must refuse the same input.
        Assert.Null(aead.DecryptOrNull(ciphertext));
        Assert.ThrowsAny<CryptographicException>(() => aead.DecryptOrFail(ciphertext));
        Assert.False(aead.Authenticate(ciphertext));
    }

    [Fact]
    public void TransformsWorkThroughCryptoStreams()
    {
        var aead = new SimpleAead(SimpleAead256Key.AutoGen(), SimpleAeadLabel.AutoGen());
        var data = RandomNumberGenerator.GetBytes(100_000);

        var encrypted = new MemoryStream();
        using (var encryptor = aead.CreateEncryptor())
        using (var crypto = new CryptoStream(encrypted, encryptor, CryptoStreamMode.Write, leaveOpen: true))
            crypto.Write(data);

        // Stream output must have the same layout that DecryptOrFail accepts.
        Assert.Equal(data, aead.DecryptOrFail(SimpleAeadCiphertext.FromBytes(encrypted.ToArray())).PlainBytes.ToArray());

        encrypted.Position = 0;
        using var decryptor = aead.CreateDecryptor();
        using var reader = new CryptoStream(encrypted, decryptor, CryptoStreamMode.Read);
        var decrypted = new MemoryStream();
        reader.CopyTo(decrypted);
        Assert.Equal(data, decrypted.ToArray());
        // The decryptor counts as complete only after the whole input, including its end, has been
        // checked.
        Assert.True(decryptor.IsComplete);
    }

    [Fact]
    public void KeysAndLabelsOfTheWrongLengthAreRefused()
    {
        Assert.Throws<FormatException>(() => SimpleAead256Key.CopyFromSpan(new byte[31]));
        // A failed debug assertion does not end the process; the explicit check throws.
        Assert.Throws<InvalidOperationException>(() => SimpleAead256Key.FromBytes(new byte[31]));
        // A label of 16 bytes is refused.
        Assert.Throws<InvalidOperationException>(() => SimpleAeadLabel.AutoGen(16));
        // 27 bytes is one fewer than the 12 + 16 bytes around the body, so even an empty message
        // is longer.
        Assert.Throws<ArgumentException>(() => SimpleAeadCiphertext.FromBytes(new byte[27]));
    }

    [Fact]
    public void RandomStringsDrawFromTheWholeCharacterSet()
    {
        // There are 300 characters from 0x100 upward, so set[256] is 0x200 and lies beyond a
        // byte-sized index.
        var set = Enumerable.Range(0x100, 300).Select(i => (char)i).ToArray();

        var text = RngOps.FromCharSet(3000, set);

        Assert.Equal(3000, text.Length);
        Assert.All(text, c => Assert.Contains(c, set));
        // At least one character from index 256 onward must appear, or the draw is limited to the
        // first 256 entries.
        Assert.Contains(text, c => c >= set[256]);
    }
}
