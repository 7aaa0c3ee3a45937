// Stand-in for Aspose.Email.Storage.Mbox: mboxrd files written and read with MimeKit (MimeParser in Mbox format);
// body lines matching ^>*From  get one more '>' on writing and lose one on reading.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using MimeKit;

namespace Aspose.Email.Storage.Mbox
{
    public abstract class MboxStorageWriter : IDisposable
    {
        protected Stream stream;

        public void WriteMessage(MailMessage message)
        {
            MimeMessage mime = message.ToMime();
            string sender = mime.From.Mailboxes.FirstOrDefault()?.Address ?? "MAILER-DAEMON";
            DateTime date = mime.Date == DateTimeOffset.MinValue ? DateTime.UtcNow : mime.Date.UtcDateTime;
            string from = "From " + sender + " " + date.ToString("ddd MMM ", CultureInfo.InvariantCulture)
                + date.Day.ToString().PadLeft(2) + date.ToString(" HH:mm:ss yyyy", CultureInfo.InvariantCulture) + "\n";
            byte[] head = System.Text.Encoding.ASCII.GetBytes(from);
            stream.Write(head, 0, head.Length);

            var options = FormatOptions.Default.Clone();
            options.NewLineFormat = NewLineFormat.Unix;
            byte[] raw;
            using (var ms = new MemoryStream())
            {
                mime.WriteTo(options, ms);
                raw = ms.ToArray();
            }
            byte[] quoted = MboxrdQuoting.Change(raw, true);
            stream.Write(quoted, 0, quoted.Length);
            if (quoted.Length > 0 && quoted[quoted.Length - 1] != (byte)'\n')
                stream.WriteByte((byte)'\n');
            stream.WriteByte((byte)'\n');
            stream.Flush();
        }

        public void Dispose()
        {
            stream?.Dispose();
            stream = null;
        }
    }

    public class MboxrdStorageWriter : MboxStorageWriter
    {
        public MboxrdStorageWriter(string path, bool append)
        {
            stream = new FileStream(path, append ? FileMode.Append : FileMode.Create, FileAccess.Write);
        }
    }

    public class MboxrdStorageReader : IDisposable
    {
        private readonly Stream stream;
        private readonly MimeParser parser;

        public MboxrdStorageReader(string path)
        {
            stream = File.OpenRead(path);
            parser = new MimeParser(stream, MimeFormat.Mbox);
        }

        public MailMessage ReadNextMessage()
        {
            if (parser.IsEndOfStream)
                return null;
            MimeMessage message;
            try
            {
                message = parser.ParseMessage();
            }
            catch (FormatException)
            {
                return null;
            }
            byte[] raw;
            using (var ms = new MemoryStream())
            {
                message.WriteTo(ms);
                raw = ms.ToArray();
            }
            byte[] plain = MboxrdQuoting.Change(raw, false);
            if (plain.Length != raw.Length)
                message = MimeMessage.Load(new MemoryStream(plain));
            return MailMessage.FromMime(message);
        }

        public void Dispose()
        {
            stream.Dispose();
        }
    }

    internal static class MboxrdQuoting
    {
        // Adds (quote) or removes (!quote) one '>' at the start of every line matching ^>*From  (^>+From  on removal).
        internal static byte[] Change(byte[] data, bool quote)
        {
            var output = new MemoryStream(data.Length + 16);
            int i = 0;
            while (i < data.Length)
            {
                int j = i;
                while (j < data.Length && data[j] == (byte)'>')
                    j++;
                bool from = j + 5 <= data.Length && data[j] == 'F' && data[j + 1] == 'r' && data[j + 2] == 'o' && data[j + 3] == 'm' && data[j + 4] == ' ';
                int start = i;
                if (from && quote)
                    output.WriteByte((byte)'>');
                else if (from && j > i)
                    start = i + 1;
                int end = Array.IndexOf(data, (byte)'\n', i);
                end = end < 0 ? data.Length : end + 1;
                output.Write(data, start, end - start);
                i = end;
            }
            return output.ToArray();
        }
    }
}
