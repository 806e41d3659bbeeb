/*
 * Static helpers for header-style text. ParseDate normalizes a date string through a chain of
 * string-table substitutions and splits it into seven fields. It pads those fields and hands the
 * rebuilt string to DateTime.ParseExact, while FormatDate goes the other way from a UTC DateTime.
 * ReadText pulls CRLF lines from a stream through LineReader up to the first empty line;
 * GetValueFromStream passes that text to GetValue, which finds a named line case-insensitively and
 * folds in its continuation lines. GetParameter extracts one named parameter from what GetValue
 * returns, and NewUid builds an identifier from two fresh GUIDs; no state is kept between calls.
 */
using System;
using System.IO;
using System.Text;
using System.Globalization;

using Localization;

namespace App.Mail
{
	/// <summary>
	/// Common tool functions.
	/// </summary>
	public class CardUtility
	{

		#region Date

		/// <summary>
		/// Parses date from specified string.
		/// </summary>
		/// <param name="date">Date in MIME format.</param>
		/// <returns>Returns date value.</returns>		
		public static DateTime ParseDate(string date){
			// Lower-casing first lets every substitution below match case-insensitively; a null
			// date fails here with NullReferenceException.
			date = date.ToLower();
			date = date.Replace(StringTable.GetString417(),StringTable.GetString418());
			date = date.Replace(StringTable.GetString419(),StringTable.GetString420());
			date = date.Replace(StringTable.GetString421(),StringTable.GetString422());
			date = date.Replace(StringTable.GetString423(),StringTable.GetString422());
			date = date.Replace(StringTable.GetString424(),StringTable.GetString425());
			date = date.Replace(StringTable.GetString426(),StringTable.GetString425());
			date = date.Replace(StringTable.GetString427(),StringTable.GetString428());
			date = date.Replace(StringTable.GetString429(),StringTable.GetString428());
			date = date.Replace(StringTable.GetString2(),StringTable.GetString430());
			date = date.Replace(StringTable.GetString431(),StringTable.GetString432());
			date = date.Replace(StringTable.GetString433(),StringTable.GetString434());
			date = date.Replace(StringTable.GetString435(),StringTable.GetString436());
			date = date.Replace(StringTable.GetString437(),StringTable.GetString438());
			date = date.Replace(StringTable.GetString439(),StringTable.GetString440());
			date = date.Replace(StringTable.GetString441(),StringTable.GetString442());
			date = date.Replace(StringTable.GetString443(),StringTable.GetString444());
			date = date.Replace(StringTable.GetString445(),StringTable.GetString446());
			date = date.Replace(StringTable.GetString447(),StringTable.GetString448());
			date = date.Replace(StringTable.GetString449(),StringTable.GetString450());
			date = date.Replace(StringTable.GetString451(),StringTable.GetString452());
			date = date.Replace(StringTable.GetString453(),StringTable.GetString454());
			date = date.Replace(StringTable.GetString455(),StringTable.GetString456());

			//Remove day of week
			if(date.IndexOf(',') > -1){
				// Drops everything up to and including the first comma; the text before it is not
				// used.
				date = date.Substring(date.IndexOf(',') + 1);
			}
			if(date.IndexOf(StringTable.GetString457()) > -1){
				// Cuts the text at the first occurrence of this table string, discarding the rest.
				date = date.Substring(0,date.IndexOf(StringTable.GetString457()));
			}
			date = date.Trim();
			// Repeated until no match remains, because one Replace pass can leave a new match
			// where two replaced runs meet.
			while(date.IndexOf(StringTable.GetString458()) > -1){date = date.Replace(StringTable.GetString458(),StringTable.GetString60());}

			//-----  Get date parts

			string timePart = StringTable.GetString3();
			// Slots 0 to 2 hold date fields, 3 to 5 the time fields, and 6 the trailing field; all
			// seven must be filled before the rebuild below.
			string[] dateParts = new string[7];
			// The token count decides the layout: five tokens are read as three date fields, a
			// time and a trailing field, and three tokens as one dash-joined date, a time and a
			// trailing field.
			string[] parts = date.Split(new char[]{' '});

			//--- Parse date
			if(parts.Length == 5){
				dateParts[0] = parts[0];
				dateParts[1] = parts[1];
				dateParts[2] = parts[2];
				timePart     = parts[3];
				dateParts[6] = parts[4];
			}
			else if(parts.Length == 3){				
				// A three-token input such as "a-b-c 9:05 x" must split on '-' into exactly three
				// pieces, or the method throws.
				string[] dateInf = parts[0].Split(new char[]{'-'});
				if(dateInf.Length == 3){
					dateParts[0] = dateInf[0];
					dateParts[1] = dateInf[1];
					dateParts[2] = dateInf[2];
					timePart     = parts[1];
					dateParts[6] = parts[2];
				}
				else{
					throw new Exception(StringTable.GetString459());
				}
			}
			else{
				throw new Exception(StringTable.GetString459());		                	
			}
			//--- Parse time
			string[] timeParts = timePart.Split(new char[]{':'});
			// The time splits on ':' into three or two pieces; any other count throws.
			if(timeParts.Length == 3){
				dateParts[3] = timeParts[0];
				dateParts[4] = timeParts[1];
				dateParts[5] = timeParts[2];
			}
			else if(timeParts.Length == 2){
				dateParts[3] = timeParts[0];
				dateParts[4] = timeParts[1];
				// With only two time pieces, such as "9:05", the third slot takes this table
				// default.
				dateParts[5] = StringTable.GetString460();
			}
			else{
				throw new Exception(StringTable.GetString459());
			}

			//--- Construct date string into predefined format
			string retVal = StringTable.GetString3();
			// Every one-character field gets the same table prefix, so "9" and "09" yield the same
			// rebuilt text.
			if(dateParts[0].Length == 1){
				retVal += StringTable.GetString461() + dateParts[0] + StringTable.GetString60();
			}
			else{
				retVal += dateParts[0] + StringTable.GetString60();
			}
			if(dateParts[1].Length == 1){
				retVal += StringTable.GetString461() + dateParts[1] + StringTable.GetString60();
			}
			else{
				retVal += dateParts[1] + StringTable.GetString60();
			}
			//Fix year
			if(dateParts[2].Length == 2){
				// Only a year of exactly two characters gets this prefix; other lengths pass
				// through unchanged.
				retVal += StringTable.GetString462() + dateParts[2] + StringTable.GetString60();
			}
			else{
				retVal += dateParts[2] + StringTable.GetString60();
			}

			if(dateParts[3].Length == 1){
				retVal += StringTable.GetString461() + dateParts[3] + StringTable.GetString412();
			}
			else{
				retVal += dateParts[3] + StringTable.GetString412();
			}
			if(dateParts[4].Length == 1){
				retVal += StringTable.GetString461() + dateParts[4] + StringTable.GetString412();
			}
			else{
				retVal += dateParts[4] + StringTable.GetString412();
			}
			if(dateParts[5].Length == 1){
				retVal += StringTable.GetString461() + dateParts[5] + StringTable.GetString60();
			}
			else{
				retVal += dateParts[5] + StringTable.GetString60();		
			}
			retVal += dateParts[6];

			string dateFormat = StringTable.GetString463();

			// The rebuilt string must match the table format exactly, or ParseExact throws
			// FormatException.
			return DateTime.ParseExact(retVal,dateFormat,DateTimeFormatInfo.InvariantInfo,DateTimeStyles.None);
		}

