using System;
using System.Collections;

using Localization;

namespace App.Mail
{
	/// <summary>
	/// Represents content line value with its parameters.
	/// </summary>
	public class PropertyValue
	{
		private ContentLine m_pOwner;
		private PropertyMap m_pParameters;

		/// <summary>
		/// Default constructor.
		/// </summary>
		/// <param name="owner">Content line which value to represent.</param>
		public PropertyValue(ContentLine owner)
		{
			m_pOwner = owner;
			m_pParameters = new PropertyMap(this);
		}

		/// <summary>
		/// Parses parameters from owner line value.
		/// </summary>
		/// <returns>Returns parameters, names in lower case.</returns>
		internal Hashtable ParseParameters()
		{
			string[] parts = StringUtil.SplitQuoted(m_pOwner.Value,';');
			Hashtable retVal = new Hashtable();
			// Part 0 is the primary value. For duplicate names the first occurrence wins, and a
			// name with no '=' maps to an empty string.
			for(int i=1;i<parts.Length;i++){
				string[] nameValue = parts[i].Trim().Split(new char[]{'='},2);
				if(!retVal.ContainsKey(nameValue[0].ToLower())){
					if(nameValue.Length == 2){
						nameValue[1] = StringUtil.Unquote(nameValue[1]);
						retVal.Add(nameValue[0].ToLower(),nameValue[1]);
					}
					else{
						retVal.Add(nameValue[0].ToLower(),StringTable.GetString3());
					}
				}
			}

			return retVal;
		}

		/// <summary>
		/// Stores value and parameters to owner line.
		/// </summary>
		/// <param name="value">Primary value.</param>
		/// <param name="parameters">Parameters.</param>
		internal void ApplyParameters(string value,Hashtable parameters)
		{
			string retVal = value;
			foreach(DictionaryEntry entry in parameters){
				retVal = retVal + StringTable.GetString472() + entry.Key + StringTable.GetString473() + entry.Value + StringTable.GetString364();
			}
			m_pOwner.Value = retVal;
		}

		#region Properties Implementation

		/// <summary>
		/// Gets owner line name.
		/// </summary>
		public string Name
		{
			get{ return m_pOwner.Name; }
		}

		/// <summary>
		/// Gets or sets value without parameters.
		/// </summary>
		public string PrimaryValue
		{
			get{ return StringUtil.SplitQuoted(m_pOwner.Value,';')[0]; }

			// Parameters are parsed before the value is replaced, so setting the primary value
			// keeps the existing parameters.
			set{ ApplyParameters(value,ParseParameters()); }
		}

		/// <summary>
		/// Gets parameters.
		/// </summary>
		public PropertyMap Parameters
		{
			get{ return m_pParameters; }
		}

		#endregion

	}
}
