/*
 * Builds the activation dialog's widgets in code. Two rows, each a 110-pixel caption, an entry and
 * an empty trailing label, take the user name and a masked password. A left-aligned note sits
 * below them, all stacked in padded vertical boxes inside the dialog's VBox. The action area gets
 * a Cancel response button and a separate OK button whose Clicked event is wired to
 * OnActivateClicked once every widget exists. Captions and button labels go through
 * Catalog.GetString, so they show translated when the catalog has an entry and as the key text
 * otherwise.
 */
using Localization;
using Mono.Unix;

namespace App.Mail
{
	public partial class ActivationDialog
	{
		protected virtual void Build ()
		{
			WidgetInitializer.MarkInitialized (this);
			this.Title = Catalog.GetString (StringTable.GetString674 ());
			this.BorderWidth = 6;

			vbox5 = new Gtk.VBox ();
			vbox5.Spacing = 6;
			vbox5.BorderWidth = 6;
			vbox6 = new Gtk.VBox ();
			vbox6.Spacing = 6;
			hbox1 = new Gtk.HBox ();
			hbox1.Spacing = 6;
			label1 = new Gtk.Label ();
			label1.Name = StringTable.GetString675 ();
			// The 110-pixel width request is shared with label3, so both entries start at the same
			// x position whatever the caption lengths.
			label1.WidthRequest = 110;
			label1.Xalign = 0F;
			label1.LabelProp = Catalog.GetString (StringTable.GetString675 ());
			hbox1.Add (label1);
			// Packing options are set on the BoxChild after Add. Expand and Fill false keep the
			// caption at its requested width, while the entry, left at the Add defaults, takes the
			// spare width of the row.
			Gtk.Box.BoxChild w1 = (Gtk.Box.BoxChild)hbox1 [label1];
			w1.Position = 0;
			w1.Expand = false;
			w1.Fill = false;
			EntUserName = new Gtk.Entry ();
			EntUserName.CanFocus = true;
			EntUserName.IsEditable = true;
			hbox1.Add (EntUserName);
			Gtk.Box.BoxChild w2 = (Gtk.Box.BoxChild)hbox1 [EntUserName];
			w2.Position = 1;
			// label2 gets no text; it only takes the third slot of the row, as label4 does in the
			// password row.
			label2 = new Gtk.Label ();
			hbox1.Add (label2);
			Gtk.Box.BoxChild w3 = (Gtk.Box.BoxChild)hbox1 [label2];
			w3.Position = 2;
			w3.Expand = false;
			w3.Fill = false;
			vbox6.Add (hbox1);
			Gtk.Box.BoxChild w4 = (Gtk.Box.BoxChild)vbox6 [hbox1];
			w4.Position = 0;
			w4.Expand = false;
			w4.Fill = false;

			hbox2 = new Gtk.HBox ();
			hbox2.Spacing = 6;
			label3 = new Gtk.Label ();
			label3.Name = StringTable.GetString676 ();
			label3.WidthRequest = 110;
			label3.Xalign = 0F;
			label3.LabelProp = Catalog.GetString (StringTable.GetString676 ());
			hbox2.Add (label3);
			Gtk.Box.BoxChild w5 = (Gtk.Box.BoxChild)hbox2 [label3];
			w5.Position = 0;
			w5.Expand = false;
			w5.Fill = false;
			entPassword = new Gtk.Entry ();
			entPassword.CanFocus = true;
			entPassword.IsEditable = true;
			// With Visibility false the entry draws each typed character as InvisibleChar; Text
			// still returns what was typed.
			entPassword.Visibility = false;
			entPassword.InvisibleChar = '●';
			hbox2.Add (entPassword);
			Gtk.Box.BoxChild w6 = (Gtk.Box.BoxChild)hbox2 [entPassword];
			w6.Position = 1;
			label4 = new Gtk.Label ();
			hbox2.Add (label4);
			Gtk.Box.BoxChild w7 = (Gtk.Box.BoxChild)hbox2 [label4];
			w7.Position = 2;
			w7.Expand = false;
			w7.Fill = false;
			vbox6.Add (hbox2);
			Gtk.Box.BoxChild w8 = (Gtk.Box.BoxChild)vbox6 [hbox2];
			w8.Position = 1;
			w8.Expand = false;
			w8.Fill = false;
			vbox5.Add (vbox6);
			Gtk.Box.BoxChild w9 = (Gtk.Box.BoxChild)vbox5 [vbox6];
			w9.Position = 0;
			w9.Expand = false;
			w9.Fill = false;

			label5 = new Gtk.Label ();
			label5.Name = StringTable.GetString677 ();
			label5.Xalign = 0F;
			label5.LabelProp = Catalog.GetString (StringTable.GetString677 ());
			vbox5.Add (label5);
			Gtk.Box.BoxChild w10 = (Gtk.Box.BoxChild)vbox5 [label5];
			w10.Position = 1;
			w10.Expand = false;
			w10.Fill = false;
			this.VBox.Add (vbox5);
			Gtk.Box.BoxChild w11 = (Gtk.Box.BoxChild)this.VBox [vbox5];
			w11.Position = 0;

			button2 = new Gtk.Button ();
			button2.CanFocus = true;
			button2.Name = StringTable.GetString679 ();
			button2.UseUnderline = true;
			button2.Label = Catalog.GetString (StringTable.GetString679 ());
			// AddActionWidget ties button2 to the Cancel response, so a click emits Response with
			// ResponseType.Cancel, and Run returns that value.
			this.AddActionWidget (button2, Gtk.ResponseType.Cancel);
			// BtOk is no response button: its handler closes the dialog itself once activated.
			BtOk = new Gtk.Button ();
			BtOk.CanFocus = true;
			BtOk.Name = StringTable.GetString678 ();
			BtOk.UseUnderline = true;
			BtOk.Label = Catalog.GetString (StringTable.GetString678 ());
			this.ActionArea.Add (BtOk);
			Gtk.Box.BoxChild w12 = (Gtk.Box.BoxChild)this.ActionArea [BtOk];
			w12.Position = 1;
			w12.Expand = false;
			w12.Fill = false;
			// New Gtk widgets start hidden; ShowAll on the dialog's child makes everything built
			// above visible.
			if (this.Child != null) {
				this.Child.ShowAll ();
			}
			this.DefaultWidth = 400;
			this.DefaultHeight = 200;

			// The handler is attached last, so it can rely on every entry above existing.
			BtOk.Clicked += OnActivateClicked;
		}
	}
}
