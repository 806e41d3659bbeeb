/*
 * Checks a user name and password against a remote endpoint and turns the XML reply into a
 * ContactRecord. OnActivateClicked drives the whole flow. It validates the entries, posts form
 * values through WebClient and parses the reply's elements into License. It then compares a check
 * value, built by lowercasing, MD5-hashing and uppercasing a concatenation of name and address
 * fields, with the reply's postal code. When that matches and the country equals a fixed table
 * string, the reply is gzip-compressed with a length prefix, Base64-encoded, AES-encrypted and
 * written under StorageFolder.
 */
namespace App.Mail {
    using System;
    using System.ComponentModel;
    using Gtk;
    using System.Net;
    using Localization;

    public partial class ActivationDialog : Gtk.Dialog {
        /// <summary>
        /// Filled from the server reply during activation; a fresh instance replaces it on each
        /// attempt that passes the entry checks.
        /// </summary>
        ContactRecord license;

        public ContactRecord License {

            get { return license; }
            set { license = value; }
        }

        string user;

        string password;

        /// <summary>
        /// Sent as one of the four form values; the code here never assigns it, so callers set it
        /// before activation.
        /// </summary>
        string productKey;

        public string ProductKey {

            get { return productKey; }
            set { productKey = value; }
        }

        /// <summary>
        /// Replaced by a fixed table string when still null at activation time, so the upload never
        /// carries a null id.
        /// </summary>
        string hardwareId;

        public string HardwareId {

            get { return hardwareId; }
            set { hardwareId = value; }
        }


        /// <summary>
        /// Folder that receives the encrypted reply file on a successful activation.
        /// </summary>
        string storageFolder;

        public string StorageFolder {

            get { return storageFolder; }
            set { storageFolder = value; }
        }


        private Gtk.VBox vbox5;
        private Gtk.VBox vbox6;
        private Gtk.HBox hbox1;
        private Gtk.Label label1;
        private Gtk.Entry EntUserName;
        private Gtk.Label label2;
        private Gtk.HBox hbox2;
        private Gtk.Label label3;
        private Gtk.Entry entPassword;
        private Gtk.Label label4;
        private Gtk.Label label5;
        private Gtk.Button BtOk;
        private Gtk.Button button2;

        public ActivationDialog(Gtk.Window parent) {

            Build();
        }

        /// <summary>
        /// Hashes the string's bytes in the platform default encoding and appends each of the 16
        /// digest bytes, formatted with a table-supplied format string, in order.
        /// </summary>
        public string ComputeMd5Hash(string str) {
            byte[] buf = System.Text.Encoding.Default.GetBytes(str);
            byte[] md5 = System.Security.Cryptography.MD5.Create().ComputeHash(buf);

            System.Text.StringBuilder sbl = new System.Text.StringBuilder();
            for (int i = 0; i < md5.Length; i++) {
                sbl.Append(md5[i].ToString(StringTable.GetString62()));
            }

            return sbl.ToString();
        }

        /// <summary>
        /// Shows a modal info box with a single OK button and blocks until it is dismissed, then
        /// destroys it.
        /// </summary>
        public void ShowMessage(string _text, int _OKCancel = 0) {

            MessageDialog _Dialog = new MessageDialog(this, Gtk.DialogFlags.Modal,
                    Gtk.MessageType.Info, Gtk.ButtonsType.Ok,
                    _text);


            _Dialog.Run();
            _Dialog.Destroy();

        }

