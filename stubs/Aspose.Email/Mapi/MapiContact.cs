// Stand-in for Aspose.Email's MapiContact and its property sets (with ContactSaveFormat): a
// contact item of the XML store. Its groups are child elements of the <item> named after the
// members below (NameInfo, ProfessionalInfo, PersonalInfo, Telephones, HomeAddress, WorkAddress,
// OtherAddress, Email1-3, HomeFax, BusinessFax), whose attributes name the fields. Save writes a
// vCard 3.0 file.
namespace Aspose.Email.Mapi
{
	using System.IO;
	using System.Text;
	using System.Xml.Linq;

	/// <summary>
	/// This stub's enum has only VCard; Aspose.Email's ContactSaveFormat also offers Msg.
	/// </summary>
	public enum ContactSaveFormat
	{
		VCard
	}

	public class MapiContactNamePropertySet
	{
		public string DisplayName { get; set; }
		public string GivenName { get; set; }
		public string MiddleName { get; set; }
		public string Surname { get; set; }
		public string Initials { get; set; }
		public string Nickname { get; set; }
	}

	public class MapiContactProfessionalPropertySet
	{
		public string CompanyName { get; set; }
		public string DepartmentName { get; set; }
		public string ManagerName { get; set; }
		public string OfficeLocation { get; set; }
		public string Profession { get; set; }
		public string Title { get; set; }
		public string Assistant { get; set; }
	}

	public class MapiContactPersonalInfoPropertySet
	{
		public string BusinessHomePage { get; set; }
		public string SpouseName { get; set; }
	}

	public class MapiContactPhysicalAddress
	{
		public string Address { get; set; }
		public string Street { get; set; }
		public string City { get; set; }
		public string StateOrProvince { get; set; }
		public string PostalCode { get; set; }
		public string Country { get; set; }
		public string CountryCode { get; set; }
	}

	public class MapiContactPhysicalAddressPropertySet
	{
		public MapiContactPhysicalAddress HomeAddress { get; } = new MapiContactPhysicalAddress ();
		public MapiContactPhysicalAddress WorkAddress { get; } = new MapiContactPhysicalAddress ();
		public MapiContactPhysicalAddress OtherAddress { get; } = new MapiContactPhysicalAddress ();
	}

	public class MapiContactElectronicAddress
	{
		public string DisplayName { get; set; }
		public string EmailAddress { get; set; }
		public string FaxNumber { get; set; }
	}

	public class MapiContactElectronicAddressPropertySet
	{
		public MapiContactElectronicAddress Email1 { get; } = new MapiContactElectronicAddress ();
		public MapiContactElectronicAddress Email2 { get; } = new MapiContactElectronicAddress ();
		public MapiContactElectronicAddress Email3 { get; } = new MapiContactElectronicAddress ();
		public MapiContactElectronicAddress HomeFax { get; } = new MapiContactElectronicAddress ();
		public MapiContactElectronicAddress BusinessFax { get; } = new MapiContactElectronicAddress ();
	}

	public class MapiContactTelephonePropertySet
	{
		public string AssistantTelephoneNumber { get; set; }
		public string Business2TelephoneNumber { get; set; }
		public string BusinessTelephoneNumber { get; set; }
		public string CallbackTelephoneNumber { get; set; }
		public string CarTelephoneNumber { get; set; }
		public string CompanyMainTelephoneNumber { get; set; }
		public string Home2TelephoneNumber { get; set; }
		public string HomeTelephoneNumber { get; set; }
		public string IsdnNumber { get; set; }
		public string MobileTelephoneNumber { get; set; }
		public string OtherTelephoneNumber { get; set; }
		public string PagerTelephoneNumber { get; set; }
		public string PrimaryTelephoneNumber { get; set; }
		public string RadioTelephoneNumber { get; set; }
		public string TelexNumber { get; set; }
		public string TtyTddPhoneNumber { get; set; }
	}

	public class MapiContact : IMapiMessageItem
	{
		public MapiContact ()
		{
		}

		internal MapiContact (XElement item)
		{
			Body = Item.Text (item, "body");
			foreach (XElement group in item.Elements ()) {
				string name = group.Name.LocalName;
				object target = typeof (MapiContact).GetProperty (name)?.GetValue (this)
					?? typeof (MapiContactPhysicalAddressPropertySet).GetProperty (name)?.GetValue (PhysicalAddresses)
					?? typeof (MapiContactElectronicAddressPropertySet).GetProperty (name)?.GetValue (ElectronicAddresses);
				if (target == null || target is string)
					continue;
				foreach (XAttribute field in group.Attributes ())
					target.GetType ().GetProperty (field.Name.LocalName)?.SetValue (target, field.Value);
			}
		}

