/*
 * Adapts Inferno's EtM_EncryptTransform to ICryptoTransform for one SimpleAeadInfo. Block sizes,
 * reuse, both transform calls and Dispose are forwarded to a single inner transform, which is
 * built from a fresh copy of the key and the optional label. CanTransformMultipleBlocks is fixed
 * to true and not read from the inner transform.
 */
using System.Diagnostics.CodeAnalysis;
using System.Security.Cryptography;
using SecurityDriven.Inferno;

namespace GeneralCryptoShared;


[SuppressMessage("ReSharper", "ConvertToPrimaryConstructor")]
public class SimpleAeadEncryptor : ICryptoTransform
{

    private readonly EtM_EncryptTransform _Transform;


    public SimpleAeadInfo Info { get; }


    public SimpleAeadEncryptor(SimpleAeadInfo info)
    {
        this.Info   = info;
        this._Transform = new(info.KeyBytes, info.LabelBytes);
    }


    public bool CanReuseTransform => this._Transform.CanReuseTransform;

    public bool CanTransformMultipleBlocks => true;

    public int InputBlockSize => this._Transform.InputBlockSize;

    public int OutputBlockSize => this._Transform.OutputBlockSize;

    public int TransformBlock(byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer, int outputOffset) => this._Transform.TransformBlock(inputBuffer, inputOffset, inputCount, outputBuffer, outputOffset);

    public byte[] TransformFinalBlock(byte[] inputBuffer, int inputOffset, int inputCount) => this._Transform.TransformFinalBlock(inputBuffer, inputOffset, inputCount);


    public void Dispose() => this._Transform.Dispose();
}
