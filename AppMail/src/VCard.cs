using System;
using System.IO;
using System.Text;
using System.Collections;

using Localization;

namespace App.Mail
{
	/// <summary>
	/// Provides represntation of content lines and content lines collection.
	/// </summary>
	public class VCard : IEnumerable
	{
		private ArrayList list;

		/// <summary>
		/// Default constructor.
		/// </summary>
		public VCard()
		{
			list = new ArrayList();
		}

		/// <summary>
		/// Add line to collection.
		/// </summary>
		/// <param name="name">Name of line.</param>
		/// <param name="val">Value of line.</param>
		public void Add(string name, string val)
		{
			list.Add(new ContentLine(name,val));
		}

		/// <summary>
		/// Add line to collection.
		/// </summary>
		/// <param name="item">Content line.</param>
		public void Add(ContentLine item)
		{
			list.Add(item);
		}

		/// <summary>
		/// Insert new line at specified position in collection.
		/// </summary>
		/// <param name="index">Index of item in collection.</param>
		/// <param name="name">Line name.</param>
		/// <param name="val">Line value.</param>
		public void Insert(int index,string name,string val)
		{
			list.Insert(index,new ContentLine(name,val));
		}

		/// <summary>
		/// Remove line at specified index.
		/// </summary>
		/// <param name="index">Index of item.</param>
		public void RemoveAt(int index)
		{
			list.RemoveAt(index);
		}

		/// <summary>
		/// Remove specified item from collection.
		/// </summary>
		/// <param name="item">Content line.</param>
		public void Remove(ContentLine item)
		{
			list.Remove(item);
		}

		/// <summary>
		/// Remove all lines having specified name.
		/// </summary>
		/// <param name="name">Name of line.</param>
		public void RemoveByName(string name)
		{
			// Matching is case-insensitive; the index steps back after each removal so the item
			// that slides into the freed slot is still checked.
			for(int i=0;i < list.Count;i++){
				ContentLine it = (ContentLine)list[i];
				// Throws if any stored line has a null name or if name is null.
				if(it.Name.ToLower() == name.ToLower()){					
					list.Remove(it);
					i--;
				}
			}
		}

		/// <summary>
		/// Clears lines.
		/// </summary>
		public void Clear()
		{
			list.Clear();
		}

