/*
 * Adapts Inferno's EtM_DecryptTransform to ICryptoTransform and forwards every member to it except
 * CanTransformMultipleBlocks, which is always true. The inner transform is built once from a fresh
 * copy of the info's key and its optional label. With authenticateOnly set,
 * SimpleAead.Authenticate treats an empty final output as success. Dispose disposes the inner
 * transform.
 */
using System.Diagnostics.CodeAnalysis;
using System.Security.Cryptography;
using SecurityDriven.Inferno;

namespace GeneralCryptoShared;


[SuppressMessage("ReSharper", "ConvertToPrimaryConstructor")]
public class SimpleAeadDecryptor : ICryptoTransform
{

    private readonly EtM_DecryptTransform _Transform;


    public SimpleAeadInfo Info { get; }


    public SimpleAeadDecryptor(SimpleAeadInfo info, bool authenticateOnly = false)
    {
        this.Info   = info;
        // The authenticateOnly flag is fixed for this object's lifetime, and CreateDecryptor
        // leaves it false.
        this._Transform = new(info.KeyBytes, info.LabelBytes, authenticateOnly: authenticateOnly);
    }


    public bool CanReuseTransform => this._Transform.CanReuseTransform;

    public bool CanTransformMultipleBlocks => true;

    public int InputBlockSize => this._Transform.InputBlockSize;

    public int OutputBlockSize => this._Transform.OutputBlockSize;

    public int TransformBlock(byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer, int outputOffset) => this._Transform.TransformBlock(inputBuffer, inputOffset, inputCount, outputBuffer, outputOffset);

    public byte[] TransformFinalBlock(byte[] inputBuffer, int inputOffset, int inputCount) => this._Transform.TransformFinalBlock(inputBuffer, inputOffset, inputCount);

    
    public bool IsComplete => this._Transform.IsComplete;

    public bool IsAuthenticateOnly => this._Transform.IsAuthenticateOnly;


    public void Dispose() => this._Transform.Dispose();
}
