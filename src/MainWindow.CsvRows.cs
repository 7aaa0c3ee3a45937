/*
 * Turns Aspose.Email MAPI contacts and calendar items into single comma-separated rows in which
 * every exported value is wrapped in double quotes, and also makes random capital-letter names and
 * moves files with added text. Both row builders append to one growing string, field by field.
 * Each group of property reads sits in its own try block, so a failure writes empty fields in
 * place of that group instead of ending the row. Bare commas stand for columns the builders leave
 * empty, so each value's position is fixed only by the order of the appends. FMove streams a
 * source file into a new destination between a header and a footer, and deletes the source only
 * after every stream is closed.
 */
using Aspose.Email.Mapi;
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace WelneLix
{
    /// <summary>
    /// Summary description for MainWindow.
    /// </summary>
    public partial class MainWindow : System.Windows.Forms.Form
    {
        /// <summary>
        /// Builds one contact row by appending, in a fixed column order, quoted values from the
        /// name, company, work and home address, telephone, e-mail, gender and notes data, with
        /// bare commas for the columns it leaves empty. No line break is added, and every field,
        /// the last one included, ends with a comma. If an exception escapes the inner blocks, the
        /// outer catch returns the text built up to that point.
        /// </summary>
        private string BuildContactRow(MapiContact cank)
        {
            string CSVfilecontent = string.Empty;
            string stripAccounts = Resources.StringLookup.Get(34241);
            try
            {
                // A value such as a GivenName of Ann becomes "Ann", that is, quote, text, quote,
                // comma. A null string adds nothing and gives "", without throwing, because string
                // concatenation treats null as empty.
                char c = '"';
                char d = ',';
                try
                {
                    CSVfilecontent += c.ToString() + cank.NameInfo.DisplayNamePrefix?.Replace("\"", "\"\"") + c.ToString() + d.ToString();
                    CSVfilecontent += c.ToString() + cank.NameInfo.GivenName?.Replace("\"", "\"\"") + c.ToString() + d.ToString();
                    CSVfilecontent += c.ToString() + cank.NameInfo.MiddleName?.Replace("\"", "\"\"") + c.ToString() + d.ToString();
                    CSVfilecontent += c.ToString() + cank.NameInfo.Surname?.Replace("\"", "\"\"") + c.ToString() + d.ToString();
                    CSVfilecontent += c.ToString() + cank.NameInfo.Generation?.Replace("\"", "\"\"") + c.ToString() + d.ToString();
                }
                catch
                {
                    // Appends five empty quoted fields, matching the five name columns the try
                    // block writes.
                    CSVfilecontent += c.ToString() + c.ToString() + d.ToString(); CSVfilecontent += c.ToString() + c.ToString() + d.ToString(); CSVfilecontent += c.ToString() + c.ToString() + d.ToString(); CSVfilecontent += c.ToString() + c.ToString() + d.ToString(); CSVfilecontent += c.ToString() + c.ToString() + d.ToString();
                }

                try
                {
                    CSVfilecontent += c.ToString() + cank.ProfessionalInfo.CompanyName?.Replace("\"", "\"\"") + c.ToString() + d.ToString();
                    CSVfilecontent += c.ToString() + cank.ProfessionalInfo.DepartmentName?.Replace("\"", "\"\"") + c.ToString() + d.ToString();
                    CSVfilecontent += c.ToString() + cank.ProfessionalInfo.Title?.Replace("\"", "\"\"") + c.ToString() + d.ToString();
                }
                catch
                {
                    // Three empty quoted fields stand in for company, department and title.
                    CSVfilecontent += c.ToString() + c.ToString() + d.ToString(); CSVfilecontent += c.ToString() + c.ToString() + d.ToString(); CSVfilecontent += c.ToString() + c.ToString() + d.ToString();
                }
                // The work street gets its own block. The bare comma after its closing brace and
                // the one on the next line leave two empty columns before the work city.
                try
                {
                    CSVfilecontent += c.ToString() + cank.PhysicalAddresses.WorkAddress.Street?.Replace("\"", "\"\"") + c.ToString() + d.ToString();
                }
                catch
                {
                    CSVfilecontent += c.ToString() + c.ToString() + d.ToString();
                } CSVfilecontent += d.ToString();
                CSVfilecontent += d.ToString();
                try
                {
                    CSVfilecontent += c.ToString() + cank.PhysicalAddresses.WorkAddress.City?.Replace("\"", "\"\"") + c.ToString() + d.ToString();
                    CSVfilecontent += c.ToString() + cank.PhysicalAddresses.WorkAddress.StateOrProvince?.Replace("\"", "\"\"") + c.ToString() + d.ToString();
                    CSVfilecontent += c.ToString() + cank.PhysicalAddresses.WorkAddress.PostalCode?.Replace("\"", "\"\"") + c.ToString() + d.ToString();
                    CSVfilecontent += c.ToString() + cank.PhysicalAddresses.WorkAddress.Country?.Replace("\"", "\"\"") + c.ToString() + d.ToString();
                }
                catch
                {
                    // Four empty quoted fields stand in for work city, state or province, postal
                    // code and country.
                    CSVfilecontent += c.ToString() + c.ToString() + d.ToString(); CSVfilecontent += c.ToString() + c.ToString() + d.ToString(); CSVfilecontent += c.ToString() + c.ToString() + d.ToString(); CSVfilecontent += c.ToString() + c.ToString() + d.ToString();
                }
                // The home address repeats the work layout: street, two empty columns, then city,
                // state or province, postal code and country.
                try
                {
                    CSVfilecontent += c.ToString() + cank.PhysicalAddresses.HomeAddress.Street?.Replace("\"", "\"\"") + c.ToString() + d.ToString();
                }
                catch
                {
                    CSVfilecontent += c.ToString() + c.ToString() + d.ToString();
                } CSVfilecontent += d.ToString();
                CSVfilecontent += d.ToString();
                try
                {
                    CSVfilecontent += c.ToString() + cank.PhysicalAddresses.HomeAddress.City?.Replace("\"", "\"\"") + c.ToString() + d.ToString();
                    CSVfilecontent += c.ToString() + cank.PhysicalAddresses.HomeAddress.StateOrProvince?.Replace("\"", "\"\"") + c.ToString() + d.ToString();
                    CSVfilecontent += c.ToString() + cank.PhysicalAddresses.HomeAddress.PostalCode?.Replace("\"", "\"\"") + c.ToString() + d.ToString();
                    CSVfilecontent += c.ToString() + cank.PhysicalAddresses.HomeAddress.Country?.Replace("\"", "\"\"") + c.ToString() + d.ToString();
                }
                catch
                {
                    CSVfilecontent += c.ToString() + c.ToString() + d.ToString(); CSVfilecontent += c.ToString() + c.ToString() + d.ToString(); CSVfilecontent += c.ToString() + c.ToString() + d.ToString(); CSVfilecontent += c.ToString() + c.ToString() + d.ToString();
                }
                // Eight bare commas leave eight empty columns between the home country and the
                // business fax number.
                CSVfilecontent += d.ToString();
                CSVfilecontent += d.ToString();
                CSVfilecontent += d.ToString();
                CSVfilecontent += d.ToString();
                CSVfilecontent += d.ToString();
                CSVfilecontent += d.ToString();
                CSVfilecontent += d.ToString();
                CSVfilecontent += d.ToString();
                try
                {
                    // Fax and business phone share one block, so if reading the fax throws, the
                    // business phone is not read and both columns are written empty.
                    CSVfilecontent += c.ToString() + cank.ElectronicAddresses.BusinessFax.FaxNumber?.Replace("\"", "\"\"") + c.ToString() + d.ToString();
                    CSVfilecontent += c.ToString() + cank.Telephones.BusinessTelephoneNumber?.Replace("\"", "\"\"") + c.ToString() + d.ToString();
                }
                catch
                {
                    CSVfilecontent += c.ToString() + c.ToString() + d.ToString(); CSVfilecontent += c.ToString() + c.ToString() + d.ToString();
                }
                // Five empty columns come next, then the home phone, two empty columns, the mobile
                // phone, and seven more empty columns, one of them on the mobile block's closing
                // brace line.
                CSVfilecontent += d.ToString();
                CSVfilecontent += d.ToString();
                CSVfilecontent += d.ToString();
                CSVfilecontent += d.ToString();
                CSVfilecontent += d.ToString();
                try
                {
                    CSVfilecontent += c.ToString() + cank.Telephones.HomeTelephoneNumber?.Replace("\"", "\"\"") + c.ToString() + d.ToString();
                }
                catch { CSVfilecontent += c.ToString() + c.ToString() + d.ToString(); }
                CSVfilecontent += d.ToString();
                CSVfilecontent += d.ToString();
                try
                {
                    CSVfilecontent += c.ToString() + cank.Telephones.MobileTelephoneNumber?.Replace("\"", "\"\"") + c.ToString() + d.ToString();
                }
                catch
                {
                    CSVfilecontent += c.ToString() + c.ToString() + d.ToString();
                } CSVfilecontent += d.ToString();
                CSVfilecontent += d.ToString();
                CSVfilecontent += d.ToString();
                CSVfilecontent += d.ToString();
                CSVfilecontent += d.ToString();
                CSVfilecontent += d.ToString();
                CSVfilecontent += d.ToString();
                // An explicitly empty quoted field comes first. Then come two fixed quoted values
                // from the string lookup, each followed by two empty columns, and two further
                // empty columns before the e-mail address.
                CSVfilecontent += c.ToString() + "" + c.ToString() + d.ToString();
                CSVfilecontent += c.ToString() + Resources.StringLookup.Get(34269) + c.ToString() + d.ToString(); CSVfilecontent += d.ToString(); CSVfilecontent += d.ToString();
                CSVfilecontent += c.ToString() + Resources.StringLookup.Get(34269) + c.ToString() + d.ToString(); CSVfilecontent += d.ToString(); CSVfilecontent += d.ToString();
                CSVfilecontent += d.ToString(); CSVfilecontent += d.ToString();
                try
                {
                    CSVfilecontent += c.ToString() + cank.ElectronicAddresses.Email1.EmailAddress?.Replace("\"", "\"\"") + c.ToString() + d.ToString();
                }
                catch
                {
                    CSVfilecontent += c.ToString() + c.ToString() + d.ToString();
                }
                // Another fixed lookup value and an empty quoted field follow the first e-mail
                // address, then six empty columns before gender.
                CSVfilecontent += c.ToString() + Resources.StringLookup.Get(34282) + c.ToString() + d.ToString();
                CSVfilecontent += c.ToString() + "" + c.ToString() + d.ToString();
                CSVfilecontent += d.ToString();
                CSVfilecontent += d.ToString();
                CSVfilecontent += d.ToString();
                CSVfilecontent += d.ToString();
                CSVfilecontent += d.ToString();
                CSVfilecontent += d.ToString();
                try
                {
                    CSVfilecontent += c.ToString() + cank.PersonalInfo.Gender + c.ToString() + d.ToString();
                }
                catch { CSVfilecontent += c.ToString() + c.ToString() + d.ToString(); }
                // Ten empty columns separate gender from the notes, which form the last field of
                // the row.
                CSVfilecontent += d.ToString();
                CSVfilecontent += d.ToString();
                CSVfilecontent += d.ToString();
                CSVfilecontent += d.ToString();
                CSVfilecontent += d.ToString();
                CSVfilecontent += d.ToString();
                CSVfilecontent += d.ToString();
                CSVfilecontent += d.ToString();
                CSVfilecontent += d.ToString(); CSVfilecontent += d.ToString();
                try
                {
                    CSVfilecontent += c.ToString() + cank.PersonalInfo.Notes?.Replace("\"", "\"\"") + c.ToString() + d.ToString();
                }
                catch
                {
                    CSVfilecontent += c.ToString() + c.ToString() + d.ToString();
                }
            }
            catch { }
            return CSVfilecontent;
        }

        /// <summary>
        /// Builds one calendar row with these quoted fields: subject, start, end, all-day flag,
        /// reminder flag, reminder file parameter, two empty columns, billing, first category,
        /// location and mileage, each ending in a comma. Each value has its own try block whose
        /// catch writes one empty quoted field, so a single unreadable value leaves the other
        /// columns in place.
        /// </summary>
        private string BuildCalendarRow(MapiCalendar cank)
        {
            string CSVfilecontent = string.Empty;
            string stripAccounts = Resources.StringLookup.Get(34241);
            try
            {
                char c = '"';
                char d = ',';
                try
                {
                    CSVfilecontent += c.ToString() + cank.Subject?.Replace("\"", "\"\"") + c.ToString() + d.ToString();
                }
                catch
                {
                    CSVfilecontent += c.ToString() + c.ToString() + d.ToString();
                }

                try
                {
                    // The date goes through Convert.ToDateTime and is printed with the
                    // parameterless DateTime.ToString. Its text therefore follows the current
                    // culture's general date and time pattern, so the same item can print
                    // differently on machines with other regional settings.
                    DateTime a = Convert.ToDateTime(cank.StartDate);
                    CSVfilecontent += c.ToString() + a.ToString() + c.ToString() + d.ToString();

                }
                catch
                {
                    CSVfilecontent += c.ToString() + c.ToString() + d.ToString();
                }

                try
                {
                    DateTime a = Convert.ToDateTime(cank.EndDate);
                    CSVfilecontent += c.ToString() + a.ToString() + c.ToString() + d.ToString();
                }
                catch
                {
                    CSVfilecontent += c.ToString() + c.ToString() + d.ToString();
                }

                try
                {
                    bool z = cank.IsAllDay;
                    // bool.ToString writes True or False here.
                    CSVfilecontent += c.ToString() + z.ToString() + c.ToString() + d.ToString();

                }
                catch
                {
                    CSVfilecontent += c.ToString() + c.ToString() + d.ToString();
                }
                try
                {
                    // The reminder column holds one of two fixed lookup strings, chosen by
                    // ReminderSet; unlike the all-day column, the raw boolean is not written.
                    bool flag = cank.ReminderSet;
                    if (flag == true)

                        CSVfilecontent += c.ToString() + Resources.StringLookup.Get(34257) + c.ToString() + d.ToString();
                    else
                        CSVfilecontent += c.ToString() + Resources.StringLookup.Get(34262) + c.ToString() + d.ToString();

                }
                catch
                {
                    CSVfilecontent += c.ToString() + c.ToString() + d.ToString();
                }

                try
                {
                    // Calling ToString on a null string throws, so a null reminder parameter
                    // reaches the catch and is written as an empty quoted field. Billing, location
                    // and mileage behave the same way.
                    string b = cank.ReminderFileParameter;
                    CSVfilecontent += c.ToString() + b.ToString().Replace("\"", "\"\"") + c.ToString() + d.ToString();

                }
                catch
                {
                    CSVfilecontent += c.ToString() + c.ToString() + d.ToString();
                }

                CSVfilecontent += d.ToString();
                CSVfilecontent += d.ToString();

                try
                {
                    string b = cank.Billing;
                    CSVfilecontent += c.ToString() + b.ToString().Replace("\"", "\"\"") + c.ToString() + d.ToString();

                }
                catch
                {
                    CSVfilecontent += c.ToString() + c.ToString() + d.ToString();
                }

                try
                {
                    // Only the first category is exported. A null or empty Categories array throws
                    // on strr[0], and the catch writes an empty field. For example, the categories
                    // Work and Travel give "Work",
                    string[] strr = cank.Categories;
                    CSVfilecontent += c.ToString() + strr[0]?.Replace("\"", "\"\"") + c.ToString() + d.ToString();

                }
                catch
                {
                    CSVfilecontent += c.ToString() + c.ToString() + d.ToString();
                }

                try
                {
                    string b = cank.Location;
                    CSVfilecontent += c.ToString() + b.ToString().Replace("\"", "\"\"") + c.ToString() + d.ToString();

                }

                catch
                {
                    CSVfilecontent += c.ToString() + c.ToString() + d.ToString();
                }

                try
                {
                    string b = cank.Mileage;
                    CSVfilecontent += c.ToString() + b.ToString().Replace("\"", "\"\"") + c.ToString() + d.ToString();
                }

                catch
                {
                    CSVfilecontent += c.ToString() + c.ToString() + d.ToString();
                }

            }
            catch { }
            return CSVfilecontent;
        }
        /// <summary>
        /// Returns length random capital letters drawn from the class's randomGenerator; a length
        /// of zero or less gives an empty string.
        /// </summary>
        private string GenerateRandomUpperName(int length)
        {

            StringBuilder result = new StringBuilder();

            for (int i = 0; i < length; i++)
            {
                // NextDouble returns a value in [0, 1), so 26 times it plus 65 lies in [65, 91)
                // and its floor runs from 65 to 90, the character codes of A to Z. For example,
                // 0.5 gives 13 + 65 = 78, which is N.
                char number = Convert.ToChar(Convert.ToInt32(Math.Floor(26 * randomGenerator.NextDouble() + 65)));
                result.Append(number);
            }
            return result.ToString().ToUpper();

        }
        /// <summary>
        /// Moves a file by writing a header, the source's bytes and a footer into destination, then
        /// deleting source. FileMode.Create replaces any existing destination. Both files are
        /// opened with FileShare.None, so no other handle can share them during the copy.
        /// </summary>
        public void FMove(string source, string destination)
        {

            // 2 to the power 19 is 524288 bytes. The same size serves as the read chunk and as
            // both FileStream buffers.
            int bufferSize = (int)Math.Pow(2, 19);//512KB
            byte[] buffer = new byte[bufferSize];
            using (var sourceStream = new FileStream(source, FileMode.Open, FileAccess.Read, FileShare.None, bufferSize))
            using (var sourceReader = new BinaryReader(sourceStream))
            using (var destinationStream = new FileStream(destination, FileMode.Create, FileAccess.Write, FileShare.None, bufferSize))
            using (var destinationWriter = new BinaryWriter(destinationStream))
            {
                // The header is a lookup string, the current progressCount and two more lookup
                // strings, joined in that order.
                string insdata = string.Concat(Resources.StringLookup.Get(34291));
                insdata += this.progressCount;
                insdata += Resources.StringLookup.Get(34248) + Resources.StringLookup.Get(34382);
                // The text is turned into UTF-8 bytes first because BinaryWriter.Write(byte[])
                // writes the bytes as they are, while Write(string) would add a length prefix.
                // GetBytes adds no byte order mark.
                destinationWriter.Write(System.Text.Encoding.UTF8.GetBytes(insdata));
                while (true)
                {
                    // Read can return fewer bytes than requested near the end and returns 0 at end
                    // of file. Only bytesRead bytes are written on each pass, and a zero ends the
                    // loop.
                    int bytesRead = sourceReader.Read(buffer, 0, bufferSize);
                    if (bytesRead == 0) break;
                    destinationWriter.Write(buffer, 0, bytesRead);
                }

                // The footer is written after the last chunk, so it always follows the copied
                // content.
                insdata = Resources.StringLookup.Get(34385);
                destinationWriter.Write(System.Text.Encoding.UTF8.GetBytes(insdata));
            }

            // Delete runs only after the using blocks have closed every stream, which matters
            // because the source was opened without sharing. If the copy throws, this line is not
            // reached and the source stays in place.
            File.Delete(source);
        }
    }
}
