/*
 * Shows a modal list of the given contacts with one checkbox each, each line being the display
 * name and the contact's first address. List position i always matches contacts[i]. OnOkClick
 * relies on that match to map the checked positions back to contacts. Cancel closes through
 * CancelButton and leaves iButtonPressed at 0 and both lists untouched.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace WelneLix
{
	// Lists the server's mailboxes for choosing. OK sets iButtonPressed to 2 and fills strUserName
	// (display names) and strAccountsSelected (addresses) with the checked ones, in the same order.
	public class SearchMails : Form
	{
		public string strMessageBoxCaption = string.Empty;
		public int iListViewSelectedIndex;
		public int iButtonPressed = 0;
		public List<string> strUserName = new List<string>();
		public List<string> strAccountsSelected = new List<string>();
		internal CheckedListBox mailboxList = new CheckedListBox();
		internal Button okButton = new Button();
		private readonly Aspose.Email.PersonalInfo.Contact[] contacts;

		public SearchMails(Aspose.Email.PersonalInfo.Contact[] contacts, int iKind)
		{
			// A null array becomes an empty one, so the loop below adds no items instead of
			// throwing.
			this.contacts = contacts ?? new Aspose.Email.PersonalInfo.Contact[0];
			iListViewSelectedIndex = iKind;
			Text = "Mailboxes";
			ClientSize = new System.Drawing.Size(420, 320);
			mailboxList.CheckOnClick = true;
			mailboxList.SetBounds(10, 10, 400, 265);
			// Items are added in array order, which keeps list index i aligned with contacts[i]
			// for OnOkClick.
			foreach (Aspose.Email.PersonalInfo.Contact contact in this.contacts)
				mailboxList.Items.Add(contact.DisplayName + "  (" + Address(contact) + ")");
			okButton.Text = "OK";
			okButton.SetBounds(245, 285, 80, 25);
			okButton.Click += OnOkClick;
			Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
			cancel.SetBounds(330, 285, 80, 25);
			Controls.AddRange(new Control[] { mailboxList, okButton, cancel });
			CancelButton = cancel;
		}

		private static string Address(Aspose.Email.PersonalInfo.Contact contact)
		{
			// A contact with no address gives an empty string, both in its list line and in
			// strAccountsSelected.
			return contact.EmailAddresses.Count > 0 ? ((Aspose.Email.MailAddress)contact.EmailAddresses[0]).Address : string.Empty;
		}

		private void OnOkClick(object sender, EventArgs e)
		{
			// With nothing checked the dialog stays open, and any earlier contents of the two
			// lists are kept.
			if (mailboxList.CheckedIndices.Count == 0)
			{
				MessageBox.Show("Choose at least one mailbox.", strMessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}
			strUserName.Clear();
			strAccountsSelected.Clear();
			foreach (int i in mailboxList.CheckedIndices)
			{
				strUserName.Add(contacts[i].DisplayName);
				strAccountsSelected.Add(Address(contacts[i]));
			}
			iButtonPressed = 2;
			// For a form shown with ShowDialog, setting DialogResult closes it and makes
			// ShowDialog return OK.
			DialogResult = DialogResult.OK;
		}
	}
}
