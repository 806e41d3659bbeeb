/*
 * Parses and rebuilds small text structures: a property's named parameters, and settings made of a
 * name and a comma-separated list of addresses. PropertyMap holds no data of its own. Each read
 * re-parses the parameters from the wrapped PropertyValue, and each write sends the whole table
 * back through ApplyParameters with the unchanged PrimaryValue. StringUtil and Tokenizer do the
 * splitting, and inside them each double-quote character turns a quoted span on or off; separators
 * inside that span are ignored. Changes to a Setting's ValueList pass upward: ValueList tells its
 * owning Setting, which tells a parent ComponentCollection.
 */
namespace App.Mail
{
	/// <summary>
	/// A live view over the parameters of one PropertyValue. Names are lowercased on every access,
	/// so "Charset" and "charset" are the same key.
	/// </summary>
	public class PropertyMap : System.Collections.IEnumerable
	{
		private PropertyValue property;

		internal PropertyMap(PropertyValue property)
		{
			this.property = property;
		}

		/// <summary>
		/// Throws if the lowercased name is already present, so this only creates parameters; use
		/// the indexer to change an existing one.
		/// </summary>
		public void Add(string name, string value)
		{
			name = name.ToLower();
			System.Collections.Hashtable parameters = property.ParseParameters();
			if (!parameters.ContainsKey(name))
			{
				parameters.Add(name, value);
				property.ApplyParameters(property.PrimaryValue, parameters);
				return;
			}
			throw new System.Exception(Localization.StringTable.GetString474() + property.Name + Localization.StringTable.GetString475() + name + Localization.StringTable.GetString476());
		}

		public void Remove(string name)
		{
			name = name.ToLower();
			System.Collections.Hashtable parameters = property.ParseParameters();
			if (parameters.ContainsKey(name))
			{
				parameters.Remove(name);
				property.ApplyParameters(property.PrimaryValue, parameters);
			}
		}

		public void Clear()
		{
			System.Collections.Hashtable parameters = property.ParseParameters();
			parameters.Clear();
			property.ApplyParameters(property.PrimaryValue, parameters);
		}

		public bool Contains(string name)
		{
			name = name.ToLower();
			return property.ParseParameters().ContainsKey(name);
		}

		/// <summary>
		/// Enumerates a snapshot of NameValuePair copies, so changing the map while iterating does
		/// not affect the loop. The order follows Hashtable order, not the order in the source
		/// text.
		/// </summary>
		public System.Collections.IEnumerator GetEnumerator()
		{
			System.Collections.Hashtable parameters = property.ParseParameters();
			NameValuePair[] pairs = new NameValuePair[parameters.Count];
			int index = 0;
			foreach (System.Collections.DictionaryEntry entry in parameters)
			{
				pairs[index] = new NameValuePair(entry.Key.ToString(), entry.Value.ToString());
				index++;
			}
			return pairs.GetEnumerator();
		}

		/// <summary>
		/// The getter throws for a missing name. The setter only overwrites names that already
		/// exist and silently does nothing otherwise.
		/// </summary>
		public string this[string name]
		{
			get
			{
				name = name.ToLower();
				System.Collections.Hashtable parameters = property.ParseParameters();
				if (!parameters.ContainsKey(name))
				{
					throw new System.Exception(Localization.StringTable.GetString477() + name + Localization.StringTable.GetString478());
				}
				return (string)parameters[name];
			}
			set
			{
				name = name.ToLower();
				System.Collections.Hashtable parameters = property.ParseParameters();
				if (parameters.ContainsKey(name))
				{
					parameters[name] = value;
					property.ApplyParameters(property.PrimaryValue, parameters);
				}
			}
		}

		public int Count
		{
			get
			{
				return property.ParseParameters().Count;
			}
		}
	}

	public class Tokenizer
	{
		private string text = Localization.StringTable.GetString3();

		public Tokenizer(string text)
		{
			this.text = text;
		}