		/// <summary>
		/// Converts DateTime to MIME date.
		/// </summary>
		/// <param name="date">DateTime to convert.</param>
		/// <returns>Returns MIME date in string format.</returns>
		public static string FormatDate(DateTime date)
		{		
			// The value is converted to UTC before formatting, so the local offset of the input
			// never appears in the result.
			return date.ToUniversalTime().ToString(StringTable.GetString464(),DateTimeFormatInfo.InvariantInfo);						
		}

		#endregion

		#region Other

		/// <summary>
		/// Gets stream lines up to first empty line as string.
		/// </summary>
		/// <param name="message">Stream to read.</param>
		/// <returns>Returns read text.</returns>
		public static string ReadText(Stream message)
		{			
			// Lines are rejoined with CRLF, bytes 13 and 10.
			byte[] arLineTerminator = new byte[]{13,10};

			MemoryStream retValStrm = new MemoryStream();
			LineReader strmReader  = new LineReader(message);

			byte[] line = strmReader.ReadLineBytes();
			while(line != null){
				// LineReader returns an empty array for a blank line and null at end of stream;
				// the blank line ends the read and its terminator is already consumed, so the
				// stream stays positioned after it.
				if(line.Length == 0){
					break;
				}

				retValStrm.Write(line,0,line.Length);
				retValStrm.Write(arLineTerminator,0,arLineTerminator.Length);

				line = strmReader.ReadLineBytes();
			}

			// Decoding uses the platform default encoding, so non-ASCII bytes can read differently
			// between machines.
			return Encoding.Default.GetString(retValStrm.ToArray());
		}

