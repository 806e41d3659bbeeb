using System.IO;
using System.Text;

using Localization;

namespace App.Mail
{    
    /// <summary>
    /// Reads CRLF terminated lines from stream.
    /// </summary>
    public class LineReader
    {
        Stream m_pSource      = null;
        string m_Charset      = StringTable.GetString3();

        /// <summary>
        /// Default constructor.
        /// </summary>
        /// <param name="source">Stream what to read.</param>
        public LineReader(Stream source){
            m_pSource = source;
        }

        /// <summary>
        /// Reads next line without line terminator.
        /// </summary>
        /// <returns>Returns line bytes or null if end of stream is reached.</returns>
        public byte[] ReadLineBytes(){
            MemoryStream line = new MemoryStream();
            byte prevByte = 0;
            int b = m_pSource.ReadByte();
            while(b > -1){
                line.WriteByte((byte)b);
                // Both terminator bytes were already written, so two bytes are trimmed.
                if(prevByte == 13 && (byte)b == 10){
                    line.SetLength(line.Length - 2);
                    return line.ToArray();
                }
                prevByte = (byte)b;
                b = m_pSource.ReadByte();
            }

            // A final line without a terminator is still returned. Null means only that the stream
            // is exhausted, never an empty line.
            if(line.Length > 0){
                return line.ToArray();
            }
            return null;
        }

        /// <summary>
        /// Reads next line as string.
        /// </summary>
        /// <returns>Returns line or null if end of stream is reached.</returns>
        public string ReadLine(){
            byte[] line = ReadLineBytes();
            if(line != null){
                // A null or empty charset falls back to the system default code page.
                if(m_Charset == null || m_Charset == StringTable.GetString3()){
                    return Encoding.Default.GetString(line);
                }
                return Encoding.GetEncoding(m_Charset).GetString(line);
            }
            return null;
        }

        /// <summary>
        /// Gets or sets charset used to decode lines.
        /// </summary>
        public string EncodingName{
            get{ return m_Charset; }

            set{
                // Called only to validate the name; an unknown charset throws here and leaves the
                // old charset in place.
                Encoding.GetEncoding(value);
                m_Charset = value;
            }
        }
    }
}
