/*
 * Holds ten independent string values for one book record behind plain get/set properties; nothing
 * validates, trims or links them, and each stays null until assigned.
 */
namespace App.Mail
{
	using Aspose.Email.Storage.Pst;

	public class BookRecord
	{
		private string title;

		private string subtitle;

		private string author;

		private string publisher;

		private string year;

		private string isbn;

		private string language;

		private string genre;

		private string summary;

		private string keywords;

		public string Title {
			set {
				title = value;
			}
			get {
				return title;
			}
		}

		public string Subtitle {
			set {
				subtitle = value;
			}
			get {
				return subtitle;
			}
		}

		public string Author {
			set {
				author = value;
			}
			get {
				return author;
			}
		}

		public string Publisher {
			set {
				publisher = value;
			}
			get {
				return publisher;
			}
		}

		/// <summary>
		/// Year is kept as a string, so any text is accepted and nothing checks that it is numeric
		/// or compares it as a number.
		/// </summary>
		public string Year {
			set {
				year = value;
			}
			get {
				return year;
			}
		}

		public string Isbn {
			set {
				isbn = value;
			}
			get {
				return isbn;
			}
		}

		public string Language {
			set {
				language = value;
			}
			get {
				return language;
			}
		}

		public string Genre {
			set {
				genre = value;
			}
			get {
				return genre;
			}
		}

		public string Summary {
			set {
				summary = value;
			}
			get {
				return summary;
			}
		}

		/// <summary>
		/// Keywords is one string; no splitting or parsing into separate terms happens here.
		/// </summary>
		public string Keywords {
			set {
				keywords = value;
			}
			get {
				return keywords;
			}
		}
	}
}
