/*
 * One row of a Gtk node tree, exposing name, author and date as columns 0, 1 and 2.
 */
namespace App.Mail
{
	using Gtk;

	[Gtk.TreeNode]
	public class TreeRow : Gtk.TreeNode
	{
		private string author;

		private string date;

		[Gtk.TreeNodeValue(Column = 0)]
		public string Name;

		/// <summary>
		/// Author and date are fixed at construction; only Name is a public field that can change
		/// later.
		/// </summary>
		public TreeRow(string name, string author, string date) {
			this.Name = name;
			this.author = author;
			this.date = date;
		}

		[Gtk.TreeNodeValue(Column = 1)]
		public string Author {
			get {
				return this.author;
			}
		}

		[Gtk.TreeNodeValue(Column = 2)]
		public string Date {
			get {
				return this.date;
			}
		}
	}
}
