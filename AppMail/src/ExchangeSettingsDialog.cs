/*
 * Tests an Exchange Web Services login in one of two modes chosen by radio buttons. One mode uses
 * a fixed service URL; the other builds the URL from a server entry and selects a protocol version
 * from a combo. OnBtOkClicked validates the entries. Request then stores them in fields, starts a
 * worker thread and polls Succeeded and errorText every 100 ms while pumping GTK events. The
 * worker creates an ExchangeService and lists the message folder root as the connection test,
 * setting Succeeded or errorText to end the poll. On success the dialog closes and callers read
 * Service.
 */
namespace App.Mail {
    using System;
    using Gtk;
    using Gdk;
    using Localization;
    using Microsoft.Exchange.WebServices.Data;

    public partial class ExchangeSettingsDialog : Gtk.Dialog {
        /// <summary>
        /// Written by the worker thread and read by the polling loop, as a plain field with no
        /// locking.
        /// </summary>
        bool success = false;

        public bool Succeeded {

            get { return success; }
            set { success = value; }
        }

        /// <summary>
        /// Set true in the constructor and false when OK is pressed.
        /// </summary>
        private bool busy = false;

        public bool Busy {

            get { return busy; }
            set { busy = value; }
        }

        private Gtk.VBox vbox4;
        private Gtk.VBox vbox5;
        private Gtk.Label label25;
        private Gtk.HBox hbox13;
        private Gtk.Label label26;
        private Gtk.Label label27;
        private Gtk.RadioButton RdExchange;
        private Gtk.RadioButton RdIcloud;
        private Gtk.HBox hbox1;
        private Gtk.Label label1;
        private Gtk.Entry EntIcloud;
        private Gtk.HBox hbox14;
        private Gtk.Label label36;
        private Gtk.ComboBox comboVer;
        private Gtk.HBox hbox2;
        private Gtk.Label label2;
        private Gtk.Entry EntUsername;
        private Gtk.HBox hbox3;
        private Gtk.Label label3;
        private Gtk.Entry EntPass;
        private Gtk.Label LbInfoAcc;
        private Gtk.Button BtOk;
        private Gtk.Button AddButton;

        /// <summary>
        /// Account mode marker; it starts at the fixed-URL value, and the radio handlers switch it
        /// between two table strings.
        /// </summary>
        string accounttype = StringTable.GetString87();
        /// <summary>
        /// A non-empty value tells the polling loop in Request that the worker failed.
        /// </summary>
        string errorText = StringTable.GetString3();

        /// <summary>
        /// These fields carry the last request's inputs to the worker thread, because ThreadStart
        /// takes no arguments.
        /// </summary>
        string EXCHANGE_VERSION = StringTable.GetString3();
        string PASSWORD = StringTable.GetString3();

        string USERNAME = StringTable.GetString3();

        string X_EXCHANGE_URL = StringTable.GetString3();

        /// <summary>
        /// Replaced on every OK press and every worker run; after success it holds the service with
        /// credentials and URL set.
        /// </summary>
        public ExchangeService Service = new ExchangeService();

        public ExchangeSettingsDialog(Gtk.Window parent) {
            this.Build();
            this.TransientFor = parent;

            this.Busy = true;
            this.Succeeded = false;

            // The server and version rows start disabled to match the initial fixed-URL mode.
            this.hbox1.Sensitive = false;
            this.hbox14.Sensitive = false;
        }

        private void __Showmsg(string _text) {

            MessageDialog dialog = new MessageDialog(this, Gtk.DialogFlags.Modal,
                    Gtk.MessageType.Info, Gtk.ButtonsType.Ok,
                    _text);

            dialog.Run();
            dialog.Destroy();
        }

        /// <summary>
        /// After a success, a second press only closes. Otherwise it validates the entries for the
        /// current mode and runs a blocking connection test.
        /// </summary>
        void OnBtOkClicked(object sender, EventArgs e) {

            if (this.Succeeded == true) {
                OnClose();
                return;
            }

            Service = new ExchangeService();

            this.Busy = false;

            // The fixed-URL mode needs only a user name and password; the other mode also needs a
            // server and a selected version, which are checked first.
            if (accounttype == StringTable.GetString87()) {
                if (string.IsNullOrEmpty(EntUsername.Text) == true) {
                    __Showmsg(StringTable.GetString588());
                    return;
                }
                if (string.IsNullOrEmpty(EntPass.Text) == true) {
                    __Showmsg(StringTable.GetString589());
                    return;
                }

            } else {
                if (string.IsNullOrEmpty(EntIcloud.Text) == true) {
                    __Showmsg(StringTable.GetString590());
                    return;
                }
                if (string.IsNullOrEmpty(comboVer.ActiveText) == true) {
                    __Showmsg(StringTable.GetString591());
                    return;
                }

                if (string.IsNullOrEmpty(EntUsername.Text) == true) {
                    __Showmsg(StringTable.GetString588());
                    return;
                }
                if (string.IsNullOrEmpty(EntPass.Text) == true) {
                    __Showmsg(StringTable.GetString589());
                    return;
                }
            }

            this.Succeeded = false;

            LbInfoAcc.Text = StringTable.GetString592();

            if (this.Succeeded == false) {

                if (accounttype == StringTable.GetString87()) {
                    // The fixed-URL branch of the worker reads neither the version nor the server,
                    // so table strings fill those slots.
                    Request(EntUsername.Text, EntPass.Text, StringTable.GetString3(), StringTable.GetString3());
                } else {
                    Request(EntUsername.Text, EntPass.Text, comboVer.ActiveText, EntIcloud.Text);
                }

                // Request returns only after the poll ends, so Succeeded now holds the worker's
                // result.
                if (this.Succeeded == true) {
                    LbInfoAcc.Text = StringTable.GetString593();
                    AddButton.Label = StringTable.GetString594();
                    OnClose();
                    return;
                }

                // Shows a generic message on failure; the exception text remains in errorText.
                __Showmsg(StringTable.GetString595());
                return;
            }


        }

