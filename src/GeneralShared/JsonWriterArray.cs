/*
 * Writes a JSON array start to a Utf8JsonWriter on construction and the matching end on Dispose,
 * so the contents written inside a using block land inside the array. The constructor taking a
 * property name starts a named array inside an enclosing object.
 */
using System;
using System.Runtime.CompilerServices;
using System.Text.Json;

namespace GeneralShared
{
    public class JsonWriterArray : IDisposable
    {
        /// <summary>
        /// Borrowed, not owned: Dispose only closes the array and never flushes or disposes the
        /// writer.
        /// </summary>
        private readonly Utf8JsonWriter m_Writer;
        private bool m_Disposed;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public JsonWriterArray( Utf8JsonWriter jsonWriter)
        {
            m_Writer = jsonWriter ?? throw new ArgumentNullException(nameof(jsonWriter));
            m_Writer.WriteStartArray();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public JsonWriterArray( Utf8JsonWriter jsonWriter, string propertyName)
        {
            m_Writer = jsonWriter ?? throw new ArgumentNullException(nameof(jsonWriter));
            // Only the string overload checks its name, because JsonEncodedText is a struct and
            // cannot be null.
            if (propertyName == null)
            {
                throw new ArgumentNullException(nameof(propertyName));
            }

            m_Writer.WriteStartArray(propertyName);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public JsonWriterArray( Utf8JsonWriter jsonWriter, JsonEncodedText propertyName)
        {
            m_Writer = jsonWriter ?? throw new ArgumentNullException(nameof(jsonWriter));
            m_Writer.WriteStartArray(propertyName);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void Dispose(bool disposing)
        {
            // The flag makes repeated Dispose calls write the end array only once, which keeps the
            // writer's nesting balanced.
            if (!m_Disposed)
            {
                if (disposing)
                {
                    // With disposing false, nothing is written, because the writer may not be
                    // usable from that path.
                    m_Writer.WriteEndArray();
                }

                m_Disposed = true;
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
