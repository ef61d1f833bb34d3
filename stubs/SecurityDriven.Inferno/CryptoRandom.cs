// Stand-in for SecurityDriven.Inferno's CryptoRandom: random bytes, and evenly drawn integers below
// a bound, from the operating system's cryptographic generator
// (System.Security.Cryptography.RandomNumberGenerator).
using System.Security.Cryptography;

namespace SecurityDriven.Inferno;

public class CryptoRandom
{
    public byte[] NextBytes(int count) => RandomNumberGenerator.GetBytes(count);

    public void NextBytes(byte[] buffer) => RandomNumberGenerator.Fill(buffer);

    public void NextBytes(Span<byte> buffer) => RandomNumberGenerator.Fill(buffer);

    public int Next(int maxValue) => RandomNumberGenerator.GetInt32(maxValue);
}