        protected void OnActivateClicked(object sender, EventArgs e) {

            if (HardwareId == null) {
                HardwareId = StringTable.GetString664();
            }

            // Each empty entry shows its own message and returns before any network call is made.
            if (string.IsNullOrEmpty(EntUserName.Text)) {
                ShowMessage(StringTable.GetString665(), 1);
                return;
            }

            if (string.IsNullOrEmpty(entPassword.Text)) {
                ShowMessage(StringTable.GetString666(), 1);
                return;
            }

            if (!string.IsNullOrEmpty(EntUserName.Text)) {

                user = EntUserName.Text;
                password = entPassword.Text;

                // A new record on each attempt, so fields from an earlier reply do not carry over.
                this.License = new ContactRecord();

                string _strHardware = StringTable.GetString3();

                string _strUrl = StringTable.GetString667();

                string _strBody = StringTable.GetString3();

                // Network failures are swallowed here; _strBody then keeps its initial table value
                // and the check below decides the outcome.
                try {

                    using (WebClient wc = new WebClient()) {

                        System.Collections.Specialized.NameValueCollection _nameValues = new System.Collections.Specialized.NameValueCollection
                     {

                           {StringTable.GetString30(),ProductKey},

                           {StringTable.GetString668(),password},

                           {StringTable.GetString669(),HardwareId},

                           {StringTable.GetString670(),user},
                     };

                        // UploadValues posts the four pairs as form data and returns the raw reply
                        // bytes, decoded here as UTF-8.
                        _strBody = System.Text.Encoding.UTF8.GetString(wc.UploadValues(_strUrl, _nameValues));

                    }

                } catch {

                }

                // An empty reply and any exception while processing a reply both end at the same
                // message.
                if (!string.IsNullOrEmpty(_strBody)) {

                    try {

                        // Encrypted from the reply text exactly as received, before parsing, so it
                        // does not depend on which fields are read below.
                        _strHardware = Encrypt(CompressToBase64(_strBody));

                        string acc = StringTable.GetString3();

                        System.Xml.Linq.XDocument _xDoc = System.Xml.Linq.XDocument.Parse(_strBody);

                        if (_xDoc != null) {

                            // A missing child element makes Element return null and reading Value
                            // throws into the outer catch; with several matching elements each
                            // pass overwrites the record, so the last one decides.
                            foreach (var item in _xDoc.Root.Elements(StringTable.GetString43())) {

                                this.License.Name = item.Element(StringTable.GetString44()).Value.ToString();
                                this.License.Email = item.Element(StringTable.GetString45()).Value.ToString();
                                this.License.Phone = item.Element(StringTable.GetString46()).Value.ToString();
                                this.License.Company = item.Element(StringTable.GetString47()).Value.ToString();
                                this.License.Street = item.Element(StringTable.GetString48()).Value.ToString();
                                this.License.City = item.Element(StringTable.GetString49()).Value.ToString();
                                this.License.Region = item.Element(StringTable.GetString50()).Value.ToString();
                                this.License.PostalCode = item.Element(StringTable.GetString51()).Value.ToString();

                                // The same table string wraps name, street, city and region on
                                // both sides; lowercasing before hashing means letter case in
                                // those fields does not change the check value.
                                acc = StringTable.GetString52()
                                    + this.License.Name
                                    + this.License.Street
                                    + this.License.City
                                    + this.License.Region
                                    + StringTable.GetString52();

                                acc = acc.ToLower();

                                acc = ComputeMd5Hash(acc);

                                acc = acc.ToUpper();

                                this.License.Country = item.Element(StringTable.GetString53()).Value.ToString();
                                // Notes receives the same encrypted blob that is written to disk
                                // below.
                                this.License.Notes = _strHardware;

                            }

                        }

                        try {

                            // Both conditions must hold: the country must equal the fixed table
                            // string and the reply's postal code must equal the computed check
                            // value.
                            if (this.License.Country == StringTable.GetString54() && this.License.PostalCode == acc) {

                                try {

                                    // A failed write is ignored, so the success message still
                                    // shows and the dialog still closes.
                                    System.IO.File.WriteAllText(System.IO.Path.Combine(StorageFolder, StringTable.GetString42()), _strHardware);

                                } catch {

                                }

                                ShowMessage(StringTable.GetString671());

                                // Runs only after the user dismisses the success box, because
                                // ShowMessage blocks.
                                OnClose();

                            } else {

                                ShowMessage(StringTable.GetString672());

                            }

                        }

                        catch (Exception Exc) {
                            ShowMessage(Exc.Message);
                        }

                    } catch {

                        ShowMessage(StringTable.GetString673());

                    }
                } else {

                    ShowMessage(StringTable.GetString673());

                }

            }
        }

