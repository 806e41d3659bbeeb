using System;
using System.IO;
using System.Net;
using System.Text;

using Localization;

namespace App.Mail
{
    #region EncodingHelper

    /// <summary>
    /// Common encoding functions.
    /// </summary>
    public class EncodingHelper
    {

        #region Lines

        /// <summary>
        /// Adds or removes leading dots of lines.
        /// </summary>
        /// <param name="data">Data.</param>
        /// <param name="addDots">If true leading dots are doubled, otherwise one leading dot is removed.</param>
        /// <returns>Returns processed data.</returns>
        public static MemoryStream StuffDots(byte[] data,bool addDots)
        {
            // The returned stream is a new MemoryStream, so disposing the source here does not
            // affect the result.
            using(MemoryStream strm = new MemoryStream(data)){
                return StuffDots(strm,addDots);
            }
        }

        /// <summary>
        /// Adds or removes leading dots of lines, reading from stream start.
        /// </summary>
        /// <param name="strm">Source stream.</param>
        /// <param name="addDots">If true leading dots are doubled, otherwise one leading dot is removed.</param>
        /// <returns>Returns processed data.</returns>
        public static MemoryStream StuffDots(Stream strm,bool addDots)
        {
            return StuffDots(strm,addDots,true);
        }

        /// <summary>
        /// Adds or removes leading dots of lines.
        /// </summary>
        /// <param name="strm">Source stream.</param>
        /// <param name="addDots">If true leading dots are doubled, otherwise one leading dot is removed.</param>
        /// <param name="rewind">Specifies if source is read from start.</param>
        /// <returns>Returns processed data.</returns>
        public static MemoryStream StuffDots(Stream strm,bool addDots,bool rewind)
        {
            MemoryStream retVal = new MemoryStream();
            byte[] lineTerminator = new byte[]{13,10};

            // With rewind false, processing starts at the current position of the stream.
            if(rewind){
                strm.Position = 0;
            }

            LineReader reader = new LineReader(strm);
            byte[] line = reader.ReadLineBytes();
            while(line != null){
                // Empty lines are kept as a bare CR LF, and every output line, including the last,
                // ends with CR LF.
                if(line.Length != 0){
                    // Byte 46 is '.'. Adding doubles a leading dot; removing drops exactly one.
                    if(line[0] == 46){
                        if(addDots){
                            retVal.WriteByte((byte)46);
                            retVal.Write(line,0,line.Length);
                        }
                        else{
                            retVal.Write(line,1,line.Length - 1);
                        }
                    }
                    else{
                        retVal.Write(line,0,line.Length);
                    }
                }
                retVal.Write(lineTerminator,0,lineTerminator.Length);

                line = reader.ReadLineBytes();
            }

            retVal.Position = 0;
            return retVal;
        }

        /// <summary>
        /// Checks if any line contains bare CR or LF.
        /// </summary>
        /// <param name="strm">Stream to check.</param>
        /// <returns>Returns true if found otherwise false.</returns>
        public static bool HasLineBreak(Stream strm)
        {
            LineReader reader = new LineReader(strm);
            byte[] line = reader.ReadLineBytes();
            while(line != null){
                // LineReader splits only on CR LF, so any CR or LF still inside a line is a bare
                // one.
                foreach(byte b in line){
                    if(b == 10 || b == 13){
                        return true;
                    }
                }
                line = reader.ReadLineBytes();
            }

            return false;
        }

        #endregion


        #region StringOperations

        /// <summary>
        /// Gets text for IP address.
        /// </summary>
        /// <param name="address">IP address.</param>
        /// <returns>Returns address text.</returns>
        public static string AddressToText(IPAddress address)
        {
            try{
                return Dns.GetHostEntry(address).HostName;
            }
            catch{
                return StringTable.GetString466();
            }
        }

        /// <summary>
        /// Removes specified prefix length from trimmed string start.
        /// </summary>
        /// <param name="text">String what to trim.</param>
        /// <param name="prefix">Prefix what to remove.</param>
        /// <returns>Trimmed string.</returns>
        public static string TrimPrefix(string text,string prefix)
        {
            string retVal = text.Trim();
            // Removes prefix.Length characters without checking that the text actually begins with
            // the prefix.
            if(retVal.Length >= prefix.Length){
                retVal = retVal.Substring(prefix.Length);
            }
            retVal = retVal.Trim();

            return retVal;
        }

