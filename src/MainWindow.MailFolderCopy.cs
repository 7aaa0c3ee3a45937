/*
 * Copies an exported message file into a per-account folder under exportBasePath and looks up a
 * Gmail label id by name. CopyFileToMailFolder builds the folder path from resource strings, with
 * the winexpress flag choosing the subfolder. It creates the folder if needed and names the file
 * through BuildMessageFileName. When a copy fails it falls back to two other names. Errors are
 * swallowed throughout, so neither method throws to its caller.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Windows.Forms;
using Chilkat;
using Microsoft.Win32;
using Microsoft.Identity.Client;
using System.Security.Cryptography;
using Syncfusion.Pdf.Interactive;
using Syncfusion.Licensing;
using Google;
using Google.Apis.Logging;
using Google.Apis.Gmail.v1.Data;

namespace WelneLix
{
    public partial class MainWindow : Form
    {
        private void CopyFileToMailFolder(string emailid, string targetfilename, Aspose.Email.Mapi.MapiMessage mapimsg, Aspose.Email.MailMessage mailmsg, int intfilecnt, bool winexpress)
		{
			try
			{
				string strMailFolder = "";
				// winexpress selects resource string 39509 or 39532 as the folder level between
				// exportBasePath and emailid.
				if (winexpress)
				{
                    strMailFolder = exportBasePath + Resources.StringLookup.GetString(7541) + Resources.StringLookup.GetString(39509) + Resources.StringLookup.GetString(7541) + emailid;
                }
				else
				{
                    strMailFolder = exportBasePath + Resources.StringLookup.GetString(7541) + Resources.StringLookup.GetString(39532) + Resources.StringLookup.GetString(7541) + emailid;
                }
                
				// Forward slashes become backslashes before the directory check.
				strMailFolder = strMailFolder.Replace("/", @"\");
				try
				{
					// A failure to create the folder is ignored here; the copy below then fails,
					// and the outer catch absorbs it.
					if (System.IO.Directory.Exists(strMailFolder)  == false)
					{
						System.IO.Directory.CreateDirectory(strMailFolder);
					}
				}
				catch
				{
				}
				string strMessageFileName = BuildMessageFileName(mapimsg, mailmsg, intfilecnt);
				string fileName = strMailFolder + Resources.StringLookup.GetString(7541) + strMessageFileName + Resources.StringLookup.GetString(39545);
				try
				{
					// File.Copy does not overwrite here, so an existing target name throws and
					// triggers the fallbacks.
					System.IO.File.Copy(targetfilename, fileName);
				}
				catch
				{
					try
					{
						// The second try appends resource 7544 and the count; e.g. intfilecnt 3
						// gives name + 7544 + "3" + extension.
						fileName = strMailFolder + Resources.StringLookup.GetString(7541) + strMessageFileName + Resources.StringLookup.GetString(7544) + intfilecnt.ToString() + Resources.StringLookup.GetString(39545);
						System.IO.File.Copy(targetfilename, fileName);
					}
					catch
					{
						// The last try drops the message-based name. If it also fails, the outer
						// catch discards the error and nothing is copied.
						fileName = strMailFolder + Resources.StringLookup.GetString(7541) + Resources.StringLookup.GetString(39554) + intfilecnt.ToString() + Resources.StringLookup.GetString(39545);
						System.IO.File.Copy(targetfilename, fileName);
					}
				}
			}
			catch
			{
			}
		}
        private bool TryFindLabelId(Google.Apis.Gmail.v1.GmailService gmailService, string userId, string labelName, ref string labelId)
        {
            bool result = false;
            try
            {
                Google.Apis.Gmail.v1.UsersResource.LabelsResource.ListRequest listRequest = gmailService.Users.Labels.List(userId);
                ListLabelsResponse listLabelsResponse = listRequest.Execute();
                for (int i = 0; i < listLabelsResponse.Labels.Count; i++)
                {
                    try
                    {
                        // Names are compared lowercased, and the first match wins; a label with a
                        // null Name throws and is skipped.
                        if (listLabelsResponse.Labels[i].Name.ToLower() == labelName.ToLower())
                        {
                            labelId = listLabelsResponse.Labels[i].Id; result = true; break;
                        }
                    }
                    catch
                    {
                    }
                }
            }
            catch
            {
            }
            // Returns false when nothing matches or the list call fails; labelId then keeps its
            // incoming value.
            return result;
        }
    }
}