        /// <summary>
        /// Output layout is four bytes of the uncompressed UTF-8 length in BitConverter byte order,
        /// followed by the gzip stream, all Base64-encoded; for a 10-byte input the prefix encodes
        /// 10 and the buffer is 4 bytes longer than the gzip output.
        /// </summary>
        public string CompressToBase64(string str) {

            byte[] clearBytes = System.Text.Encoding.UTF8.GetBytes(str);

            System.IO.MemoryStream ms = new System.IO.MemoryStream();

            // leaveOpen keeps ms usable after the gzip stream is disposed, and that dispose is
            // what flushes the final gzip block into ms.
            using (var gzs = new System.IO.Compression.GZipStream(ms, System.IO.Compression.CompressionMode.Compress, true)) {

                gzs.Write(clearBytes, 0, clearBytes.Length);

            }

            // Rewinds so the whole compressed stream is read back from the start.
            ms.Position = 0;

            byte[] compressed = new byte[ms.Length];
            ms.Read(compressed, 0, compressed.Length);

            byte[] gzBuffer = new byte[compressed.Length + 4];

            System.Buffer.BlockCopy(compressed, 0, gzBuffer, 4, compressed.Length);
            System.Buffer.BlockCopy(System.BitConverter.GetBytes(clearBytes.Length), 0, gzBuffer, 0, 4);

            return System.Convert.ToBase64String(gzBuffer);
        }

        /// <summary>
        /// Reverses CompressToBase64. It reads the four-byte prefix to size the output buffer, then
        /// gunzips the remaining bytes into it and decodes them as UTF-8.
        /// </summary>
        public string DecompressFromBase64(string str) {

            byte[] gzBuffer = System.Convert.FromBase64String(str);

            using (var ms = new System.IO.MemoryStream()) {

                int msgLength = System.BitConverter.ToInt32(gzBuffer, 0);

                ms.Write(gzBuffer, 4, gzBuffer.Length - 4);

                byte[] buffer = new byte[msgLength];

                ms.Position = 0;

                using (var zs = new System.IO.Compression.GZipStream(ms, System.IO.Compression.CompressionMode.Decompress)) {

                    zs.Read(buffer, 0, buffer.Length);
                }

                return System.Text.Encoding.UTF8.GetString(buffer);
            }
        }

         /// <summary>
         /// Encodes the text as UTF-16, derives an AES key and IV from a table passphrase with
         /// PBKDF2, encrypts through a CryptoStream and returns the ciphertext as Base64.
         /// </summary>
         static string Encrypt(string str){

            string encriptionKey = StringTable.GetString59();

            byte[] clearBytes = System.Text.Encoding.Unicode.GetBytes(str);

            using (System.Security.Cryptography.Aes encryptor = System.Security.Cryptography.Aes.Create()) {

                System.Security.Cryptography.Rfc2898DeriveBytes pdb = new System.Security.Cryptography.Rfc2898DeriveBytes(encriptionKey,

                new byte[] {0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,

            0x00, 0x00, 0x00, 0x00});

                // Key and IV are successive slices of one derived stream, so swapping these two
                // lines changes both values.
                encryptor.Key = pdb.GetBytes(32);
                encryptor.IV = pdb.GetBytes(16);

                using (System.IO.MemoryStream ms = new System.IO.MemoryStream()) {

                    using (System.Security.Cryptography.CryptoStream cs = new System.Security.Cryptography.CryptoStream(ms, encryptor.CreateEncryptor(), System.Security.Cryptography.CryptoStreamMode.Write)) {

                        cs.Write(clearBytes, 0, clearBytes.Length);
                        // Closing flushes the final padded block into ms; ToArray would miss it if
                        // read before the close.
                        cs.Close();
                    }

                    str = System.Convert.ToBase64String(ms.ToArray());
                }
            }

            return str;
        }
    }
}