        /// <summary>
        /// Checks if string value is integer or long.
        /// </summary>
        /// <param name="value">String value to check.</param>
        /// <returns>Returns true if string is numeric otherwise false.</returns>
        public static bool IsInteger(string value)
        {
            try{
                // Anything Convert.ToInt64 accepts counts, including surrounding whitespace and a
                // sign; values outside the long range return false.
                Convert.ToInt64(value);
                return true;
            }
            catch{
                return false;
            }
        }


        #endregion
	

        #region Encoding

        /// <summary>
        /// Encodes data with Base64, split to 76 char lines.
        /// </summary>
        /// <param name="data">Data.</param>
        /// <returns>Returns Base64 encoded data.</returns>
        public static byte[] EncodeBase64(byte[] data)
        { 
            MemoryStream msE = new MemoryStream(Encoding.Default.GetBytes(Convert.ToBase64String(data)));
            MemoryStream msO = new MemoryStream();

            while(true){
                // Lines are 76 characters; for example, 100 input bytes give 136 Base64
                // characters, written as one 76-character line and one 60-character line, each
                // followed by CR LF.
                byte[] buffer = new byte[76];
                int nCount = msE.Read(buffer, 0, buffer.Length);
                if(nCount == 0){
                    break;
                }
            
                msO.Write(buffer, 0, nCount);
                msO.Write(new byte[]{13,10},0,2);
            }
            return msO.ToArray();
        }

        /// <summary>
        /// Decodes Base64 encoded byte[]
        /// </summary>
        /// <param name="data">data</param>
        /// <returns>Returns decoded data.</returns>
        public static byte[] DecodeBase64(byte[] data)
        {
            string retVal = Encoding.Default.GetString(data);
            if(retVal.Trim().Length > 0){
                return Convert.FromBase64String(retVal);
            }
            return new byte[]{};
        }

        /// <summary>
        /// Encodes data to quoted-printable.
        /// </summary>
        /// <param name="data">Data.</param>
        /// <returns>Returns quoted printable encoded data.</returns>
        public static byte[] EncodeQuotedPrintable(byte[] data)
        {
            int lineLength = 0;
            MemoryStream strm = new MemoryStream();
            foreach(byte b in data)
            {
                // The line is checked before each byte, so a line can reach 78 characters before
                // the soft break '=' CR LF is added.
                if(lineLength > 75)
                {
                    strm.Write(new byte[]{61,13,10},0,3);
                    lineLength = 0;
                }

                // Space (32), '!' (33), '=', '~' (126) and all control and high bytes are escaped.
                // For example, 0xE9 becomes "=E9", counted as 3 characters.
                if(b <= 33 || b >= 126 || b == 0x3D)
                {
                    strm.Write(new byte[]{0x3D}, 0, 1);
                    strm.Write(EncodingHelper.EncodeHexByte(b), 0, 2);
                    lineLength += 3;
                }
                else
                {
                    strm.WriteByte(b);
                    lineLength++;
                }
            }

            return strm.ToArray();
        }

        /// <summary>
        /// Decodes quoted-printable encoded string.
        /// </summary>
        /// <param name="chrset">Charset.</param>
        /// <param name="data">Data.</param>
        /// <param name="keepLineBreaks">If false CR and LF are removed.</param>
        /// <returns>Returns decoded text.</returns>
        public static string DecodeText(Encoding chrset,byte[] data,bool keepLineBreaks)
        {
            return chrset.GetString(DecodeQuotedPrintable(data,keepLineBreaks));
        }

