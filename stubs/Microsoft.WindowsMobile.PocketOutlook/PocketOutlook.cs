// Stand-in for Microsoft.WindowsMobile.PocketOutlook, which only Windows Mobile has: the members
// that SpeedOMeter calls. The store is the folder named by POCKETOUTLOOK_DIR, else the current
// directory: contacts.txt (name;mobile number;e-mail a line) and accounts.txt (an account name a
// line). Every Send appends a record to outbox.txt there; nothing is sent anywhere else.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Microsoft.WindowsMobile.PocketOutlook
{
    internal static class Store
    {
        public static string PathOf(string strFileName)
        {
            string strDir = Environment.GetEnvironmentVariable("POCKETOUTLOOK_DIR");
            if (strDir == null || strDir.Length == 0)
            {
                strDir = Directory.GetCurrentDirectory();
            }
            return Path.Combine(strDir, strFileName);
        }

        public static string[] ReadLines(string strFileName)
        {
            string strPath = PathOf(strFileName);
            return File.Exists(strPath) ? File.ReadAllLines(strPath, Encoding.UTF8) : new string[0];
        }

        public static void AppendRecord(string strKind, string strAccount, RecipientCollection cTo, string strBody)
        {
            List<string> cAddresses = new List<string>();
            foreach (Recipient cRecipient in cTo)
            {
                cAddresses.Add(cRecipient.Address);
            }
            StringBuilder cBuilder = new StringBuilder();
            cBuilder.Append("Kind: ").Append(strKind).Append('\n');
            cBuilder.Append("Account: ").Append(strAccount).Append('\n');
            cBuilder.Append("To: ").Append(String.Join(", ", cAddresses.ToArray())).Append('\n');
            cBuilder.Append("Body: ").Append(strBody).Append("\n\n");
            File.AppendAllText(PathOf("outbox.txt"), cBuilder.ToString(), new UTF8Encoding(false));
        }
    }

    public class Recipient
    {
        private string m_strAddress;

        public Recipient(string strAddress)
        {
            m_strAddress = strAddress;
        }

        public string Address
        {
            get { return m_strAddress; }
        }
    }

    public class RecipientCollection : List<Recipient>
    {
    }

    public class SmsMessage
    {
        public bool RequestDeliveryReport;
        public string Body = "";
        public RecipientCollection To = new RecipientCollection();

        public void Send()
        {
            Store.AppendRecord("SMS", "", To, Body);
        }
    }

    public class EmailAccount
    {
        private string m_strName;

        internal EmailAccount(string strName)
        {
            m_strName = strName;
        }

        public string Name
        {
            get { return m_strName; }
        }
    }

    public class EmailMessage
    {
        public string BodyText = "";
        public RecipientCollection To = new RecipientCollection();

        public void Send(EmailAccount cAccount)
        {
            Store.AppendRecord("E-mail", cAccount.Name, To, BodyText);
        }
    }

    public class Contact
    {
        public string FileAs = "";
        public string MobileTelephoneNumber = "";
        public string Email1Address = "";
    }

    public class ContactFolder
    {
        private List<Contact> m_cItems = new List<Contact>();

        internal ContactFolder()
        {
            foreach (string strLine in Store.ReadLines("contacts.txt"))
            {
                if (strLine.Trim().Length == 0)
                {
                    continue;
                }
                string[] strParts = strLine.Split(';');
                Contact cContact = new Contact();
                cContact.FileAs = strParts[0].Trim();
                cContact.MobileTelephoneNumber = strParts.Length > 1 ? strParts[1].Trim() : "";
                cContact.Email1Address = strParts.Length > 2 ? strParts[2].Trim() : "";
                m_cItems.Add(cContact);
            }
        }

        public List<Contact> Items
        {
            get { return m_cItems; }
        }
    }

    public class OutlookSession : IDisposable
    {
        private List<EmailAccount> m_cAccounts = new List<EmailAccount>();

        public OutlookSession()
        {
            foreach (string strLine in Store.ReadLines("accounts.txt"))
            {
                if (strLine.Trim().Length > 0)
                {
                    m_cAccounts.Add(new EmailAccount(strLine.Trim()));
                }
            }
        }

        public List<EmailAccount> EmailAccounts
        {
            get { return m_cAccounts; }
        }

        public ContactFolder Contacts
        {
            // Each access reads contacts.txt again into a new folder, so changes to the file show
            // up within one open session. On a device the folder comes from the Pocket Outlook
            // store instead.
            get { return new ContactFolder(); }
        }

        // The session lets go of the accounts it read; a disposed session has none.
        public void Dispose()
        {
            m_cAccounts.Clear();
        }
    }
}
