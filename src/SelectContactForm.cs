/*
 * A recipient picker that shows each contact's mobile number and first e-mail address as checkable
 * rows and reads or writes the chosen recipients as one string. The constructor builds the
 * controls, replaces the Russian designer captions with English ones outside a Russian locale, and
 * loads the rows from a Pocket Outlook session. Because SelectedNumbers matches entries against
 * rows that already exist, it works only after construction. Entries that match no row are kept
 * aside and returned after the checked ones.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.WindowsMobile.PocketOutlook;

namespace SpeedOMeter
{
    /// <summary>
    /// Выбор адресатов из контактов: мобильные номера и адреса e-mail
    /// </summary>
    public class SelectContactForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Адресаты, которых нет в контактах
        /// </summary>
        protected List<string> m_cArOther = new List<string>();

        public SelectContactForm()
        {
            InitializeComponent();
            // Runs after InitializeComponent, because the designer code sets the captions that
            // this replaces.
            this.LocalingRename();
            this.FillContacts();
        }

        /// <summary>
        /// Отмеченные номера и адреса, затем введенные вручную, через ", "
        /// </summary>
        public string SelectedNumbers
        {
            get
            {
                List<string> cArResult = new List<string>();
                // Checked rows come first in list order, then the unmatched entries in the order
                // they were given. For example, a checked row "555" plus a kept "a@b" gives "555,
                // a@b".
                foreach (ListViewItem cItem in this.listViewContacts.Items)
                {
                    if (cItem.Checked)
                        cArResult.Add(cItem.SubItems[1].Text);
                }
                cArResult.AddRange(m_cArOther);
                return String.Join(", ", cArResult.ToArray());
            }
            set
            {
                // Clearing first makes the setter replace the selection instead of adding to it.
                m_cArOther.Clear();
                foreach (ListViewItem cItem in this.listViewContacts.Items)
                    cItem.Checked = false;

                // Both comma and semicolon separate entries, and pieces left empty by ",," or a
                // trailing separator are skipped.
                foreach (string strEntry in value.Split(new char[] { ',', ';' }))
                {
                    string strAddress = strEntry.Trim();
                    if (strAddress.Length == 0)
                        continue;

                    bool bFound = false;
                    foreach (ListViewItem cItem in this.listViewContacts.Items)
                    {
                        if (String.Compare(cItem.SubItems[1].Text, strAddress, true) == 0)
                        {
                            cItem.Checked = true;
                            bFound = true;
                        }
                    }
                    // An unmatched entry is kept trimmed, so it survives a round trip through the
                    // getter.
                    if (!bFound)
                        m_cArOther.Add(strAddress);
                }
            }
        }

        /// <summary>
        /// Строка на каждый мобильный номер и каждый адрес из контактов
        /// </summary>
        protected void FillContacts()
        {
            OutlookSession cSession = new OutlookSession();
            foreach (Contact cContact in cSession.Contacts.Items)
            {
                // A contact with both a mobile number and an e-mail address gives two rows under
                // one name, and a contact with neither gives no row.
                if (cContact.MobileTelephoneNumber.Length > 0)
                    this.listViewContacts.Items.Add(new ListViewItem(new string[] { cContact.FileAs, cContact.MobileTelephoneNumber }));
                if (cContact.Email1Address.Length > 0)
                    this.listViewContacts.Items.Add(new ListViewItem(new string[] { cContact.FileAs, cContact.Email1Address }));
            }
            cSession.Dispose();
        }

        protected void LocalingRename()
        {
            // The designer captions are already Russian, so nothing needs to change here. The OK
            // caption is the same in both languages.
            if (GPSWrapper.IsRussianLocale())
                return;

            this.columnHeaderName.Text = "Name";
            this.columnHeaderAddress.Text = "Number or e-mail";
            this.menuItemCancel.Text = "Cancel";
            this.Text = "Select recipients";
        }

        private void menuItemOK_Click(object sender, EventArgs e)
        {
            Menu = null;
            // Setting DialogResult closes the form when it was opened with ShowDialog.
            this.DialogResult = DialogResult.OK;
        }

        private void menuItemCancel_Click(object sender, EventArgs e)
        {
            Menu = null;
            this.DialogResult = DialogResult.Cancel;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.menuItemOK = new System.Windows.Forms.MenuItem();
            this.menuItemCancel = new System.Windows.Forms.MenuItem();
            this.listViewContacts = new System.Windows.Forms.ListView();
            this.columnHeaderName = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderAddress = new System.Windows.Forms.ColumnHeader();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.menuItemOK);
            this.mainMenu1.MenuItems.Add(this.menuItemCancel);
            // 
            // menuItemOK
            // 
            this.menuItemOK.Text = "OK";
            this.menuItemOK.Click += new System.EventHandler(this.menuItemOK_Click);
            // 
            // menuItemCancel
            // 
            this.menuItemCancel.Text = "Отмена";
            this.menuItemCancel.Click += new System.EventHandler(this.menuItemCancel_Click);
            // 
            // listViewContacts
            // 
            this.listViewContacts.CheckBoxes = true;
            this.listViewContacts.Columns.Add(this.columnHeaderName);
            this.listViewContacts.Columns.Add(this.columnHeaderAddress);
            this.listViewContacts.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listViewContacts.FullRowSelect = true;
            this.listViewContacts.Location = new System.Drawing.Point(0, 0);
            this.listViewContacts.Name = "listViewContacts";
            this.listViewContacts.Size = new System.Drawing.Size(240, 268);
            this.listViewContacts.TabIndex = 0;
            this.listViewContacts.View = System.Windows.Forms.View.Details;
            // 
            // columnHeaderName
            // 
            this.columnHeaderName.Text = "Имя";
            this.columnHeaderName.Width = 110;
            // 
            // columnHeaderAddress
            // 
            this.columnHeaderAddress.Text = "Номер или e-mail";
            this.columnHeaderAddress.Width = 125;
            // 
            // SelectContactForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add(this.listViewContacts);
            this.Menu = this.mainMenu1;
            this.Name = "SelectContactForm";
            this.Text = "Выбор адресатов";
            this.ResumeLayout(false);
        }

        #endregion

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.MenuItem menuItemOK;
        private System.Windows.Forms.MenuItem menuItemCancel;
        private System.Windows.Forms.ListView listViewContacts;
        private System.Windows.Forms.ColumnHeader columnHeaderName;
        private System.Windows.Forms.ColumnHeader columnHeaderAddress;
    }
}
