/*
 * Builds a page for one mail message by copying a template from the installation folder to
 * strEmlSavingPath and rewriting marked regions of its text. The MapiMessage supplies the body,
 * subject, delivery time and the attachments named in its HTML body. The MailMessage supplies the
 * CC, From and To addresses and its own attachments. All work happens on one string, strSource:
 * most steps find a start marker, remove everything through the matching end marker, and insert
 * new text at the same position, so later steps see the text left by earlier ones. The string is
 * then written back over the copy as UTF-8.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Aspose.Email;
using Aspose.Email.Mapi;
using Resources;

namespace WelneLix
{
    public partial class MainWindow : Form
    {
        /// <summary>
        /// Each part of the page is filled in its own try block with an empty catch, so a step that
        /// throws is abandoned and the next one still runs. Only failures outside those blocks
        /// reach the outer catch and are rethrown to the caller: the template copy, the read, and
        /// the final write.
        /// </summary>
        private void ConvertMessageToHtml(MailMessage message, MapiMessage MAPIMessage, string strEmlSavingPath, string strOutputFolderPath)
        {
            try
            {
                // The template path joins strInstallationPath and a looked-up template name with
                // lookup string 7541. The same joint is used for every path built in this method.
                string strEmlFilePath = strInstallationPath + StringLookup.GetString(7541) + StringLookup.GetString(36791);
                // Overwrite is true, so a page left by an earlier run at the same path is
                // replaced. Only the copy is edited; the template itself is never written.
                File.Copy(strEmlFilePath, strEmlSavingPath, true);
                byte[] arrEMLFile = File.ReadAllBytes(strEmlSavingPath);
                // The bytes are decoded as UTF-8 and encoded the same way at the end. Any
                // byte-order mark in the template survives as a leading character and is written
                // back.
                string strSource = Encoding.UTF8.GetString(arrEMLFile);

                try
                {
                    string strAttachmentLinks = string.Empty;

                    // Attachment files go into a subfolder of strOutputFolderPath. It is created
                    // only when at least one of the two attachment collections is non-empty.
                    string strAttSavePath = strOutputFolderPath + StringLookup.GetString(7541) + StringLookup.GetString(36816);
                    if (message.Attachments.Count > 0 || MAPIMessage.Attachments.Count > 0)
                    {
                        if (!Directory.Exists(strAttSavePath))
                        {
                            Directory.CreateDirectory(strAttSavePath);
                        }

                        try
                        {
                            string atrLine1 = StringLookup.GetString(36871);
                            string atrLine2 = StringLookup.GetString(36930);
                            // The opening text of the attachment block is set here. The closing
                            // text, lookup 36930, is appended after both loops have run.
                            strAttachmentLinks = atrLine1 + StringLookup.GetString(34556);
                        }
                        catch
                        {
                        }
                    }

                    // In this loop an attachment is saved and listed only when the HTML body
                    // exists and contains its DisplayName, so attachments that the body does not
                    // mention are skipped here.
                    MapiAttachmentCollection attachmentCollection = MAPIMessage.Attachments;
                    for (int i = 0; i < attachmentCollection.Count; i++)
                    {
                        MapiAttachment att = attachmentCollection[i];
                        if (MAPIMessage.BodyHtml != null && att.DisplayName != null && MAPIMessage.BodyHtml.Contains(att.DisplayName))
                        {
                            try
                            {
                                string strImageTag = string.Empty;
                                try
                                {
                                    // PR_ATTACH_CONTENT_ID is preferred over
                                    // PR_ATTACH_CONTENT_ID_W when both are present. If reading
                                    // either one fails, strImageTag stays empty and the entry
                                    // simply has no content-id field.
                                    if (att.Properties.ContainsKey(MapiPropertyTag.PR_ATTACH_CONTENT_ID) || att.Properties.ContainsKey(MapiPropertyTag.PR_ATTACH_CONTENT_ID_W))
                                    {
                                        strImageTag = att.Properties.ContainsKey(MapiPropertyTag.PR_ATTACH_CONTENT_ID) ?
                                            att.Properties[MapiPropertyTag.PR_ATTACH_CONTENT_ID].GetString() :
                                            att.Properties[MapiPropertyTag.PR_ATTACH_CONTENT_ID_W].GetString();
                                    }
                                }
                                catch
                                {
                                }

                                string fileName = string.Empty;
                                // The name is chosen from LongFileName, then DisplayName, then
                                // FileName, taking the first that is not null. If all three are
                                // null it stays empty.
                                if (att.LongFileName != null)
                                    fileName = att.LongFileName;
                                else if (att.DisplayName != null)
                                    fileName = att.DisplayName;
                                else if (att.FileName != null)
                                    fileName = att.FileName;

                                // Path.GetFileName drops any directory part of the stored name, so
                                // the file is written directly inside the attachment folder.
                                string attFilePath = strAttSavePath + StringLookup.GetString(7541) + Path.GetFileName(fileName);
                                att.Save(attFilePath);
                                // An entry is added only when the saved file exists, because its
                                // length is read from disk.
                                if (File.Exists(attFilePath))
                                {
                                    long fileLength = new FileInfo(attFilePath).Length;
                                    // Every field of an entry follows the same pattern: a label
                                    // lookup, the value wrapped in two copies of lookup 34248,
                                    // then lookup 28003. The CC, From and To entries below use the
                                    // same pattern.
                                    string attSource = StringLookup.GetString(36993) + StringLookup.GetString(28003);

                                    string fileExtension = string.Empty;
                                    if (att.Extension != null)
                                    {
                                        fileExtension = att.Extension;
                                    }
                                    else
                                    {
                                        // With no Extension, the text after the last occurrence of
                                        // lookup 2069 is taken. Substring(index + 1) skips exactly
                                        // one character. For example, in a 9-character name with
                                        // the match at index 5, the extension is the last 3
                                        // characters.
                                        int index = fileName.LastIndexOf(StringLookup.GetString(2069));
                                        if (index != -1)
                                        {
                                            fileExtension = fileName.Substring(index + 1);
                                        }
                                    }
                                    attSource = attSource +
                                                StringLookup.GetString(37072) +
                                                StringLookup.GetString(34248) + fileExtension + StringLookup.GetString(34248) + StringLookup.GetString(28003);

                                    string format = StringLookup.GetString(37133);
                                    // fileLength is the byte count from FileInfo. No division is
                                    // done, so the number formatted with lookup 37133 is the
                                    // length in bytes.
                                    string fileLengthInKB = fileLength.ToString(format);
                                    attSource = attSource +
                                                StringLookup.GetString(37138) +
                                                StringLookup.GetString(34248) + fileLengthInKB + StringLookup.GetString(34248) + StringLookup.GetString(28003);

                                    // The content-id field is written only when a Content-ID was
                                    // found. It is the one field that MailMessage attachments
                                    // never get.
                                    if (strImageTag.Length > 0)
                                        attSource = attSource +
                                                    StringLookup.GetString(37197) +
                                                    StringLookup.GetString(34248) + strImageTag + StringLookup.GetString(34248) + StringLookup.GetString(28003);
                                    attSource = attSource +
                                                StringLookup.GetString(37244) +
                                                StringLookup.GetString(34248) + att.MimeTag + StringLookup.GetString(34248) + StringLookup.GetString(28003);
                                    attSource = attSource +
                                                StringLookup.GetString(37295) +
                                                StringLookup.GetString(34248) + fileName + StringLookup.GetString(34248) + StringLookup.GetString(28003);

                                    string val = string.Empty;
                                    // The link value drops as many leading characters as
                                    // outputPathTextBox holds, plus one. For example, with 6
                                    // characters in the box, the first 7 characters of attFilePath
                                    // are removed.
                                    val = attFilePath.Remove(0, outputPathTextBox.Text.ToString().Length + 1);
                                    // Every occurrence of the path joint, lookup 7541, left in the
                                    // relative path is replaced with lookup 24856.
                                    val = val.Replace(StringLookup.GetString(7541), StringLookup.GetString(24856));

                                    attSource = attSource + StringLookup.GetString(37332) + StringLookup.GetString(34248) + val + StringLookup.GetString(34248) + StringLookup.GetString(37367);

                                    strAttachmentLinks += attSource;
                                }
                            }
                            catch
                            {
                            }
                        }
                    }

                    // MailMessage attachments are all saved and listed, with no check against the
                    // body. Their extension always comes from the name, because no Extension
                    // property is consulted.
                    foreach (Aspose.Email.Attachment att in message.Attachments)
                    {
                        try
                        {
                            string attFilePath = strAttSavePath + StringLookup.GetString(7541) + Path.GetFileName(att.Name);
                            att.Save(attFilePath);
                            if (File.Exists(attFilePath))
                            {
                                long fileLength = new FileInfo(attFilePath).Length;
                                string attSource = StringLookup.GetString(36993) + StringLookup.GetString(28003);

                                string fileExtension = string.Empty;
                                int index = att.Name.LastIndexOf(StringLookup.GetString(2069));
                                if (index != -1)
                                {
                                    fileExtension = att.Name.Substring(index + 1);
                                }
                                attSource = attSource +
                                            StringLookup.GetString(37072) +
                                            StringLookup.GetString(34248) + fileExtension + StringLookup.GetString(34248) + StringLookup.GetString(28003);

                                string format = StringLookup.GetString(37133);
                                string fileLengthInKB = fileLength.ToString(format);
                                attSource = attSource +
                                            StringLookup.GetString(37138) +
                                            StringLookup.GetString(34248) + fileLengthInKB + StringLookup.GetString(34248) + StringLookup.GetString(28003);
                                // Here the MIME type comes from ContentType.MediaType, while the
                                // MAPI loop uses MimeTag.
                                attSource = attSource +
                                            StringLookup.GetString(37244) +
                                            StringLookup.GetString(34248) + att.ContentType.MediaType.ToString() + StringLookup.GetString(34248) + StringLookup.GetString(28003);
                                attSource = attSource +
                                            StringLookup.GetString(37295) +
                                            StringLookup.GetString(34248) + att.Name + StringLookup.GetString(34248) + StringLookup.GetString(28003);

                                string val = string.Empty;
                                val = attFilePath.Remove(0, outputPathTextBox.Text.ToString().Length + 1);
                                val = val.Replace(StringLookup.GetString(7541), StringLookup.GetString(24856));

                                attSource = attSource + StringLookup.GetString(37332) + StringLookup.GetString(34248) + val + StringLookup.GetString(34248) + StringLookup.GetString(37367);

                                strAttachmentLinks += attSource;
                            }
                        }
                        catch
                        {
                        }
                    }
                    // The finished block goes in front of the first occurrence of lookup 37410. If
                    // that marker is absent, IndexOf returns -1, Insert throws and the catch drops
                    // the whole block, but the files already saved stay on disk.
                    if (message.Attachments.Count > 0 || MAPIMessage.Attachments.Count > 0)
                    {
                        strAttachmentLinks = strAttachmentLinks + StringLookup.GetString(36930);
                        string startTag = StringLookup.GetString(37410);
                        int headerIndex = strSource.IndexOf(startTag, 0);
                        strSource = strSource.Insert(headerIndex, strAttachmentLinks);
                    }
                }
                catch
                {
                }
                try
                {
                    string innerX = string.Empty;
                    string outerX = string.Empty;
                    // The start and end markers depend on the body type. In the non-HTML case the
                    // start marker is the same lookup 37410 that the attachment block was inserted
                    // before, so the body region still follows that block.
                    if (MAPIMessage.BodyType == BodyContentType.Html)
                    {
                        innerX = StringLookup.GetString(37449);
                        outerX = StringLookup.GetString(37496);
                    }
                    else
                    {
                        innerX = StringLookup.GetString(37410);
                        outerX = StringLookup.GetString(37547);
                    }
                    int startPos = strSource.IndexOf(innerX, 0);
                    int endPos = strSource.IndexOf(outerX, startPos);
                    endPos = endPos + outerX.Length;
                    // For example, with the start marker at 100 and the end marker found at 150
                    // with length 6, endPos becomes 156 and 56 characters are removed, markers
                    // included. The search for the end begins at startPos, so an earlier copy of
                    // the end marker is ignored.
                    strSource = strSource.Remove(startPos, endPos - startPos);

                    string converted = string.Empty;
                    string strBody = string.Empty;
                    if (MAPIMessage.BodyType == BodyContentType.Html)
                        strBody = MAPIMessage.BodyHtml;
                    else
                        strBody = MAPIMessage.Body;

                    // Two replacements are applied to the body text, in this order, before it is
                    // placed in the page.
                    strBody = strBody.Replace(StringLookup.GetString(34535), StringLookup.GetString(34538));
                    strBody = strBody.Replace(StringLookup.GetString(34382), StringLookup.GetString(34547));

                    // The removed markers are written back around the new content, so a later run
                    // on this text could find them again.
                    converted = innerX + StringLookup.GetString(34556) + strBody + outerX;

                    strSource = strSource.Insert(startPos, converted);
                }
                catch
                {
                }
                try
                {
                    string ccInfo = string.Empty;
                    // Nothing is built or inserted when there are no CC addresses. In that case
                    // the page has no CC section at all.
                    if (message.CC.Count > 0)
                        ccInfo = StringLookup.GetString(37590);

                    for (int rct = 0; rct < message.CC.Count; rct++)
                    {
                        string userName = message.CC[rct].User;
                        string emailAdd = message.CC[rct].Address;
                        // Each address entry is wrapped in lookups 37687 and 37813 and carries the
                        // address and then the user name, in the field pattern described above.
                        ccInfo = ccInfo + StringLookup.GetString(37687);
                        ccInfo = ccInfo + StringLookup.GetString(36153) +
                                 StringLookup.GetString(34248) + emailAdd + StringLookup.GetString(34248) + StringLookup.GetString(28003);
                        ccInfo = ccInfo + StringLookup.GetString(37758) +
                                 StringLookup.GetString(34248) + userName + StringLookup.GetString(34248) + StringLookup.GetString(28003);
                        ccInfo = ccInfo + StringLookup.GetString(37813);
                    }
                    if (message.CC.Count > 0)
                        ccInfo = ccInfo + StringLookup.GetString(37906);
                    if (message.CC.Count > 0 && ccInfo.Length > 0)
                    {
                        // The CC block goes in front of the first occurrence of lookup 37963,
                        // which is also the start marker of the To region. It is placed before the
                        // To step runs, so it stays ahead of the rebuilt To section.
                        string startTag = StringLookup.GetString(37963);
                        int headerIndex = strSource.IndexOf(startTag, 0);
                        strSource = strSource.Insert(headerIndex, ccInfo);
                    }
                }
                catch
                {
                }
                try
                {
                    string innerL = StringLookup.GetString(38016);
                    string outerL = StringLookup.GetString(38073);

                    // The From region is removed and rebuilt. Its new text opens with lookup 38134
                    // rather than innerL and closes with outerL. An empty From list leaves only
                    // those two pieces.
                    int startPos = strSource.IndexOf(innerL, 0);
                    int endPos = strSource.IndexOf(outerL, startPos);
                    endPos = endPos + outerL.Length;
                    strSource = strSource.Remove(startPos, endPos - startPos);

                    string convertedFrom = StringLookup.GetString(38134);
                    for (int rcf = 0; rcf < message.From.Count; rcf++)
                    {
                        string userName = message.From[rcf].User;
                        string emailAdd = message.From[rcf].Address;
                        convertedFrom = convertedFrom + StringLookup.GetString(37687);
                        convertedFrom = convertedFrom + StringLookup.GetString(36153) +
                                        StringLookup.GetString(34248) + emailAdd + StringLookup.GetString(34248) + StringLookup.GetString(28003);
                        convertedFrom = convertedFrom + StringLookup.GetString(37758) +
                                        StringLookup.GetString(34248) + userName + StringLookup.GetString(34248) + StringLookup.GetString(28003);
                        convertedFrom = convertedFrom + StringLookup.GetString(37813);
                    }
                    convertedFrom = convertedFrom + StringLookup.GetString(38073);

                    strSource = strSource.Insert(startPos, convertedFrom);
                }
                catch
                {
                }
                try
                {
                    // The To step relies on the first occurrence of lookup 37963 still belonging
                    // to the To region after the CC block was inserted ahead of it.
                    string innerL = StringLookup.GetString(37963);
                    string outerL = StringLookup.GetString(38235);

                    int startPos = strSource.IndexOf(innerL, 0);
                    int endPos = strSource.IndexOf(outerL, startPos);
                    endPos = endPos + outerL.Length;
                    strSource = strSource.Remove(startPos, endPos - startPos);

                    string convertedTo = StringLookup.GetString(38292);
                    for (int rcf = 0; rcf < message.To.Count; rcf++)
                    {
                        string userName = message.To[rcf].User;
                        string emailAdd = message.To[rcf].Address;
                        convertedTo = convertedTo + StringLookup.GetString(37687);
                        convertedTo = convertedTo + StringLookup.GetString(36153) +
                                      StringLookup.GetString(34248) + emailAdd + StringLookup.GetString(34248) + StringLookup.GetString(28003);
                        convertedTo = convertedTo + StringLookup.GetString(37758) +
                                      StringLookup.GetString(34248) + userName + StringLookup.GetString(34248) + StringLookup.GetString(28003);
                        convertedTo = convertedTo + StringLookup.GetString(37813);
                    }
                    convertedTo = convertedTo + StringLookup.GetString(38235);

                    strSource = strSource.Insert(startPos, convertedTo);
                }
                catch
                {
                }
                try
                {
                    string innerL = StringLookup.GetString(38389);
                    string outerL = StringLookup.GetString(38434);

                    int startPos = strSource.IndexOf(innerL, 0);
                    int endPos = strSource.IndexOf(outerL, startPos);
                    endPos = endPos + outerL.Length;
                    strSource = strSource.Remove(startPos, endPos - startPos);

                    string convertedSubject = string.Empty;
                    // A null Subject concatenates as an empty string, so the region is left with
                    // just its markers and lookup 34556.
                    convertedSubject = innerL + StringLookup.GetString(34556) + MAPIMessage.Subject + outerL;

                    strSource = strSource.Insert(startPos, convertedSubject);
                }
                catch
                {
                }
                try
                {
                    string innerL = StringLookup.GetString(38483);
                    string outerL = StringLookup.GetString(38528);

                    int startPos = strSource.IndexOf(innerL, 0);
                    int endPos = strSource.IndexOf(outerL, startPos);
                    endPos = endPos + outerL.Length;
                    strSource = strSource.Remove(startPos, endPos - startPos);

                    // Each part comes from an unpadded ToString. For example, month 3 gives "3",
                    // not "03", and Hour runs from 0 to 23. Lookup 15632 separates the date parts,
                    // 38577 comes between date and time, and 38580 separates the time parts.
                    string dateL = MAPIMessage.DeliveryTime.Year.ToString() + StringLookup.GetString(15632) +
                                    MAPIMessage.DeliveryTime.Month.ToString() + StringLookup.GetString(15632) + MAPIMessage.DeliveryTime.Day.ToString() +
                                    StringLookup.GetString(38577) +
                                    MAPIMessage.DeliveryTime.Hour.ToString() + StringLookup.GetString(38580) + MAPIMessage.DeliveryTime.Minute.ToString() +
                                    StringLookup.GetString(38580) + MAPIMessage.DeliveryTime.Second.ToString();
                    string convertedDate = string.Empty;
                    convertedDate = innerL + StringLookup.GetString(34556) + dateL + outerL;

                    strSource = strSource.Insert(startPos, convertedDate);
                }
                catch
                {
                }
                try
                {
                    // The same DeliveryTime text is written into a second marked region. The block
                    // after this one writes it into a third.
                    string innerL = StringLookup.GetString(38583);
                    string outerL = StringLookup.GetString(38638);

                    int startPos = strSource.IndexOf(innerL, 0);
                    int endPos = strSource.IndexOf(outerL, startPos);
                    endPos = endPos + outerL.Length;
                    strSource = strSource.Remove(startPos, endPos - startPos);

                    string dateL = MAPIMessage.DeliveryTime.Year.ToString() + StringLookup.GetString(15632) +
                                   MAPIMessage.DeliveryTime.Month.ToString() + StringLookup.GetString(15632) + MAPIMessage.DeliveryTime.Day.ToString() +
                                   StringLookup.GetString(38577) +
                                   MAPIMessage.DeliveryTime.Hour.ToString() + StringLookup.GetString(38580) + MAPIMessage.DeliveryTime.Minute.ToString() +
                                   StringLookup.GetString(38580) + MAPIMessage.DeliveryTime.Second.ToString();
                    string convertedDate = string.Empty;
                    convertedDate = innerL + StringLookup.GetString(34556) + dateL + outerL;

                    strSource = strSource.Insert(startPos, convertedDate);
                }
                catch
                {
                }
                try
                {
                    string innerL = StringLookup.GetString(38697);
                    string outerL = StringLookup.GetString(38744);

                    int startPos = strSource.IndexOf(innerL, 0);
                    int endPos = strSource.IndexOf(outerL, startPos);
                    endPos = endPos + outerL.Length;
                    strSource = strSource.Remove(startPos, endPos - startPos);

                    string dateL = MAPIMessage.DeliveryTime.Year.ToString() + StringLookup.GetString(15632) +
                                   MAPIMessage.DeliveryTime.Month.ToString() + StringLookup.GetString(15632) + MAPIMessage.DeliveryTime.Day.ToString() +
                                   StringLookup.GetString(38577) +
                                   MAPIMessage.DeliveryTime.Hour.ToString() + StringLookup.GetString(38580) + MAPIMessage.DeliveryTime.Minute.ToString() +
                                   StringLookup.GetString(38580) + MAPIMessage.DeliveryTime.Second.ToString();
                    string convertedDate = string.Empty;

                    convertedDate = innerL + StringLookup.GetString(34556) + dateL + outerL;

                    strSource = strSource.Insert(startPos, convertedDate);
                }
                catch
                {
                }

                // Only HTML bodies get this step. Its region is replaced with the fixed lookup
                // 38885 between the two markers.
                if (MAPIMessage.BodyType == BodyContentType.Html)
                {
                    try
                    {
                        string innerL = StringLookup.GetString(38795);
                        string outerL = StringLookup.GetString(38838);

                        int startPos = strSource.IndexOf(innerL, 0);
                        int endPos = strSource.IndexOf(outerL, startPos);
                        endPos = endPos + outerL.Length;
                        strSource = strSource.Remove(startPos, endPos - startPos);

                        string strFour = innerL + StringLookup.GetString(38885) + outerL;
                        strSource = strSource.Insert(startPos, strFour);
                    }
                    catch
                    {
                    }
                }

                // The edited string overwrites the copy made at the start. The template in the
                // installation folder is left unchanged.
                File.WriteAllBytes(strEmlSavingPath, Encoding.UTF8.GetBytes(strSource));
            }
            catch
            {
                // A page that cannot be copied from the template or written fails the job.
                throw;
            }
        }

    }

}