        /// <summary>
        /// Decodes quoted-printable encoded data.
        /// </summary>
        /// <param name="data">Quoted printable encoded data.</param>
        /// <param name="keepLineBreaks">If false CR and LF are removed.</param>
        /// <returns>Returns decoded data.</returns>
        public static byte[] DecodeQuotedPrintable(byte[] data,bool keepLineBreaks)
        {
            MemoryStream strmE = new MemoryStream(data);
            MemoryStream strmO = new MemoryStream();

            int ch = strmE.ReadByte();
            while(ch > -1)
            {
                if(ch == 61)
                {
                    byte[] replay = new byte[2];
                    // Reads the two bytes after '='. An '=' too near the end of data to have both
                    // is dropped, as a soft line break is.
                    int count = strmE.Read(replay,0,2);

                    //Soft line break is skipped
                    if(count == 2 && (replay[0] != 13 || replay[1] != 10)){
                        try{
                            // A pair that fails to decode is dropped along with its '='.
                            byte[] retValByte = EncodingHelper.DecodeHex(replay);
                            strmO.Write(retValByte,0,retValByte.Length);
                        }
                        catch{
                        }
                    }
                }
                else if(keepLineBreaks){
                    strmO.WriteByte((byte)ch);
                }
                else if(ch != 13 && ch != 10){
                    strmO.WriteByte((byte)ch);
                }

                ch = strmE.ReadByte();
            }

            return strmO.ToArray();
        }


        /// <summary>
        /// Decodes Q-encoded text.
        /// </summary>
        /// <param name="chrset">Charset of text.</param>
        /// <param name="data">Encoded text.</param>
        /// <returns>Returns decoded text.</returns>
        public static string DecodeQEncodedText(Encoding chrset,string data)
        {
			// The replacement turns underscores into spaces before the quoted-printable decode.
			return DecodeText(chrset,Encoding.ASCII.GetBytes(data.Replace(StringTable.GetString363(),StringTable.GetString60())),true);
        }

        /// <summary>
        /// Decodes encoded-words in specified text.
        /// </summary>
        /// <param name="data">Data which to decode.</param>
        /// <returns>Decoded string.</returns> 
        public static string DecodeEncodedWords(string data)
        {
            StringBuilder retVal = new StringBuilder();
            int pos = 0;
            // Finds start and end markers. The inner text must split on '?' into exactly three
            // parts (charset, encoding, text); otherwise later end markers are tried.
            while(pos < data.Length){
                int start = data.IndexOf(StringTable.GetString467(),pos);
                int end = -1;
                if(start > -1){
                    end = data.IndexOf(StringTable.GetString468(),start + 2);
                }

                if(start > -1 && end > -1){
                    //Text before encoded word
                    if(start - pos > 0){
                        retVal.Append(data.Substring(pos,start - pos));
                    }

                    bool decoded = false;
                    while(true){
                        string[] parts = data.Substring(start + 2,end - start - 2).Split(new char[]{'?'});
                        if(parts.Length == 3){
                            try{
                                Encoding chrset = Encoding.GetEncoding(parts[0]);
                                // Any encoding other than the Q name is treated as Base64.
                                if(parts[1].ToLower() == StringTable.GetString469()){
                                    retVal.Append(DecodeQEncodedText(chrset,parts[2]));
                                }
                                else{
                                    retVal.Append(chrset.GetString(DecodeBase64(Encoding.Default.GetBytes(parts[2]))));
                                }
                            }
                            catch{
                                // If the charset or payload is bad, the raw encoded word is kept
                                // as literal text.
                                retVal.Append(data.Substring(start,end - start + 2));
                            }
                            pos = end + 2;
                            decoded = true;
                            break;
                        }
                        // More than three parts cannot become valid by extending to a later end
                        // marker, so the search stops.
                        if(parts.Length > 3){
                            break;
                        }

                        end = data.IndexOf(StringTable.GetString468(),end + 2);
                        if(end == -1){
                            break;
                        }
                    }

                    //Not an encoded word, keep start marker as text
                    if(!decoded){
                        // Only the start marker is emitted and scanning resumes just after it, so
                        // a marker with no valid word cannot cause an endless loop.
                        retVal.Append(StringTable.GetString467());
                        pos = start + 2;
                    }
                }
                else if(data.Length > pos){
                    retVal.Append(data.Substring(pos));
                    pos = data.Length;
                }
            }

            return retVal.ToString();
        }

        /// <summary>
        /// Encodes non ASCII text as Base64 encoded-word.
        /// </summary>
        /// <param name="text">Text to encode.</param>
        /// <param name="chrset">Charset to use.</param>
        /// <returns>Returns encoded-word or text itself if it is ASCII.</returns>
        public static string EncodeEncodedWord(string text,string chrset)
        {
            if(!IsAscii(text)){
                // Always emits the Base64 form. For example, "é" with a charset where it is one
                // byte becomes the charset name followed by "6Q==".
                return StringTable.GetString467() + chrset + StringTable.GetString470() + Convert.ToBase64String(Encoding.GetEncoding(chrset).GetBytes(text)) + StringTable.GetString468();
            }
            return text;
        }