		/// <summary>
		/// Check if line exists having specified name.
		/// </summary>
		/// <param name="name">Name of line.</param>
		/// <returns>Returns true if found otherwise false.</returns>
		public bool ContainsName(string name)
		{
			foreach(ContentLine item in list){
				if(item.Name.ToLower() == name.ToLower()){
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Check if specified line exists in collection.
		/// </summary>
		/// <param name="item">Content line.</param>
		/// <returns>Returns true if found otherwise false.</returns>
		public bool Contains(ContentLine item)
		{
			return list.Contains(item);
		}

		/// <summary>
		/// Gets first line having specified name.
		/// </summary>
		/// <param name="name">Name of line.</param>
		/// <returns>Returns null of no such line exists.</returns>
		public ContentLine FindByName(string name)
		{
			foreach(ContentLine item in list){
				if(item.Name.ToLower() == name.ToLower()){
					return item;
				}
			}
			return null;
		}

		/// <summary>
		/// Gets all lines with specified name.
		/// </summary>
		/// <param name="name">Name of line.</param>
		/// <returns>Returns null if no item found otherwise array of lines.</returns>
		public ContentLine[] FindAllByName(string name)
		{
			ArrayList ar = new ArrayList();
			foreach(ContentLine item in list){
				if(item.Name.ToLower() == name.ToLower()){
					ar.Add(item);
				}
			}
			if(ar.Count > 0){
				ContentLine[] hs = new ContentLine[ar.Count];
				ar.CopyTo(hs);
				return hs;
			}
			return null;
		}

		/// <summary>
		/// Loads and parses lines from string.
		/// </summary>
		/// <param name="data">Text.</param>
		public void LoadFromText(string data)
		{
			// The text is turned into bytes with the system default code page and read back the
			// same way by LineReader, so characters outside that code page are lost.
			LoadFromStream(new MemoryStream(System.Text.Encoding.Default.GetBytes(data)));
		}

		/// <summary>
		/// Loads and parses lines from stream.
		/// </summary>
		/// <param name="strm">Text stream.</param>
		public void LoadFromStream(Stream strm)
		{
			// Existing lines are dropped first; loading replaces the collection rather than
			// merging into it.
			list.Clear();

			LineReader headerStrm = new LineReader(strm);
			string header = headerStrm.ReadLine();
			// Reading stops at the first line that is empty after the replacements below, so
			// anything after that separator is never parsed.
			while(header != null){			
				header = header.Replace(StringTable.GetString410(),StringTable.GetString3());
				header = header.Replace(StringTable.GetString411(),StringTable.GetString3());
				if(header == StringTable.GetString3()){
					break;
				}
				string curHeader = header;
				//Read line extensions
				header = headerStrm.ReadLine();
				while(header != null && (header.StartsWith(StringTable.GetString231()) || header.StartsWith(StringTable.GetString60()))){
					curHeader = curHeader + header;
					header = headerStrm.ReadLine();
				}
				
				//Parse line and add to collection		
				string[] nameVal = curHeader.Split(new Char[]{':'},2);
				if(nameVal.Length == 2){
					// A line whose name is rejected by ContentLine.Name or whose value fails to
					// decode is silently skipped rather than aborting the whole load.
					try{
						// The suffix is added back to the name because ContentLine.Name stores
						// names with it.
						Add(nameVal[0]+StringTable.GetString412(),EncodingHelper.DecodeEncodedWords(nameVal[1].Trim()));
					}
					catch(Exception){
					}
				}				
			}
		}

		/// <summary>
		/// Returns all lines on collection in string form.
		/// </summary>
		/// <param name="value">Not used.</param>
		/// <returns>Returns all lines in string format.</returns>
		public string Serialize(string value)
		{
			StringBuilder dataStrm = new StringBuilder();
			foreach(ContentLine item in this){
				dataStrm.Append(item.Name + StringTable.GetString60() + EncodeValue(item.Value) + StringTable.GetString250());				
			}
			return dataStrm.ToString();			
		}

		/// <summary>
		/// ASCII values pass through unchanged. Otherwise each delimited run of non-ASCII text is
		/// encoded on its own so the delimiters stay readable; if anything non-ASCII is still left,
		/// the whole value becomes one encoded word.
		/// </summary>
		private string EncodeValue(string value)
		{			
			if(EncodingHelper.IsAscii(value)){
				return value;
			}
			if(value.IndexOf(StringTable.GetString364()) > -1){
				string val = value;
				int pos = 0;
				// pos moves past each processed pair so an encoded run is not scanned again.
				while(pos < val.Length - 1){
					int ind = val.IndexOf(StringTable.GetString364(),pos);
					if(ind == -1){
						break;
					}
					int ind2 = val.IndexOf(StringTable.GetString364(),ind + 1);
					if(ind2 == -1){
						break;
					}				
					string left = val.Substring(0,ind);
					string right = val.Substring(ind2+1);					
					string inVal = val.Substring(ind+1,ind2 - ind-1);
					if(!EncodingHelper.IsAscii(inVal)){
						string encVal = EncodingHelper.EncodeEncodedWord(inVal,StringTable.GetString331());
						val = left + StringTable.GetString364() + encVal + StringTable.GetString364() + right;
						// pos is moved past the closing delimiter, corrected by the change in
						// length so it stays in step with the rewritten string.
						pos = ind2 + 1 + encVal.Length - inVal.Length;
					}
					else{
						pos = ind2+1;
					}
				}
				if(EncodingHelper.IsAscii(val)){
					return val;
				}
				else{
					return EncodingHelper.EncodeEncodedWord(val,StringTable.GetString331());
				}
			}
			else{
				// A value with no delimiter at all is encoded as a single encoded word.
				return EncodingHelper.EncodeEncodedWord(value,StringTable.GetString331());
			}
		}
	
		/// <summary>
		/// Enumerates ContentLine items in insertion order.
		/// </summary>
		public IEnumerator GetEnumerator()
		{
			return list.GetEnumerator();
		}

		/// <summary>
		/// Gets count of lines in collection.
		/// </summary>
		public int Count
		{
			get{ return list.Count; }
		}


		/// <summary>
		/// Gets line at specified index.
		/// </summary>
		[System.Runtime.CompilerServices.IndexerName("Item")]
		public ContentLine this[int index]
		{
			get{ return (ContentLine)list[index]; }
		}

	}
}
