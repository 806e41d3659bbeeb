using System;

using Localization;

namespace App.Mail
{
	/// <summary>
	/// Provides address with display name.
	/// </summary>
	public class NamedAddress : CardNode
	{
		private string m_DisplayName = StringTable.GetString3();
		private string m_Address = StringTable.GetString3();

		/// <summary>
		/// Default constructor
		/// </summary>
		public NamedAddress() : base(true){}

		/// <summary>
		/// Default constructor
		/// </summary>
		/// <param name="address">Address.</param>
		public NamedAddress(string address) : base(true)
		{			
			m_Address = address;
		}

		/// <summary>
		/// Default constructor
		/// </summary>
		/// <param name="displayName">Display name.</param>
		/// <param name="address">Address.</param>
		public NamedAddress(string displayName,string address) : base(true)
		{
			m_DisplayName = displayName;
			m_Address = address;
		}

		/// <summary>
		/// Parses address from address string.
		/// </summary>
		/// <param name="text">Address string.</param>
		/// <returns>Returns address.</returns>
		public static NamedAddress Parse(string text)
		{			
			text = text.Trim();

            string displayName = StringTable.GetString3();
			string address = text;
			if(text.IndexOf(StringTable.GetString262()) > -1 && text.IndexOf(StringTable.GetString264()) > -1){
				displayName = StringUtil.Unquote(text.Substring(0,text.IndexOf(StringTable.GetString262())));					
				
                // Assumes the closing delimiter is the last character; any trailing text is cut
                // one character short instead.
                address = text.Substring(text.IndexOf(StringTable.GetString262())+1,text.Length-text.IndexOf(StringTable.GetString262())-2);
            }
			else{								
				if(text.StartsWith(StringTable.GetString364())){
                    int closeBraket = text.IndexOf(StringTable.GetString364());
					if(closeBraket > -1 && text.LastIndexOf(StringTable.GetString364()) > closeBraket){
						displayName = text.Substring(closeBraket+1,text.LastIndexOf(StringTable.GetString364()) - closeBraket-1).Trim();
					}
					address = text.Substring((text.LastIndexOf(StringTable.GetString364())+1)).Trim();
				}
				address = address.Replace(StringTable.GetString262(),StringTable.GetString3()).Replace(StringTable.GetString264(),StringTable.GetString3()).Trim();				
			}
            return new NamedAddress(displayName,address);
		}		

		/// <summary>
		/// Does nothing when the item is not held in a collection.
		/// </summary>
		internal void NotifyParent()
		{
			if(Parent != null){
				if(Parent is ComponentCollection){
					((ComponentCollection)Parent).NotifyOwner();
				}
				else if(Parent is ValueList){
					((ValueList)Parent).NotifyOwner();
				}				
			}
		}
		
		/// <summary>
		/// Gets address string
		/// </summary>
		public string FormattedAddress
		{
			get{
	            string retVal = StringTable.GetString3();
				// The display name is quoted only when it is non-empty, so a bare address renders
				// as just the delimited address.
				if(DisplayName != StringTable.GetString3()){
					retVal += StringUtil.Quote(DisplayName) + StringTable.GetString60();
				}
				retVal += StringTable.GetString262() + Address + StringTable.GetString264();

				return retVal;
			}
		}		

		/// <summary>
		/// Gets or sets display name.
		/// </summary>
		public string DisplayName
		{
			get{ return m_DisplayName; }
			set{ m_DisplayName = value;NotifyParent(); }
		}

		/// <summary>
		/// Gets or sets address.
		/// </summary>
		/// <exception cref="Exception">Is raised when address isn't ASCII.</exception>
		public string Address
		{
			get{ return m_Address; }
			set{				
				// The address must be ASCII; the constructors and Parse assign the field directly
				// and skip this check.
				if(!EncodingHelper.IsAscii(value)){
					throw new Exception(StringTable.GetString681());
				}

				m_Address = value;
				NotifyParent();
			}
		}

		/// <summary>
		/// Gets local part of address.
		/// </summary>
		public string LocalPart
		{
			get{
				// Splits at the first occurrence of the separator. With no separator, the whole
				// address is the local part and Domain returns an empty string.
				if(Address.IndexOf(StringTable.GetString465()) > -1){
					return Address.Substring(0,Address.IndexOf(StringTable.GetString465()));
				}
				return Address;
			}
		}

		/// <summary>
		/// Gets domain part of address.
		/// </summary>
		public string Domain
		{
			get{
				if(Address.IndexOf(StringTable.GetString465()) != -1){
					return Address.Substring(Address.IndexOf(StringTable.GetString465())+1);
				}
				return StringTable.GetString3();
			}
		}
	}
}
