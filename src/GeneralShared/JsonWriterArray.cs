using System;
using System.Runtime.CompilerServices;
using System.Text.Json;

namespace GeneralShared
{
    /// <summary>
    /// Writes an array start on creation and its end on Dispose, for use in a using block. Nest and
    /// dispose in order, or the writer gets a mismatched end. The writer is not flushed or disposed
    /// here; the caller owns it.
    /// </summary>
    public class JsonWriterArray : IDisposable
    {
        private readonly Utf8JsonWriter producerSpecification;
        private bool m_ProcSpecification;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public JsonWriterArray( Utf8JsonWriter jsonWriter)
        {
            producerSpecification = jsonWriter ?? throw new ArgumentNullException(nameof(jsonWriter));
            producerSpecification.WriteStartArray();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public JsonWriterArray( Utf8JsonWriter jsonWriter, string propertyName)
        {
            producerSpecification = jsonWriter ?? throw new ArgumentNullException(nameof(jsonWriter));
            if (propertyName == null)
            {
                throw new ArgumentNullException(nameof(propertyName));
            }

            producerSpecification.WriteStartArray(propertyName);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public JsonWriterArray( Utf8JsonWriter jsonWriter, JsonEncodedText propertyName)
        {
            producerSpecification = jsonWriter ?? throw new ArgumentNullException(nameof(jsonWriter));
            producerSpecification.WriteStartArray(propertyName);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void Dispose(bool disposing)
        {
            // Repeated Dispose calls write the end only once.
            if (!m_ProcSpecification)
            {
                if (disposing)
                {
                    producerSpecification.WriteEndArray();
                }

                m_ProcSpecification = true;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