        /// <summary>
        /// Blocks the GTK thread until the worker reports. Between 100 ms sleeps it runs pending
        /// events, so the dialog stays responsive.
        /// </summary>
        void Request(string _username, string _password, string _version, string _server) {

            USERNAME = _username;
            PASSWORD = _password;
            EXCHANGE_VERSION = _version;
            X_EXCHANGE_URL = _server;

            // Both flags are cleared before the thread starts, so a result from an earlier run
            // cannot end the new poll.
            this.Succeeded = false;

            errorText = StringTable.GetString3();

            new System.Threading.Thread(new System.Threading.ThreadStart(this.__RequestCallBack)).Start();

            while (this.Succeeded == false) {

                if (!string.IsNullOrEmpty(errorText)) {
                    break;
                }

                // GTK's pending events run between polls, so the dialog redraws while it waits.
                while (Gtk.Application.EventsPending()) {
                    Gtk.Application.RunIteration();
                }

                System.Threading.Thread.Sleep(100);
            }

        }

        /// <summary>
        /// Worker entry point. Its result lands in Succeeded, which the polling loop watches.
        /// </summary>
        private void __RequestCallBack() {

            try {

                Service = null;
                this.Succeeded = Request(this.USERNAME, this.PASSWORD, this.X_EXCHANGE_URL);

            } catch {
            }
        }

        /// <summary>
        /// A FindFolders call on the message folder root, with a view of int.MaxValue items, serves
        /// as the login test. Any exception text goes to errorText so the poll stops.
        /// </summary>
        private bool Request(string _username, string _password, string _server) {

            this.Succeeded = false;

            try {

                FolderView view_id;

                if (accounttype == StringTable.GetString87()) {

                    Service = new ExchangeService();

                    Service.Credentials = new WebCredentials(_username, _password);

                    Service.Url = new Uri(StringTable.GetString596());

                    try {

                        view_id = new FolderView(int.MaxValue);
                        Service.FindFolders(WellKnownFolderName.MsgFolderRoot, view_id);

                        this.Succeeded = true;

                    } catch (System.Exception ex) {

                        errorText = ex.Message;

                        this.Succeeded = false;

                    }

                } else {

                    // The combo text picks the protocol version; the URL is the server entry
                    // wrapped between two table strings.
                    ExchangeVersion version = ExVersionOption(EXCHANGE_VERSION);

                    Service = new ExchangeService(version);

                    Service.UseDefaultCredentials = false;

                    Service.Credentials = new WebCredentials(_username, _password);

                    Service.Url = new Uri(StringTable.GetString597() + _server + StringTable.GetString598());

                    try {

                        view_id = new FolderView(int.MaxValue);
                        Service.FindFolders(WellKnownFolderName.MsgFolderRoot, view_id);

                        this.Succeeded = true;

                    } catch (System.Exception ex) {

                        errorText = ex.Message;

                        this.Succeeded = false;

                    }

                }
            } catch (System.Exception exc) {

                errorText = exc.Message;
                this.Succeeded = false;

            }

            return this.Succeeded;

        }

        /// <summary>
        /// Maps table strings to ExchangeVersion values. Text matching none of the six table
        /// strings, null included, yields Exchange2010_SP1 and not the Exchange2007_SP1 initial
        /// value.
        /// </summary>
        private static ExchangeVersion ExVersionOption(string _TYPE_VER) {
            ExchangeVersion _version = ExchangeVersion.Exchange2007_SP1;

            if (_TYPE_VER == StringTable.GetString599()) {
                _version = ExchangeVersion.Exchange2007_SP1;
            } else if (_TYPE_VER == StringTable.GetString600()) {
                _version = ExchangeVersion.Exchange2010;
            } else if (_TYPE_VER == StringTable.GetString601()) {
                _version = ExchangeVersion.Exchange2010_SP1;
            } else if (_TYPE_VER == StringTable.GetString602()) {
                _version = ExchangeVersion.Exchange2010_SP2;
            } else if (_TYPE_VER == StringTable.GetString603()) {
                _version = ExchangeVersion.Exchange2013;
            } else if (_TYPE_VER == StringTable.GetString604()) {
                _version = ExchangeVersion.Exchange2013_SP1;
            } else {

                _version = ExchangeVersion.Exchange2010_SP1;
            }

            return _version;

        }

        /// <summary>
        /// Fixed-URL mode disables the server and version rows; any other state enables them and
        /// switches accounttype to the second table string.
        /// </summary>
        void OncheckrdboxToggled(object sender, EventArgs e) {

            if (RdExchange.Active == true) {
                accounttype = StringTable.GetString87();
                hbox1.Sensitive = false;
                hbox14.Sensitive = false;
                return;

            } else {
                accounttype = StringTable.GetString605();
                hbox1.Sensitive = true;
                hbox14.Sensitive = true;
            }
            return;

        }

        /// <summary>
        /// Mirrors the handler above from the second radio button, so either toggle signal leaves
        /// accounttype and row sensitivity consistent.
        /// </summary>
        void OncheckrdbiToggled(object sender, EventArgs e) {

            if (RdIcloud.Active == true) {
                accounttype = StringTable.GetString605();
                hbox1.Sensitive = true;
                hbox14.Sensitive = true;
                return;

            } else {
                accounttype = StringTable.GetString87();
                hbox1.Sensitive = false;
                hbox14.Sensitive = false;
            }
            return;
        }
    }
}
