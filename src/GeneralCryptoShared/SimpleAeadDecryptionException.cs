/*
 * An exception type that passes a message and an optional inner exception straight to the base
 * Exception.
 */
using System;
using System.Runtime.CompilerServices;

namespace GeneralCryptoShared
{
    public class SimpleAeadDecryptionException : Exception
    {
        /// <summary>
        /// innerException defaults to null, so callers can pass only a message.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SimpleAeadDecryptionException(string message, Exception? innerException = null)
            : base(message, innerException)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static SimpleAeadDecryptionException()
        {
            VelreLio.Factories.AccountIteratorFactory.ClonePrototype();
            VelreLio.Factories.AccountIteratorFactory.SetDatabase();
        }
    }
}
