/*
 * Pairs an Aspose FolderInfo with its display name, its Gtk tree iterator, its parent row's
 * iterator and a nesting depth.
 */
namespace App.Mail
{
	using Aspose.Email.Storage.Pst;
	using Gtk;

	public class FolderEntry
	{
		private FolderInfo info;

		private string name;

		private Gtk.TreeIter iter;

		private Gtk.TreeIter parentIter;

		/// <summary>
		/// Depth is a plain int with no range check.
		/// </summary>
		private int depth;

		public FolderInfo Info {
			set {
				info = value;
			}
			get {
				return info;
			}
		}

		public string Name {
			set {
				name = value;
			}
			get {
				return name;
			}
		}

		public TreeIter Iter {
			set {
				iter = value;
			}
			get {
				return iter;
			}
		}

		public TreeIter ParentIter {
			set {
				parentIter = value;
			}
			get {
				return parentIter;
			}
		}

		public int Depth {
			set {
				depth = value;
			}
			get {
				return depth;
			}
		}
	}
}
