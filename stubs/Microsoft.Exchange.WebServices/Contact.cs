// Stand-in for the contact item of the Exchange Web Services client
// (Microsoft.Exchange.WebServices.Data); Save is Item's (see Item.cs). The address, e-mail and
// phone dictionaries are kept as <Entry Key="..."> elements, each entry with the fields set on it.
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Microsoft.Exchange.WebServices.Data
{
	public enum FileAsMapping
	{
		SurnameCommaGivenName
	}

	public enum PhysicalAddressKey
	{
		Business,
		Home,
		Other
	}

	public enum EmailAddressKey
	{
		EmailAddress1,
		EmailAddress2,
		EmailAddress3
	}

	public enum PhoneNumberKey
	{
		AssistantPhone,
		BusinessFax,
		BusinessPhone,
		BusinessPhone2,
		Callback,
		CarPhone,
		CompanyMainPhone,
		HomeFax,
		HomePhone,
		HomePhone2,
		Isdn,
		MobilePhone,
		OtherTelephone,
		Pager,
		PrimaryPhone,
		RadioPhone,
		Telex,
		TtyTddPhone
	}

	public sealed class PhysicalAddressEntry
	{
		public string Street { get; set; }

		public string City { get; set; }

		public string State { get; set; }

		public string PostalCode { get; set; }

		public string CountryOrRegion { get; set; }

		internal IEnumerable<XElement> ToXml ()
		{
			return new[] {
				new XElement ("Street", Street), new XElement ("City", City), new XElement ("State", State),
				new XElement ("PostalCode", PostalCode), new XElement ("CountryOrRegion", CountryOrRegion)
			}.Where (e => !e.IsEmpty);
		}
	}

	public sealed class EmailAddress
	{
		public string Name { get; set; }

		public string Address { get; set; }

		internal IEnumerable<XElement> ToXml ()
		{
			return new[] { new XElement ("Name", Name), new XElement ("Address", Address) }.Where (e => !e.IsEmpty);
		}
	}

	public abstract class DictionaryProperty<TKey, TEntry> : IXmlField
	{
		readonly List<KeyValuePair<TKey, TEntry>> entries = new List<KeyValuePair<TKey, TEntry>> ();

		public TEntry this [TKey key] {
			get => entries.FirstOrDefault (e => e.Key.Equals (key)).Value;
			set {
				entries.RemoveAll (e => e.Key.Equals (key));
				entries.Add (new KeyValuePair<TKey, TEntry> (key, value));
			}
		}

		internal abstract object EntryXml (TEntry entry);

		XElement IXmlField.ToXml (string name)
		{
			return entries.Count == 0 ? null : new XElement (name,
				entries.Select (e => new XElement ("Entry", new XAttribute ("Key", e.Key), EntryXml (e.Value))));
		}
	}

	public sealed class PhysicalAddressDictionary : DictionaryProperty<PhysicalAddressKey, PhysicalAddressEntry>
	{
		internal override object EntryXml (PhysicalAddressEntry entry) => entry?.ToXml ();
	}

	public sealed class EmailAddressDictionary : DictionaryProperty<EmailAddressKey, EmailAddress>
	{
		internal override object EntryXml (EmailAddress entry) => entry?.ToXml ();
	}

	public sealed class PhoneNumberDictionary : DictionaryProperty<PhoneNumberKey, string>
	{
		internal override object EntryXml (string entry) => entry;
	}

	public class Contact : Item
	{
		public Contact (ExchangeService service) : base (service)
		{
			Set (nameof (PhysicalAddresses), new PhysicalAddressDictionary ());
			Set (nameof (EmailAddresses), new EmailAddressDictionary ());
			Set (nameof (PhoneNumbers), new PhoneNumberDictionary ());
		}

		public string DisplayName { get => (string) Get (nameof (DisplayName)); set => Set (nameof (DisplayName), value); }

		public string GivenName { get => (string) Get (nameof (GivenName)); set => Set (nameof (GivenName), value); }

		public string MiddleName { get => (string) Get (nameof (MiddleName)); set => Set (nameof (MiddleName), value); }

		public string Surname { get => (string) Get (nameof (Surname)); set => Set (nameof (Surname), value); }

		public string Initials { get => (string) Get (nameof (Initials)); set => Set (nameof (Initials), value); }

		public string NickName { get => (string) Get (nameof (NickName)); set => Set (nameof (NickName), value); }

		public FileAsMapping FileAsMapping { get => (FileAsMapping) (Get (nameof (FileAsMapping)) ?? default (FileAsMapping)); set => Set (nameof (FileAsMapping), value); }

		public string CompanyName { get => (string) Get (nameof (CompanyName)); set => Set (nameof (CompanyName), value); }

		public string Department { get => (string) Get (nameof (Department)); set => Set (nameof (Department), value); }

		public string Manager { get => (string) Get (nameof (Manager)); set => Set (nameof (Manager), value); }

		public string OfficeLocation { get => (string) Get (nameof (OfficeLocation)); set => Set (nameof (OfficeLocation), value); }

		public string Profession { get => (string) Get (nameof (Profession)); set => Set (nameof (Profession), value); }

		public string JobTitle { get => (string) Get (nameof (JobTitle)); set => Set (nameof (JobTitle), value); }

		public string AssistantName { get => (string) Get (nameof (AssistantName)); set => Set (nameof (AssistantName), value); }

		public string BusinessHomePage { get => (string) Get (nameof (BusinessHomePage)); set => Set (nameof (BusinessHomePage), value); }

		public string SpouseName { get => (string) Get (nameof (SpouseName)); set => Set (nameof (SpouseName), value); }

		public PhysicalAddressDictionary PhysicalAddresses => (PhysicalAddressDictionary) Get (nameof (PhysicalAddresses));

		public EmailAddressDictionary EmailAddresses => (EmailAddressDictionary) Get (nameof (EmailAddresses));

		public PhoneNumberDictionary PhoneNumbers => (PhoneNumberDictionary) Get (nameof (PhoneNumbers));
	}
}
