using System;

using Localization;

namespace App.Mail
{
	/// <summary>
	/// Represents content line (name and value).
	/// </summary>
	public class ContentLine 
	{
		private string m_Name  = StringTable.GetString3();
		private string m_Value = StringTable.GetString3();

		/// <summary>
		/// Default constructor.
		/// </summary>
		public ContentLine(){}

		/// <summary>
		/// Default constructor.
		/// </summary>
		/// <param name="name">Line name.</param>
		/// <param name="value">Line value.</param>
		public ContentLine(string name,string value)
		{
			Name = name;
			Value = value;
		}

		#region Properties Implementation

		/// <summary>
		/// Gets or sets line name.
		/// </summary>
		/// <exception cref="Exception">Is raised when empty or invalid name is passed.</exception>
		public string Name
		{
			get{ return m_Name; }

			set{
				//Name can't be empty
				if(value == StringTable.GetString3()){
					throw new Exception(StringTable.GetString414());
				}
				if(!value.EndsWith(StringTable.GetString412())){
					value += StringTable.GetString412();
				}
				//Check if valid token
				string paramName = value.Substring(0,value.Length-1);
				for(int i=0;i<paramName.Length;i++){
					char c = paramName[i];
					if(c < 33 || c > 126){
						throw new Exception(StringTable.GetString415() + value + StringTable.GetString416());
					}
				}

				m_Name = value;
			}
		}

		/// <summary>
		/// Gets or sets line value.
		/// </summary>
		public string Value
		{
			get{ return m_Value; }

			set{
				m_Value = value;
			}
		}

		#endregion

	}

}
