/*
 * Holds ten string values for one contact, including an address split into street, city, region,
 * postal code and country, through plain get/set properties with no validation; unassigned fields
 * stay null.
 */
namespace App.Mail
{
	public class ContactRecord
	{
		private string name;

		private string email;

		private string phone;

		private string company;

		private string street;

		private string city;

		private string region;

		private string postalCode;

		private string country;

		private string notes;

		public string Name {
			set {
				name = value;
			}
			get {
				return name;
			}
		}

		/// <summary>
		/// Email and Phone accept any string; no format check is made on assignment.
		/// </summary>
		public string Email {
			set {
				email = value;
			}
			get {
				return email;
			}
		}

		public string Phone {
			set {
				phone = value;
			}
			get {
				return phone;
			}
		}

		public string Company {
			set {
				company = value;
			}
			get {
				return company;
			}
		}

		public string Street {
			set {
				street = value;
			}
			get {
				return street;
			}
		}

		public string City {
			set {
				city = value;
			}
			get {
				return city;
			}
		}

		public string Region {
			set {
				region = value;
			}
			get {
				return region;
			}
		}

		/// <summary>
		/// PostalCode is a string, so leading zeros and letters survive unchanged.
		/// </summary>
		public string PostalCode {
			set {
				postalCode = value;
			}
			get {
				return postalCode;
			}
		}

		public string Country {
			set {
				country = value;
			}
			get {
				return country;
			}
		}

		public string Notes {
			set {
				notes = value;
			}
			get {
				return notes;
			}
		}
	}
}
