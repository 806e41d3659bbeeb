/*
 * Builds the settings dialog's widgets in code: a heading label, a row of two labels, the
 * RdExchange/RdIcloud radio pair, then rows for EntIcloud, the comboVer combo, a user name and a
 * masked password. Each of these rows is a 110-pixel caption and an expanding field, packed at
 * positions 0 to 7 of vbox5 inside the padded vbox4, with LbInfoAcc below. The action area holds a
 * Cancel response button and an OK button that emits no response. Toggled handlers for both radio
 * buttons and OK's Clicked handler are attached only at the end, after every widget they may touch
 * has been created.
 */
using Localization;
using Mono.Unix;

namespace App.Mail
{
	public partial class ExchangeSettingsDialog
	{
		protected virtual void Build ()
		{
			WidgetInitializer.MarkInitialized (this);
			this.Title = Catalog.GetString (StringTable.GetString606 ());
			this.BorderWidth = 6;

			vbox4 = new Gtk.VBox ();
			vbox4.Spacing = 6;
			vbox4.BorderWidth = 6;
			vbox5 = new Gtk.VBox ();
			vbox5.Spacing = 6;
			label25 = new Gtk.Label ();
			label25.Name = StringTable.GetString607 ();
			label25.Xalign = 0F;
			label25.LabelProp = Catalog.GetString (StringTable.GetString607 ());
			vbox5.Add (label25);
			// Each BoxChild gets Expand and Fill false so the row keeps its natural height; extra
			// vertical space when the dialog is enlarged stays empty below the last row.
			Gtk.Box.BoxChild w1 = (Gtk.Box.BoxChild)vbox5 [label25];
			w1.Position = 0;
			w1.Expand = false;
			w1.Fill = false;

			hbox13 = new Gtk.HBox ();
			hbox13.Spacing = 6;
			label26 = new Gtk.Label ();
			label26.Name = StringTable.GetString608 ();
			label26.Xalign = 0F;
			label26.LabelProp = Catalog.GetString (StringTable.GetString608 ());
			hbox13.Add (label26);
			Gtk.Box.BoxChild w2 = (Gtk.Box.BoxChild)hbox13 [label26];
			w2.Position = 0;
			w2.Expand = false;
			w2.Fill = false;
			label27 = new Gtk.Label ();
			label27.Name = StringTable.GetString609 ();
			label27.Xalign = 0F;
			label27.LabelProp = Catalog.GetString (StringTable.GetString609 ());
			hbox13.Add (label27);
			Gtk.Box.BoxChild w3 = (Gtk.Box.BoxChild)hbox13 [label27];
			w3.Position = 1;
			w3.Expand = false;
			w3.Fill = false;
			vbox5.Add (hbox13);
			Gtk.Box.BoxChild w4 = (Gtk.Box.BoxChild)vbox5 [hbox13];
			w4.Position = 1;
			w4.Expand = false;
			w4.Fill = false;

			RdExchange = new Gtk.RadioButton (Catalog.GetString (StringTable.GetString610 ()));
			RdExchange.CanFocus = true;
			RdExchange.Name = StringTable.GetString610 ();
			// Active is set before any handler is attached, so no Toggled handler runs for this
			// initial state.
			RdExchange.Active = true;
			RdExchange.DrawIndicator = true;
			RdExchange.UseUnderline = true;
			vbox5.Add (RdExchange);
			Gtk.Box.BoxChild w5 = (Gtk.Box.BoxChild)vbox5 [RdExchange];
			w5.Position = 2;
			w5.Expand = false;
			w5.Fill = false;
			// Passing RdExchange puts RdIcloud in the same group, so only one of the two is active
			// at a time. Switching emits Toggled on the button turning off as well as on the one
			// turning on.
			RdIcloud = new Gtk.RadioButton (RdExchange, Catalog.GetString (StringTable.GetString611 ()));
			RdIcloud.CanFocus = true;
			RdIcloud.Name = StringTable.GetString611 ();
			RdIcloud.DrawIndicator = true;
			RdIcloud.UseUnderline = true;
			vbox5.Add (RdIcloud);
			Gtk.Box.BoxChild w6 = (Gtk.Box.BoxChild)vbox5 [RdIcloud];
			w6.Position = 3;
			w6.Expand = false;
			w6.Fill = false;

			hbox1 = new Gtk.HBox ();
			hbox1.Name = StringTable.GetString612 ();
			hbox1.Spacing = 6;
			label1 = new Gtk.Label ();
			label1.Name = StringTable.GetString613 ();
			// The same 110-pixel width is requested for label36, label2 and label3, so the fields
			// of all four rows line up; label26 and label27 have no width request.
			label1.WidthRequest = 110;
			label1.Xalign = 0F;
			label1.LabelProp = Catalog.GetString (StringTable.GetString613 ());
			hbox1.Add (label1);
			Gtk.Box.BoxChild w7 = (Gtk.Box.BoxChild)hbox1 [label1];
			w7.Position = 0;
			w7.Expand = false;
			w7.Fill = false;
			EntIcloud = new Gtk.Entry ();
			EntIcloud.CanFocus = true;
			EntIcloud.Name = StringTable.GetString614 ();
			EntIcloud.IsEditable = true;
			hbox1.Add (EntIcloud);
			// The entry keeps the Add defaults (expand and fill) so it takes the rest of the row.
			Gtk.Box.BoxChild w8 = (Gtk.Box.BoxChild)hbox1 [EntIcloud];
			w8.Position = 1;
			vbox5.Add (hbox1);
			Gtk.Box.BoxChild w9 = (Gtk.Box.BoxChild)vbox5 [hbox1];
			w9.Position = 4;
			w9.Expand = false;
			w9.Fill = false;

			hbox14 = new Gtk.HBox ();
			hbox14.Name = StringTable.GetString615 ();
			hbox14.Spacing = 6;
			label36 = new Gtk.Label ();
			label36.Name = StringTable.GetString616 ();
			label36.WidthRequest = 110;
			label36.Xalign = 0F;
			label36.LabelProp = Catalog.GetString (StringTable.GetString616 ());
			hbox14.Add (label36);
			Gtk.Box.BoxChild w10 = (Gtk.Box.BoxChild)hbox14 [label36];
			w10.Position = 0;
			w10.Expand = false;
			w10.Fill = false;
			// The items are the very entries ExVersionOption compares the active text with.
			comboVer = Gtk.ComboBox.NewText ();
			comboVer.AppendText (StringTable.GetString599 ());
			comboVer.AppendText (StringTable.GetString600 ());
			comboVer.AppendText (StringTable.GetString601 ());
			comboVer.AppendText (StringTable.GetString602 ());
			comboVer.AppendText (StringTable.GetString603 ());
			comboVer.AppendText (StringTable.GetString604 ());
			comboVer.Name = StringTable.GetString617 ();
			hbox14.Add (comboVer);
			Gtk.Box.BoxChild w11 = (Gtk.Box.BoxChild)hbox14 [comboVer];
			w11.Position = 1;
			vbox5.Add (hbox14);
			Gtk.Box.BoxChild w12 = (Gtk.Box.BoxChild)vbox5 [hbox14];
			w12.Position = 5;
			w12.Expand = false;
			w12.Fill = false;

			hbox2 = new Gtk.HBox ();
			hbox2.Spacing = 6;
			label2 = new Gtk.Label ();
			label2.Name = StringTable.GetString618 ();
			label2.WidthRequest = 110;
			label2.Xalign = 0F;
			label2.LabelProp = Catalog.GetString (StringTable.GetString618 ());
			hbox2.Add (label2);
			Gtk.Box.BoxChild w13 = (Gtk.Box.BoxChild)hbox2 [label2];
			w13.Position = 0;
			w13.Expand = false;
			w13.Fill = false;
			EntUsername = new Gtk.Entry ();
			EntUsername.CanFocus = true;
			EntUsername.Name = StringTable.GetString619 ();
			EntUsername.IsEditable = true;
			hbox2.Add (EntUsername);
			Gtk.Box.BoxChild w14 = (Gtk.Box.BoxChild)hbox2 [EntUsername];
			w14.Position = 1;
			vbox5.Add (hbox2);
			Gtk.Box.BoxChild w15 = (Gtk.Box.BoxChild)vbox5 [hbox2];
			w15.Position = 6;
			w15.Expand = false;
			w15.Fill = false;

			hbox3 = new Gtk.HBox ();
			hbox3.Spacing = 6;
			label3 = new Gtk.Label ();
			label3.Name = StringTable.GetString620 ();
			label3.WidthRequest = 110;
			label3.Xalign = 0F;
			label3.LabelProp = Catalog.GetString (StringTable.GetString620 ());
			hbox3.Add (label3);
			Gtk.Box.BoxChild w16 = (Gtk.Box.BoxChild)hbox3 [label3];
			w16.Position = 0;
			w16.Expand = false;
			w16.Fill = false;
			EntPass = new Gtk.Entry ();
			EntPass.CanFocus = true;
			EntPass.Name = StringTable.GetString621 ();
			EntPass.IsEditable = true;
			// With Visibility false each character is drawn as InvisibleChar, while Text keeps the
			// typed password.
			EntPass.Visibility = false;
			EntPass.InvisibleChar = '●';
			hbox3.Add (EntPass);
			Gtk.Box.BoxChild w17 = (Gtk.Box.BoxChild)hbox3 [EntPass];
			w17.Position = 1;
			vbox5.Add (hbox3);
			Gtk.Box.BoxChild w18 = (Gtk.Box.BoxChild)vbox5 [hbox3];
			w18.Position = 7;
			w18.Expand = false;
			w18.Fill = false;
			vbox4.Add (vbox5);
			Gtk.Box.BoxChild w19 = (Gtk.Box.BoxChild)vbox4 [vbox5];
			w19.Position = 0;
			w19.Expand = false;
			w19.Fill = false;

			LbInfoAcc = new Gtk.Label ();
			LbInfoAcc.Name = StringTable.GetString622 ();
			LbInfoAcc.Xalign = 0F;
			// The text is set straight from StringTable, not through Catalog like the other
			// captions.
			LbInfoAcc.LabelProp = StringTable.GetString3 ();
			vbox4.Add (LbInfoAcc);
			Gtk.Box.BoxChild w20 = (Gtk.Box.BoxChild)vbox4 [LbInfoAcc];
			w20.Position = 1;
			w20.Expand = false;
			w20.Fill = false;
			this.VBox.Add (vbox4);
			Gtk.Box.BoxChild w21 = (Gtk.Box.BoxChild)this.VBox [vbox4];
			w21.Position = 0;

			AddButton = new Gtk.Button ();
			AddButton.CanFocus = true;
			AddButton.Name = StringTable.GetString624 ();
			AddButton.UseUnderline = true;
			AddButton.Label = Catalog.GetString (StringTable.GetString624 ());
			// Clicking AddButton emits the Cancel response; that alone neither hides nor destroys
			// the dialog.
			this.AddActionWidget (AddButton, Gtk.ResponseType.Cancel);
			// BtOk is no response button: its handler closes the dialog itself once connected.
			BtOk = new Gtk.Button ();
			BtOk.CanFocus = true;
			BtOk.Name = StringTable.GetString623 ();
			BtOk.UseUnderline = true;
			BtOk.Label = Catalog.GetString (StringTable.GetString623 ());
			this.ActionArea.Add (BtOk);
			Gtk.Box.BoxChild w22 = (Gtk.Box.BoxChild)this.ActionArea [BtOk];
			w22.Position = 1;
			w22.Expand = false;
			w22.Fill = false;
			// New Gtk widgets start hidden; ShowAll on the dialog's child makes all of the above
			// visible.
			if (this.Child != null) {
				this.Child.ShowAll ();
			}
			// The default size applies when the dialog is first shown; the user can still resize
			// it.
			this.DefaultWidth = 420;
			this.DefaultHeight = 320;

			// Because switching the group fires Toggled on both radio buttons, both handlers run
			// on every change of choice.
			RdExchange.Toggled += OncheckrdboxToggled;
			RdIcloud.Toggled += OncheckrdbiToggled;
			BtOk.Clicked += OnBtOkClicked;
		}
	}
}