        /// <summary>
        /// Checks if all chars of string are ASCII.
        /// </summary>
        /// <param name="text">String to check.</param>
        /// <returns>Returns true if string is ASCII otherwise false.</returns>
        public static bool IsAscii(string text)
        {
            for(int i=0;i<text.Length;i++){
                // Only characters 0 through 127 count as ASCII. A null text throws.
                if(text[i] > 127){
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Converts byte to hex.
        /// </summary>
        /// <param name="value">Value which to encode.</param>
        /// <returns>Returns two hex chars.</returns>
        public static byte[] EncodeHexByte(byte value)
        {
            return EncodeHex(new byte[]{value});
        }

		/// <summary>
		/// Converts data to hex.
		/// </summary>
		/// <param name="value">Value whih to encode</param>
		/// <returns>Returns hex chars.</returns>
		public static byte[] EncodeHex(byte[] value)
		{	
			char[] hex_chars = new char[]{'0','1','2','3','4','5','6','7','8','9','A','B','C','D','E','F'};

			MemoryStream strm = new MemoryStream(value.Length*2);
			foreach(byte b in value)
			{
				byte[] inByte = new byte[2];
				// The high nibble comes first: 0xE9 gives "E9".
				inByte[0] = (byte)hex_chars[(b & 0xF0) >> 4]; 
				inByte[1] = (byte)hex_chars[b & 0x0F];
				strm.Write(inByte,0,2);
			}
			return strm.ToArray();
		}

		/// <summary>
		/// Converts hex chars to data.
		/// </summary>
		/// <param name="value">Data which to decode</param>
		/// <returns>Decoded data</returns>
		/// <exception cref="Exception">Is raised when value length is invalid.</exception>
		public static byte[] DecodeHex(byte[] value)
		{
			// Requires a non-zero, even length, so input is always read as whole pairs.
			if(value.Length < 2 || value.Length/2d != Math.Floor(value.Length/2d)){
				throw new Exception(StringTable.GetString471());
			}
			MemoryStream strm = new MemoryStream(value.Length/2);
			for(int i=0;i<value.Length;i+=2){

				byte[] tmpVal = new byte[2];
				for(int q=0;q<2;q++){
					// Accepts digits and upper or lower case A to F. Any other byte is left as 0
					// without an error, so "ZZ" decodes to 0x00.
					if(value[i + q] == 48){
						tmpVal[q] = 0;
					}
					else if(value[i + q] == 49){
						tmpVal[q] = 1;
					}
					else if(value[i + q] == 50){
						tmpVal[q] = 2;
					}
					else if(value[i + q] == 51){
						tmpVal[q] = 3;
					}
					else if(value[i + q] == 52){
						tmpVal[q] = 4;
					}
					else if(value[i + q] == 53){
						tmpVal[q] = 5;
					}
					else if(value[i + q] == 54){
						tmpVal[q] = 6;
					}
					else if(value[i + q] == 55){
						tmpVal[q] = 7;
					}
					else if(value[i + q] == 56){
						tmpVal[q] = 8;
					}
					else if(value[i + q] == 57){
						tmpVal[q] = 9;
					}
					else if(value[i + q] == 65 || value[i + q] == 97){
						tmpVal[q] = 10;
					}
					else if(value[i + q] == 66 || value[i + q] == 98){
						tmpVal[q] = 11;
					}
					else if(value[i + q] == 67 || value[i + q] == 99){
						tmpVal[q] = 12;
					}
					else if(value[i + q] == 68 || value[i + q] == 100){
						tmpVal[q] = 13;
					}
					else if(value[i + q] == 69 || value[i + q] == 101){
						tmpVal[q] = 14;
					}
					else if(value[i + q] == 70 || value[i + q] == 102){
						tmpVal[q] = 15;
					}
				}
                int byteVal = (tmpVal[0] << 4) | tmpVal[1];
				strm.WriteByte((byte)byteVal);
			}
			return strm.ToArray();
		}


        #endregion
    }

    #endregion
}