		/// <summary>
		/// Returns the text before the first delimiter that lies outside quotes and consumes that
		/// delimiter. For example, with text a;"b;c";d, ReadUntil(';') returns a and leaves "b;c";d
		/// as Remaining.
		/// </summary>
		public string ReadUntil(char delimiter)
		{
			System.Text.StringBuilder builder = new System.Text.StringBuilder();
			bool inQuotes = false;
			for (int i = 0; i < text.Length; i++)
			{
				char current = text[i];
				if (current == '"')
				{
					inQuotes = !inQuotes;
				}
				if (!inQuotes && current == delimiter)
				{
					string token = builder.ToString();
					// The token is exactly the prefix before the delimiter, so skipping
					// token.Length + 1 characters drops both the token and the delimiter.
					text = text.Substring(token.Length + 1);
					return token;
				}
				builder.Append(current);
			}
			// No unquoted delimiter was found, so the whole remainder is returned and the text is
			// reset.
			text = Localization.StringTable.GetString3();
			return builder.ToString();
		}

		public string Remaining
		{
			get
			{
				return text;
			}
		}
	}

	public class StringUtil
	{
		/// <summary>
		/// Trims the text, then removes at most one marker string from the start and one from the
		/// end, each independently.
		/// </summary>
		public static string Unquote(string text)
		{
			text = text.Trim();
			if (text.StartsWith(Localization.StringTable.GetString364()))
			{
				text = text.Substring(1);
			}
			if (text.EndsWith(Localization.StringTable.GetString364()))
			{
				text = text.Substring(0, text.Length - 1);
			}
			return text;
		}

		/// <summary>
		/// Null input gives the default string. Otherwise the text is wrapped in the marker, and
		/// any marker inside it is first replaced with its escaped form.
		/// </summary>
		public static string Quote(string text)
		{
			if (text == null)
			{
				return Localization.StringTable.GetString3();
			}
			return Localization.StringTable.GetString364() + text.Replace(Localization.StringTable.GetString364(), Localization.StringTable.GetString479()) + Localization.StringTable.GetString364();
		}

		/// <summary>
		/// Quotes are kept in the pieces. For example, a,"b,c",d with ',' gives a, "b,c" and d. An
		/// empty input gives one empty piece.
		/// </summary>
		public static string[] SplitQuoted(string text, char separator)
		{
			System.Collections.ArrayList parts = new System.Collections.ArrayList();
			System.Text.StringBuilder builder = new System.Text.StringBuilder();
			bool inQuotes = false;
			string[] result;
			for (int i = 0; i < text.Length; i++)
			{
				char current = text[i];
				if (current == '"')
				{
					inQuotes = !inQuotes;
				}
				if (!inQuotes && current == separator)
				{
					parts.Add(builder.ToString());
					builder = new System.Text.StringBuilder();
				}
				else
				{
					builder.Append(current);
				}
			}
			parts.Add(builder.ToString());
			result = new string[parts.Count];
			for (int j = 0; j < parts.Count; j++)
			{
				result[j] = (string)parts[j];
			}
			return result;
		}

