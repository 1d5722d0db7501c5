using System;

namespace Solratra
{
    /// <summary>
    /// Splits a buffer into chunks of ChunkSize bytes; the last chunk holds what is left.
    /// </summary>
    public class Chunkifier
    {
        /// <summary>
        /// 64 KB a chunk; the service bindings are sized to let one through.
        /// </summary>
        public const int DefaultChunkSize = 64 * 1024;

        private byte[] m_data;

        public Chunkifier(byte[] data)
        {
            m_data = data;
            ChunkSize = DefaultChunkSize;
        }

        public int ChunkSize { get; private set; }

        public int Chunks
        {
            get { return (m_data.Length + ChunkSize - 1) / ChunkSize; }
        }

        /// <summary>
        /// Gives a copy of chunk index, its size, and the share of the buffer up to its end (0 to 1).
        /// </summary>
        public byte[] GetChunk(int index, out int size, out double percentage)
        {
            int offset = index * ChunkSize;
            size = Math.Min(ChunkSize, m_data.Length - offset);
            percentage = (double)(offset + size) / m_data.Length;

            byte[] chunk = new byte[size];
            Array.Copy(m_data, offset, chunk, 0, size);
            return chunk;
        }
    }

    /// <summary>
    /// Data with its content type.
    /// </summary>
    public class DataBlock
    {
        public DataBlock() { }

        public DataBlock(string contentType, byte[] data)
        {
            ContentType = contentType;
            Data = data;
        }

        public string ContentType { get; set; }

        public byte[] Data { get; set; }
    }

    /// <summary>
    /// A named content type.
    /// </summary>
    public sealed class MimeType
    {
        public static readonly MimeType XmlText = new MimeType("text/xml");

        private MimeType(string value)
        {
            Value = value;
        }

        public string Value { get; private set; }
    }
}
