/*
 * Fills a vCard template with one contact's fields and writes the result to a file. ExportContact
 * reads the template text again on each call. It then runs a fixed sequence of marker-replacement
 * steps, each wrapped in its own empty catch, so a failure in one field leaves the others
 * untouched. Every step finds a start marker and the first end marker after it, cuts that span,
 * and reinserts both markers around the field value; some later steps depend on markers that
 * earlier steps put back. The finished text creates strOutFilePathName for the first card and is
 * appended for each later one, and the shared progressCount counts successful writes.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Aspose.Email.Mapi;
namespace WelneLix
{
    public partial class MainWindow : Form
    {
        /// <summary>
        /// Builds one card per call from the template and adds it to the output file. A field that
        /// cannot be placed is skipped; a failure to read the template or to write the file is
        /// passed on to the caller, and progressCount is not advanced.
        /// </summary>
        private void ExportContact(MapiContact oOutlookContactItem, string strOutFilePathName)
        {
            try
            {
                // strInstallationPath is concatenated directly, so it must already end with a
                // directory separator. Reading the template for every contact gives each card a
                // fresh copy, with none of the previous contact's values left in it.
                string strTmpOutlookCardPathName = strInstallationPath + "OutlookCard.vcf";
                byte[] bArr = File.ReadAllBytes(strTmpOutlookCardPathName);
                // The marker searches below all work on this decoded text, so the template's
                // markers must survive UTF-8 decoding unchanged.
                string strVCard = System.Text.Encoding.UTF8.GetString(bArr);

                try
                {
                    // strOldff and strNewff are shared by the HTML-body step and the plain-body
                    // step, which both write into the same home address span.
                    string strOldff = string.Empty;
                    string strNewff = string.Empty;
                    // An exception anywhere in the HTML step jumps to the outer catch, which also
                    // skips the plain-body step below. When both bodies are non-empty and both
                    // steps succeed, the plain body wins, because it replaces whatever lies
                    // between the same two markers.
                    if (oOutlookContactItem.BodyType == BodyContentType.Html)
                    {
                        string strBody = oOutlookContactItem.BodyHtml;
                        if (strBody.Length > 0)
                        {
                            // Each double quote becomes a backslash followed by a slash, so the
                            // value holds no bare quote after the backslash-quote that is put in
                            // front of it.
                            strBody = strBody.Replace("\"", "\\/");
                            strOldff = "ADR;HOME;ENCODING=QUOTED-PRINTABLE:";
                            strNewff = "LABEL;HOME;QUOTED-PRINTABLE;ENCODING=QUOTED-PRINTABLE:";
                            // If the start marker is missing, IndexOf returns -1, and searching
                            // for the end marker from -1 throws ArgumentOutOfRangeException. The
                            // body is then skipped through the catch.
                            int intOldPosff = strVCard.IndexOf(strOldff, 0);
                            int intNewPosff = strVCard.IndexOf(strNewff, intOldPosff);
                            intNewPosff = intNewPosff + strNewff.Length;
                            // The cut runs from the start of the start marker through the end of
                            // the end marker, so any placeholder text the template holds between
                            // them is dropped before the markers are put back.
                            strVCard = strVCard.Remove(intOldPosff, intNewPosff - intOldPosff);
                            string strrAddHomeRes = string.Empty;
                            // Backslashes become spaces after quotes have already become
                            // backslash-slash pairs. In both body steps an original quote
                            // therefore ends up as a space followed by a slash.
                            strBody = strBody.Replace("\\", " ");
                            strBody = strBody.Replace("\r\n", " ").Replace("\r", " ").Replace("\n", " ");
                            // Nothing separates the value from the end marker, so the end marker
                            // follows the text directly on the same line.
                            strrAddHomeRes = strOldff + "\\\"" + strBody + strNewff;
                            strVCard = strVCard.Insert(intOldPosff, strrAddHomeRes);
                        }
                    }
                    // This step runs on the text the HTML step left behind. Its own catch keeps a
                    // failure here from reaching the fields below.
                    try
                    {
                        string strBody = oOutlookContactItem.Body;
                        if (strBody.Length > 0)
                        {
                            strBody = strBody.Replace("\"", "\\/");
                            strOldff = "ADR;HOME;ENCODING=QUOTED-PRINTABLE:";
                            strNewff = "LABEL;HOME;QUOTED-PRINTABLE;ENCODING=QUOTED-PRINTABLE:";
                            int intOldPosff = strVCard.IndexOf(strOldff, 0);
                            int intNewPosff = strVCard.IndexOf(strNewff, intOldPosff);
                            intNewPosff = intNewPosff + strNewff.Length;
                            strVCard = strVCard.Remove(intOldPosff, intNewPosff - intOldPosff);
                            string strrAddHomeRes = string.Empty;
                            strBody = strBody.Replace("\\", " ");
                            // CRLF pairs and lone CR or LF are flattened, so the value stays on
                            // one card line.
                            strBody = strBody.Replace("\r\n", " ").Replace("\r", " ").Replace("\n", " ");
                            strrAddHomeRes = strOldff + "\\\"" + strBody + strNewff;
                            strVCard = strVCard.Insert(intOldPosff, strrAddHomeRes);
                        }
                    }
                    catch { }
                }
                catch { }

                try
                {
                    // Each field below follows the same cut-and-reinsert pattern. A null value, or
                    // a null object on the way to it, throws at the Length check, and the empty
                    // catch skips the field just as the length test skips an empty one.
                    string strBody = oOutlookContactItem.PhysicalAddresses.WorkAddress.City;
                    if (strBody.Length > 0)
                    {
                        strBody = strBody.Replace("\"", "\\/");
                        string strOld = "ADR;WORK;ENCODING=QUOTED-PRINTABLE:";
                        string strNew = "LABEL;WORK;QUOTED-PRINTABLE;ENCODING=QUOTED-PRINTABLE:";
                        int intOldPos = strVCard.IndexOf(strOld, 0);
                        int intNewPos = strVCard.IndexOf(strNew, intOldPos);
                        intNewPos = intNewPos + strNew.Length;
                        strVCard = strVCard.Remove(intOldPos, intNewPos - intOldPos);
                        string strrAddHomeRes = string.Empty;
                        strrAddHomeRes = strOld + "\\\"" + strBody + strNew;
                        strVCard = strVCard.Insert(intOldPos, strrAddHomeRes);
                    }
                }
                catch { }
                try
                {
                    string strBody = oOutlookContactItem.ProfessionalInfo.CompanyName;
                    if (strBody.Length > 0)
                    {
                        strBody = strBody.Replace("\"", "\\/");
                        string strOld = "ORG:";
                        string strNew = "ORG;CONTEXT=UNIT;";
                        int intOldPos = strVCard.IndexOf(strOld, 0);
                        int intNewPos = strVCard.IndexOf(strNew, intOldPos);
                        intNewPos = intNewPos + strNew.Length;
                        // Example: the template holds "ORG:--ORG;CONTEXT=UNIT;" at index 100 and
                        // CompanyName is Acme"Co". The end marker is found at 106, intNewPos
                        // becomes 123, Remove(100, 23) cuts all 23 characters, and the text
                        // inserted is ORG:\"Acme\/Co\/ORG;CONTEXT=UNIT;.
                        strVCard = strVCard.Remove(intOldPos, intNewPos - intOldPos);
                        string strrAddHomeRes = string.Empty;
                        strrAddHomeRes = strOld + "\\\"" + strBody + strNew;
                        strVCard = strVCard.Insert(intOldPos, strrAddHomeRes);
                    }
                }
                catch { }
                try
                {
                    // The work address country is written into the span headed by the OTHER
                    // address marker, not a WORK one.
                    string strBody = oOutlookContactItem.PhysicalAddresses.WorkAddress.Country;
                    if (strBody.Length > 0)
                    {
                        strBody = strBody.Replace("\"", "\\/");
                        string strOld = "ADR;OTHER;ENCODING=QUOTED-PRINTABLE:";
                        string strNew = "LABEL;OTHER;QUOTED-PRINTABLE;ENCODING=QUOTED-PRINTABLE:";
                        int intOldPos = strVCard.IndexOf(strOld, 0);
                        int intNewPos = strVCard.IndexOf(strNew, intOldPos);
                        intNewPos = intNewPos + strNew.Length;
                        strVCard = strVCard.Remove(intOldPos, intNewPos - intOldPos);
                        string strrAddHomeRes = string.Empty;
                        strrAddHomeRes = strOld + "\\\"" + strBody + strNew;
                        strVCard = strVCard.Insert(intOldPos, strrAddHomeRes);
                    }
                }
                catch { }

                try
                {
                    string strBody = oOutlookContactItem.ElectronicAddresses.BusinessFax.FaxNumber;
                    if (strBody.Length > 0)
                    {
                        strBody = strBody.Replace("\"", "\\/");
                        string strOld = "TEL;WORK:";
                        string strNew = "TEL;WORK;FAX:";
                        int intOldPos = strVCard.IndexOf(strOld, 0);
                        int intNewPos = strVCard.IndexOf(strNew, intOldPos);
                        intNewPos = intNewPos + strNew.Length;
                        strVCard = strVCard.Remove(intOldPos, intNewPos - intOldPos);
                        string strrAddHomeRes = string.Empty;
                        // Unlike the other steps, both markers go back side by side before the
                        // value, giving TEL;WORK:TEL;WORK;FAX:\"fax. This is why the fax step must
                        // run before the business-phone step.
                        strrAddHomeRes = strOld + strNew + "\\\"" + strBody;
                        strVCard = strVCard.Insert(intOldPos, strrAddHomeRes);
                    }
                }
                catch { }

                try
                {
                    // The start marker here is the end marker that the company step puts back.
                    // Searching from index 0 therefore lands on that reinserted marker, and the
                    // department text follows the company name.
                    string strBody = oOutlookContactItem.ProfessionalInfo.DepartmentName;
                    if (strBody.Length > 0)
                    {
                        strBody = strBody.Replace("\"", "\\/");
                        string strOld = "ORG;CONTEXT=UNIT;";
                        string strNew = "WORK;ICON=effbd7:";
                        int intOldPos = strVCard.IndexOf(strOld, 0);
                        int intNewPos = strVCard.IndexOf(strNew, intOldPos);
                        intNewPos = intNewPos + strNew.Length;
                        strVCard = strVCard.Remove(intOldPos, intNewPos - intOldPos);
                        string strrAddHomeRes = string.Empty;
                        strrAddHomeRes = strOld + "\\\"" + strBody + strNew;
                        strVCard = strVCard.Insert(intOldPos, strrAddHomeRes);
                    }
                }
                catch { }

                try
                {
                    string strBody = oOutlookContactItem.Telephones.BusinessTelephoneNumber;
                    if (strBody.Length > 0)
                    {
                        strBody = strBody.Replace("\"", "\\/");
                        string strOld = "TEL;WORK:";
                        string strNew = "TEL;WORK;FAX:";
                        int intOldPos = strVCard.IndexOf(strOld, 0);
                        int intNewPos = strVCard.IndexOf(strNew, intOldPos);
                        intNewPos = intNewPos + strNew.Length;
                        // After the fax step, the span found here is just the adjacent marker
                        // pair. Cutting it and reinserting it around the phone gives
                        // TEL;WORK:\"phoneTEL;WORK;FAX:\"fax, so both numbers are kept. With no
                        // fax, the phone replaces whatever the template holds between the markers.
                        strVCard = strVCard.Remove(intOldPos, intNewPos - intOldPos);
                        string strrAddHomeRes = string.Empty;
                        strrAddHomeRes = strOld + "\\\"" + strBody + strNew;
                        strVCard = strVCard.Insert(intOldPos, strrAddHomeRes);
                    }
                }
                catch { }

                try
                {
                    string strBody = oOutlookContactItem.PhysicalAddresses.WorkAddress.StateOrProvince;
                    if (strBody.Length > 0)
                    {
                        strBody = strBody.Replace("\"", "\\/");
                        // Marker matching is exact and case-sensitive. "ADR;WORK:" does not occur
                        // inside the city and street markers, because a semicolon, not a colon,
                        // follows WORK there.
                        string strOld = "ADR;WORK:";
                        string strNew = "ADR;DOM;WORK:";
                        int intOldPos = strVCard.IndexOf(strOld, 0);
                        int intNewPos = strVCard.IndexOf(strNew, intOldPos);
                        intNewPos = intNewPos + strNew.Length;
                        strVCard = strVCard.Remove(intOldPos, intNewPos - intOldPos);
                        string strrAddHomeRes = string.Empty;
                        strrAddHomeRes = strOld + "\\\"" + strBody + strNew;
                        strVCard = strVCard.Insert(intOldPos, strrAddHomeRes);
                    }
                }
                catch { }
                try
                {
                    string strBody = oOutlookContactItem.PhysicalAddresses.WorkAddress.Street;
                    if (strBody.Length > 0)
                    {
                        strBody = strBody.Replace("\"", "\\/");
                        // Street line breaks become spaces, but unlike the body steps, backslashes
                        // are kept, so a quote here stays as backslash-slash.
                        strBody = strBody.Replace("\r\n", " ").Replace("\r", " ").Replace("\n", " ");
                        string strOld = "ADR;WORK;ENCODING=QUOTED-PRINTABLE;ENCODING=QUOTED-PRINTABLE:";
                        string strNew = "LABEL;WORK;QUOTED-PRINTABLE;ENCODING=QUOTED-PRINTABLE:";
                        int intOldPos = strVCard.IndexOf(strOld, 0);
                        int intNewPos = strVCard.IndexOf(strNew, intOldPos);
                        intNewPos = intNewPos + strNew.Length;
                        strVCard = strVCard.Remove(intOldPos, intNewPos - intOldPos);
                        string strrAddHomeRes = string.Empty;
                        strrAddHomeRes = strOld + "\\\"" + strBody + strNew;
                        strVCard = strVCard.Insert(intOldPos, strrAddHomeRes);
                    }
                }
                catch { }
                try
                {
                    string strBody = oOutlookContactItem.ProfessionalInfo.Title;
                    if (strBody.Length > 0)
                    {
                        strBody = strBody.Replace("\"", "\\/");
                        // These markers use uppercase UTF-8, while the email and full-name markers
                        // use lowercase utf-8. The template must match each form exactly.
                        string strOld = "NICKNAME;CHARSET=UTF-8:";
                        string strNew = "NICKNAME;CHARSET=UTF-8;ENCODING=QUOTED-PRINTABLE:";
                        int intOldPos = strVCard.IndexOf(strOld, 0);
                        int intNewPos = strVCard.IndexOf(strNew, intOldPos);
                        intNewPos = intNewPos + strNew.Length;
                        strVCard = strVCard.Remove(intOldPos, intNewPos - intOldPos);
                        string strrAddHomeRes = string.Empty;
                        strrAddHomeRes = strOld + "\\\"" + strBody + strNew;
                        strVCard = strVCard.Insert(intOldPos, strrAddHomeRes);
                    }
                }
                catch { }

                try
                {
                    string strBody = oOutlookContactItem.ElectronicAddresses.Email1.EmailAddress;
                    if (strBody.Length > 0)
                    {
                        strBody = strBody.Replace("\"", "\\/");
                        string strOld = "EMAIL;INTERNET;CHARSET=utf-8:";
                        string strNew = "EMAIL;address_line:";
                        int intOldPos = strVCard.IndexOf(strOld, 0);
                        int intNewPos = strVCard.IndexOf(strNew, intOldPos);
                        intNewPos = intNewPos + strNew.Length;
                        strVCard = strVCard.Remove(intOldPos, intNewPos - intOldPos);
                        //For E-Mail Address of Contact
                        string strrAddHomeRes = string.Concat(new string[] { "EMAIL;INTERNET;CHARSET=utf-8:" });
                        // The email address is wrapped in plain double quotes with no leading
                        // backslash. The insert rebuilds three lines: the original start marker, a
                        // TYPE=INTERNET line holding the address, and a further TYPE=INTERNET
                        // prefix followed directly by the end marker. The literal \r\n gives these
                        // lines CRLF endings whatever line endings the template uses.
                        strrAddHomeRes += "\r\nEMAIL;INTERNET;CHARSET=utf-8;";
                        strrAddHomeRes = strrAddHomeRes + "TYPE=INTERNET:" + "\"" + strBody + "\"" + "\r\n";
                        strrAddHomeRes += "EMAIL;INTERNET;CHARSET=utf-8;";
                        strrAddHomeRes += "TYPE=INTERNET:";
                        strrAddHomeRes += strNew;
                        strVCard = strVCard.Insert(intOldPos, strrAddHomeRes);
                    }
                }
                catch { }

                try
                {
                    string strBody = oOutlookContactItem.NameInfo.GivenName;
                    if (strBody.Length > 0)
                    {
                        strBody = strBody.Replace("\"", "\\/");
                        string strOld = "N;CHARSET=UTF-8:";
                        string strNew = "N;CHARSET=UTF-8;ENCODING=QUOTED-PRINTABLE:";
                        int intOldPos = strVCard.IndexOf(strOld, 0);
                        int intNewPos = strVCard.IndexOf(strNew, intOldPos);
                        intNewPos = intNewPos + strNew.Length;
                        strVCard = strVCard.Remove(intOldPos, intNewPos - intOldPos);
                        string strrAddHomeRes = string.Empty;
                        // The search starts at index 0 and takes the first match, so the
                        // template's first occurrence of this marker text must be the given-name
                        // line.
                        strrAddHomeRes = strOld + "\\\"" + strBody + strNew;
                        strVCard = strVCard.Insert(intOldPos, strrAddHomeRes);
                    }
                }
                catch { }


                try
                {
                    string strBody = oOutlookContactItem.ElectronicAddresses.HomeFax.FaxNumber;
                    if (strBody.Length > 0)
                    {
                        strBody = strBody.Replace("\"", "\\/");
                        // The home fax is written between the fax marker and the next
                        // TEL;QUOTED-PRINTABLE marker that follows it.
                        string strOld = "TEL;FAX;ENCODING=QUOTED-PRINTABLE:";
                        string strNew = "TEL;QUOTED-PRINTABLE:";
                        int intOldPos = strVCard.IndexOf(strOld, 0);
                        int intNewPos = strVCard.IndexOf(strNew, intOldPos);
                        intNewPos = intNewPos + strNew.Length;
                        strVCard = strVCard.Remove(intOldPos, intNewPos - intOldPos);
                        string strrAddHomeRes = string.Empty;
                        strrAddHomeRes = strOld + "\\\"" + strBody + strNew;
                        strVCard = strVCard.Insert(intOldPos, strrAddHomeRes);
                    }
                }
                catch { }

                try
                {
                    string strBody = oOutlookContactItem.Telephones.HomeTelephoneNumber;
                    if (strBody.Length > 0)
                    {
                        strBody = strBody.Replace("\"", "\\/");
                        string strOld = "TEL;HOME:";
                        // The end marker is TEL;WORK:, which the business steps have already
                        // placed. The cut takes the template text between TEL;HOME: and that
                        // marker, and TEL;WORK: is put back after the home number, so the business
                        // numbers that follow it stay in place.
                        string strNew = "TEL;WORK:";
                        int intOldPos = strVCard.IndexOf(strOld, 0);
                        int intNewPos = strVCard.IndexOf(strNew, intOldPos);
                        intNewPos = intNewPos + strNew.Length;
                        strVCard = strVCard.Remove(intOldPos, intNewPos - intOldPos);
                        string strrAddHomeRes = string.Empty;
                        strrAddHomeRes = strOld + "\\\"" + strBody + strNew;
                        strVCard = strVCard.Insert(intOldPos, strrAddHomeRes);
                    }
                }
                catch { }

                try
                {
                    string strBody = oOutlookContactItem.NameInfo.Surname;
                    if (strBody.Length > 0)
                    {
                        strBody = strBody.Replace("\"", "\\/");
                        string strOld = "FN:";
                        // This short end marker also appears inside the email start marker, so the
                        // cut ends at whichever of the two comes first after FN:.
                        string strNew = ";CHARSET=utf-8:";
                        int intOldPos = strVCard.IndexOf(strOld, 0);
                        int intNewPos = strVCard.IndexOf(strNew, intOldPos);
                        intNewPos = intNewPos + strNew.Length;
                        strVCard = strVCard.Remove(intOldPos, intNewPos - intOldPos);
                        string strrAddHomeRes = string.Empty;
                        strrAddHomeRes = strOld + "\\\"" + strBody + strNew;
                        strVCard = strVCard.Insert(intOldPos, strrAddHomeRes);
                    }
                }
                catch { }

                try
                {
                    // WriteAllBytes with UTF8.GetBytes writes no byte-order mark. AppendAllText
                    // also writes UTF-8 without one by default, so the file keeps a single
                    // encoding across cards.
                    if (!File.Exists(strOutFilePathName))
                    {
                        File.WriteAllBytes(strOutFilePathName, System.Text.Encoding.UTF8.GetBytes(strVCard));
                        // progressCount is shared form state that rises by one per successful
                        // write and is never reset in this method.
                        progressCount++;
                    }
                    else
                    {
                        // Nothing is placed between cards, so consecutive cards are separated only
                        // if the template text ends with its own line break.
                        File.AppendAllText(strOutFilePathName,strVCard);
                        progressCount++;
                    }
                }
                catch { throw; }
            }
            catch { throw; }
        }
    }
}