		public MapiContactNamePropertySet NameInfo { get; } = new MapiContactNamePropertySet ();
		public MapiContactProfessionalPropertySet ProfessionalInfo { get; } = new MapiContactProfessionalPropertySet ();
		public MapiContactPersonalInfoPropertySet PersonalInfo { get; } = new MapiContactPersonalInfoPropertySet ();
		public MapiContactPhysicalAddressPropertySet PhysicalAddresses { get; } = new MapiContactPhysicalAddressPropertySet ();
		public MapiContactElectronicAddressPropertySet ElectronicAddresses { get; } = new MapiContactElectronicAddressPropertySet ();
		public MapiContactTelephonePropertySet Telephones { get; } = new MapiContactTelephonePropertySet ();
		public string Body { get; set; }

		/// <summary>
		/// The format argument is not read and a vCard is always written, whereas Aspose.Email's
		/// Save writes whichever format is asked for.
		/// </summary>
		public void Save (string path, ContactSaveFormat format)
		{
			var card = new ContentLines ();
			card.Add ("BEGIN", "VCARD");
			card.Add ("VERSION", "3.0");
			MapiContactNamePropertySet n = NameInfo;
			string full = n.DisplayName;
			if (string.IsNullOrEmpty (full))
				full = string.Join (" ", new[] { n.GivenName, n.MiddleName, n.Surname }).Trim ().Replace ("  ", " ");
			card.Add ("FN", ContentLines.Escape (full));
			card.Add ("N", ContentLines.Escape (n.Surname) + ";" + ContentLines.Escape (n.GivenName) + ";" + ContentLines.Escape (n.MiddleName) + ";;");
			card.AddText ("NICKNAME", n.Nickname);
			MapiContactProfessionalPropertySet p = ProfessionalInfo;
			if (!string.IsNullOrEmpty (p.CompanyName) || !string.IsNullOrEmpty (p.DepartmentName))
				card.Add ("ORG", ContentLines.Escape (p.CompanyName) + ";" + ContentLines.Escape (p.DepartmentName));
			card.AddText ("TITLE", p.Title);
			card.AddText ("ROLE", p.Profession);
			Address (card, "HOME", PhysicalAddresses.HomeAddress);
			Address (card, "WORK", PhysicalAddresses.WorkAddress);
			Address (card, "POSTAL", PhysicalAddresses.OtherAddress);
			MapiContactElectronicAddressPropertySet e = ElectronicAddresses;
			card.AddText ("EMAIL;TYPE=INTERNET,PREF", e.Email1.EmailAddress);
			card.AddText ("EMAIL;TYPE=INTERNET", e.Email2.EmailAddress);
			card.AddText ("EMAIL;TYPE=INTERNET", e.Email3.EmailAddress);
			MapiContactTelephonePropertySet t = Telephones;
			card.AddText ("TEL;TYPE=PREF", t.PrimaryTelephoneNumber);
			card.AddText ("TEL;TYPE=WORK,VOICE", t.BusinessTelephoneNumber);
			card.AddText ("TEL;TYPE=WORK,VOICE", t.Business2TelephoneNumber);
			card.AddText ("TEL;TYPE=WORK,VOICE", t.CompanyMainTelephoneNumber);
			card.AddText ("TEL;TYPE=HOME,VOICE", t.HomeTelephoneNumber);
			card.AddText ("TEL;TYPE=HOME,VOICE", t.Home2TelephoneNumber);
			card.AddText ("TEL;TYPE=CELL", t.MobileTelephoneNumber);
			card.AddText ("TEL;TYPE=CAR", t.CarTelephoneNumber);
			card.AddText ("TEL;TYPE=PAGER", t.PagerTelephoneNumber);
			card.AddText ("TEL;TYPE=ISDN", t.IsdnNumber);
			card.AddText ("TEL;TYPE=VOICE", t.OtherTelephoneNumber);
			card.AddText ("TEL;TYPE=VOICE", t.AssistantTelephoneNumber);
			card.AddText ("TEL;TYPE=VOICE", t.CallbackTelephoneNumber);
			card.AddText ("TEL;TYPE=VOICE", t.RadioTelephoneNumber);
			card.AddText ("TEL;TYPE=TEXTPHONE", t.TtyTddPhoneNumber);
			card.AddText ("TEL;TYPE=HOME,FAX", e.HomeFax.FaxNumber);
			card.AddText ("TEL;TYPE=WORK,FAX", e.BusinessFax.FaxNumber);
			card.AddText ("URL", PersonalInfo.BusinessHomePage);
			card.AddText ("NOTE", Body);
			card.Add ("END", "VCARD");
			File.WriteAllText (path, card.ToString (), new UTF8Encoding (false));
		}

		static void Address (ContentLines card, string type, MapiContactPhysicalAddress a)
		{
			string street = string.IsNullOrEmpty (a.Street) ? a.Address : a.Street;
			string country = string.IsNullOrEmpty (a.Country) ? a.CountryCode : a.Country;
			string value = ";;" + ContentLines.Escape (street) + ";" + ContentLines.Escape (a.City) + ";" + ContentLines.Escape (a.StateOrProvince) + ";" + ContentLines.Escape (a.PostalCode) + ";" + ContentLines.Escape (country);
			if (value != ";;;;;;")
				card.Add ("ADR;TYPE=" + type, value);
		}
	}
}
