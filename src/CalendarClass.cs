/*
 * Holds one calendar entry's sender, serial, subject, start and end dates, all as plain strings
 * that are not parsed or checked.
 */
namespace WelneLix
{
    public class CalendarClass
    {
        public CalendarClass()
        {
        }


        public string SenderName { get; set; }
        public string Serial { get; set; }
        public string Subject { get; set; }
        public string StartingDate { get; set; }
        public string EndingDate { get; set; }
    }
}