		/// <summary>
		/// For example, "x:y":z with ':' returns 5, the colon after the closing quote. Returns -1
		/// if every separator is inside quotes or there is none.
		/// </summary>
		public static int IndexOfUnquoted(string text, char separator)
		{
			bool inQuotes = false;
			for (int i = 0; i < text.Length; i++)
			{
				char current = text[i];
				if (current == '"')
				{
					inQuotes = !inQuotes;
				}
				if (!inQuotes && current == separator)
				{
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// A plain split with no quote handling. A trailing separator gives a final empty piece:
		/// "a,b," gives a, b and an empty string.
		/// </summary>
		public static string[] Split(string text, char separator)
		{
			System.Collections.ArrayList parts = new System.Collections.ArrayList();
			int start = 0;
			int length = text.Length;
			string[] result;
			for (int i = 0; i < length; i++)
			{
				if (text[i] == separator)
				{
					parts.Add(text.Substring(start, i - start));
					start = i + 1;
				}
			}
			if (start <= length)
			{
				parts.Add(text.Substring(start));
			}
			result = new string[parts.Count];
			parts.CopyTo(result, 0);
			return result;
		}
	}

	public class Setting : CardNode
	{
		private ValueList values;

		private string name = Localization.StringTable.GetString3();

		public Setting()
		: base(false)
		{
			values = new ValueList();
			// Setting the owner here links the list to this setting, so list edits trigger the
			// notification chain.
			values.Owner = this;
		}

		/// <summary>
		/// The name is the unquoted text before the first colon outside quotes. A second part is
		/// parsed as comma-separated addresses, and any further colon-separated parts are ignored.
		/// </summary>
		public static Setting Parse(string text)
		{
			Setting setting = new Setting();
			string[] parts = StringUtil.SplitQuoted(text, ':');
			if (parts.Length > -1)
			{
				setting.Name = StringUtil.Unquote(parts[0]);
			}
			if (parts.Length > 1)
			{
				setting.Values.AddParsed(parts[1]);
			}
			return setting;
		}

		internal void NotifyChanged()
		{
			if (Parent != null && Parent is ComponentCollection)
			{
				((ComponentCollection)Parent).NotifyOwner();
			}
		}

		/// <summary>
		/// Builds the name in quoted form, then the joined addresses, with fixed strings before and
		/// after the address list.
		/// </summary>
		public string Definition
		{
			get
			{
				return StringUtil.Quote(Name) + Localization.StringTable.GetString412() + Values.Join() + Localization.StringTable.GetString682();
			}
		}

		public string Name
		{
			get
			{
				return name;
			}
			set
			{
				name = value;
				NotifyChanged();
			}
		}

		public ValueList Values
		{
			get
			{
				return values;
			}
		}
	}

	public class ValueList : System.Collections.IEnumerable
	{
		private CardNode owner;

		private System.Collections.ArrayList items;

		public ValueList()
		{
			items = new System.Collections.ArrayList();
		}

		public void Add(NamedAddress address)
		{
			items.Add(address);
			NotifyOwner();
		}

		public void Insert(int index, NamedAddress address)
		{
			items.Insert(index, address);
			NotifyOwner();
		}

		public void RemoveAt(int index)
		{
			items.RemoveAt(index);
			NotifyOwner();
		}

		public void Remove(NamedAddress address)
		{
			items.Remove(address);
			NotifyOwner();
		}

		public void Clear()
		{
			items.Clear();
			NotifyOwner();
		}

		/// <summary>
		/// Items are appended directly instead of through Add, so parsing raises no change
		/// notifications.
		/// </summary>
		public void AddParsed(string text)
		{
			foreach (string item in StringUtil.SplitQuoted(text, ','))
			{
				items.Add(NamedAddress.Parse(item));
			}
		}

		/// <summary>
		/// Puts the separator between addresses only; for example, three items give A, sep, B, sep,
		/// C, with none after the last.
		/// </summary>
		public string Join()
		{
			string result = Localization.StringTable.GetString3();
			for (int i = 0; i < items.Count; i++)
			{
				if (i == items.Count - 1)
				{
					result += ((NamedAddress)items[i]).FormattedAddress;
				}
				else
				{
					result = result + ((NamedAddress)items[i]).FormattedAddress + Localization.StringTable.GetString413();
				}
			}
			return result;
		}

		/// <summary>
		/// Forwards only when the owner is a Setting; any other owner or no owner ends the chain
		/// here.
		/// </summary>
		internal void NotifyOwner()
		{
			if (owner != null && owner is Setting)
			{
				((Setting)owner).NotifyChanged();
			}
		}

		public System.Collections.IEnumerator GetEnumerator()
		{
			return items.GetEnumerator();
		}

		public NamedAddress this[int index]
		{
			get
			{
				return (NamedAddress)items[index];
			}
		}

		public int Count
		{
			get
			{
				return items.Count;
			}
		}

		internal CardNode Owner
		{
			get
			{
				return owner;
			}
			set
			{
				owner = value;
			}
		}
	}

	public class NameValuePair
	{
		private string name = Localization.StringTable.GetString3();

		private string value = Localization.StringTable.GetString3();

		public NameValuePair(string name, string value)
		{
			this.name = name;
			this.value = value;
		}

		public string Name
		{
			get
			{
				return name;
			}
		}

		public string Value
		{
			get
			{
				return value;
			}
		}
	}
}