		/// <summary>
		/// Gets multiline value from stream.
		/// </summary>
		/// <param name="header_name">Line name.</param>
		/// <param name="strm">Stream where to look value.</param>
		/// <returns>Returns value if available otherwise empty string.</returns>
		public static string GetValueFromStream(string header_name,Stream strm)
		{			
			// Consumes the stream up to and including the first blank line, then searches only
			// that text.
			return GetValue(header_name,ReadText(strm));
		}

		/// <summary>
		/// Get multiline text.
		/// </summary>
		/// <param name="header_name">Line name.</param>
		/// <param name="source">Source where to get multi-line text.</param>
		/// <returns>Value if available otherwise empty string.</returns>
		public static string GetValue(string header_name,string source)
		{
			using(TextReader strSource = new StreamReader(new MemoryStream(Encoding.Default.GetBytes(source)))){            
				string line = strSource.ReadLine();
				while(line != null){
					// The match is a case-insensitive prefix test on the line start, and the first
					// matching line wins.
					if(line.ToUpper().StartsWith(header_name.ToUpper())){
						// The value is whatever follows the name's length on that line, trimmed.
						string retVal = line.Substring(header_name.Length).Trim();
						line = strSource.ReadLine();
						// A following line that starts with either table string is a continuation;
						// it is appended whole, leading characters included, until another line
						// appears.
						while(line != null && (line.StartsWith(StringTable.GetString231()) || line.StartsWith(StringTable.GetString60()))){
							retVal = retVal + line;
							line = strSource.ReadLine();
						}
						return retVal;
					}
					line = strSource.ReadLine();
				}
			}

			return StringTable.GetString3();
		}

		/// <summary>
		/// Gets parameter of multiline value.
		/// </summary>
		/// <param name="header">Line name.</param>
		/// <param name="paramName">Parameter name.</param>
		/// <param name="source">Source where to look line.</param>
		/// <returns>Returns parameter value if available otherwise empty string.</returns>
		public static string GetParameter(string header,string paramName,string source)
		{
			string headerStr = GetValue(header,source);
			if(headerStr.Length > 0){
				// Finds the first case-insensitive occurrence of the name anywhere in the value,
				// not only at a parameter start.
				int paramInd = headerStr.ToUpper().IndexOf(paramName.ToUpper());
				if(paramInd > -1){
					// Skips the name plus one separator character; for a seven-character name, the
					// value begins eight characters after the match.
					headerStr = headerStr.Substring(paramInd + paramName.Length+1);
					if(headerStr.StartsWith(StringTable.GetString364())){
						// A quoted value with no closing quote runs to the end of the value.
						int quote_end = headerStr.IndexOf(StringTable.GetString364(),1);
						return headerStr.Substring(1,(quote_end > -1 ? quote_end : headerStr.Length)-1);
					}
					else{
						int val_end = headerStr.Length;
						if(headerStr.IndexOf(StringTable.GetString60()) > -1){
							// An unquoted value ends at the first occurrence of this table string,
							// or else at the end of the header value.
							val_end = headerStr.IndexOf(StringTable.GetString60());
						}
						return headerStr.Substring(0,val_end);
					}
				}
			}

			return StringTable.GetString3();
		}

		public static string NewUid()
		{
			// Removes this table string from each GUID's text and joins the two results between
			// table markers, so each call yields a new value.
			return StringTable.GetString262() + Guid.NewGuid().ToString().Replace(StringTable.GetString362(),StringTable.GetString3()) + StringTable.GetString465() + Guid.NewGuid().ToString().Replace(StringTable.GetString362(),StringTable.GetString3()) + StringTable.GetString264();
		}

		#endregion
	}
}
