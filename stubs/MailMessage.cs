// Stand-in for the mail library's message, save options, MAPI message, mbox writer and mail
// printer (Aspose.Email, paid and not to be had here). Called members only: the message is MIME,
// handed on to MimeKit; .msg is written with MsgKit and read with MsgReader; MHTML is a page
// (RFC 2557) of the HTML body and the parts it names by Content-Id.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using MimeKit;

namespace Aspose.Email
{
    public class MailMessage
    {
        internal readonly MimeMessage Mime;

        internal MailMessage(MimeMessage mime)
        {
            Mime = mime;
        }

        public DateTime Date => Mime.Date.LocalDateTime;
        public InternetAddressList From => Mime.From;
        public InternetAddressList To => Mime.To;
        public InternetAddressList CC => Mime.Cc;
        public InternetAddressList Bcc => Mime.Bcc;
        public string Subject => Mime.Subject;

        /// <summary>The HTML body, or the text body escaped in a pre block where there is none.</summary>
        internal string Html => Mime.HtmlBody ?? "<pre>" + WebUtility.HtmlEncode(Mime.TextBody) + "</pre>";

        /// <summary>Setting it replaces the body with this HTML, the attachments kept, and the
        /// non-attachment parts that carry a Content-Id kept as its linked resources.</summary>
        public string HtmlBody
        {
            set
            {
                var body = new BodyBuilder { HtmlBody = value };
                foreach (MimeEntity linked in Mime.BodyParts.Where(part => part.ContentId != null && !part.IsAttachment).ToList())
                    body.LinkedResources.Add(linked);
                foreach (MimeEntity attachment in Mime.Attachments.ToList())
                    body.Attachments.Add(attachment);
                Mime.Body = body.ToMessageBody();
            }
        }

        /// <summary>A file that starts with the OLE signature is read as .msg, any other as MIME.</summary>
        public static MailMessage Load(string path)
        {
            byte[] head = new byte[8];
            using (FileStream file = File.OpenRead(path))
                file.Read(head, 0, head.Length);
            if (!head.SequenceEqual(new byte[] { 0xD0, 0xCF, 0x11, 0xE0, 0xA1, 0xB1, 0x1A, 0xE1 }))
                return new MailMessage(MimeMessage.Load(path));
            using (var msg = new MsgReader.Outlook.Storage.Message(path))
            {
                var mime = new MimeMessage();
                if (msg.Sender != null)
                    mime.From.Add(new MailboxAddress(msg.Sender.DisplayName, msg.Sender.Email));
                foreach (var recipient in msg.Recipients)
                {
                    var list = recipient.Type == MsgReader.Outlook.RecipientType.Cc ? mime.Cc
                        : recipient.Type == MsgReader.Outlook.RecipientType.Bcc ? mime.Bcc : mime.To;
                    list.Add(new MailboxAddress(recipient.DisplayName, recipient.Email));
                }
                mime.Subject = msg.Subject;
                if (msg.SentOn.HasValue)
                    mime.Date = msg.SentOn.Value;
                var body = new BodyBuilder { TextBody = msg.BodyText, HtmlBody = msg.BodyHtml };
                foreach (var attachment in msg.Attachments.OfType<MsgReader.Outlook.Storage.Attachment>())
                    body.Attachments.Add(attachment.FileName, attachment.Data);
                mime.Body = body.ToMessageBody();
                return new MailMessage(mime);
            }
        }

        public void Save(string path, SaveOptions options)
        {
            options.Write(this, path);
        }
    }

    public class SaveOptions
    {
        private readonly Action<MailMessage, string> write;

        private SaveOptions(Action<MailMessage, string> write)
        {
            this.write = write;
        }

        internal void Write(MailMessage message, string path)
        {
            write(message, path);
        }

        public static readonly SaveOptions DefaultEml = new SaveOptions((message, path) => message.Mime.WriteTo(path));
        public static readonly SaveOptions DefaultMhtml = new SaveOptions(WriteMhtml);
        public static readonly SaveOptions DefaultHtml = new SaveOptions((message, path) => File.WriteAllText(path, message.Html));
        public static readonly SaveOptions DefaultMsgUnicode = new SaveOptions((message, path) =>
        {
            using (var eml = new MemoryStream())
            using (FileStream msg = File.Create(path))
            {
                message.Mime.WriteTo(eml);
                eml.Position = 0;
                MsgKit.Converter.ConvertEmlToMsg(eml, msg);
            }
        });

        /// <summary>Writes the message's Subject and Date over a multipart/related body: the HTML as
        /// its root, then the parts that carry a Content-Id, attachments left out.</summary>
        private static void WriteMhtml(MailMessage message, string path)
        {
            var page = new MultipartRelated { Root = new TextPart("html") { Text = message.Html, ContentTransferEncoding = ContentEncoding.QuotedPrintable } };
            foreach (MimeEntity part in message.Mime.BodyParts.Where(part => part.ContentId != null && !part.IsAttachment))
                page.Add(part);
            new MimeMessage { Subject = message.Subject, Date = message.Mime.Date, Body = page }.WriteTo(path);
        }
    }
}

namespace Aspose.Email.Mapi
{
    public class MailConversionOptions
    {
        public bool ConvertAsTnef { get; set; }
    }

    public class MapiMessage
    {
        internal readonly MimeMessage Mime;

        internal MapiMessage(MimeMessage mime)
        {
            Mime = mime;
        }

        public static MapiMessage FromMailMessage(MailMessage message)
        {
            return new MapiMessage(message.Mime);
        }

        public MailMessage ToMailMessage(MailConversionOptions options)
        {
            return new MailMessage(Mime);
        }

        public List<MapiAttachment> Attachments => Mime.Attachments.OfType<MimePart>().Select(part => new MapiAttachment(part)).ToList();
    }

    public class MapiAttachment
    {
        private readonly MimePart part;

        internal MapiAttachment(MimePart part)
        {
            this.part = part;
        }

        public string LongFileName => part.FileName;
        public string DisplayName => part.FileName;
        public string FileName => part.FileName;

        public void Save(string path)
        {
            using (FileStream file = File.Create(path))
                part.Content.DecodeTo(file);
        }
    }
}

namespace Aspose.Email.Storage.Mbox
{
    /// <summary>Writes mboxrd: a "From " line a message, and a '>' before each line that starts with ">*From ".</summary>
    public class MboxrdStorageWriter : IDisposable
    {
        // Latin-1 maps each byte to one char and back, so the message's bytes pass unchanged.
        private static readonly Encoding Bytes = Encoding.GetEncoding("iso-8859-1");
        private readonly FileStream file;

        public MboxrdStorageWriter(string path, bool append)
        {
            file = new FileStream(path, append ? FileMode.Append : FileMode.Create);
        }

        public void WriteMessage(MailMessage message)
        {
            var mime = new MemoryStream();
            message.Mime.WriteTo(mime);
            MailboxAddress sender = message.Mime.From.Mailboxes.FirstOrDefault();
            var text = new StringBuilder("From " + (sender != null ? sender.Address : "MAILER-DAEMON") + " "
                + message.Mime.Date.UtcDateTime.ToString("ddd MMM dd HH:mm:ss yyyy", CultureInfo.InvariantCulture) + "\n");
            foreach (string line in Bytes.GetString(mime.ToArray()).Replace("\r\n", "\n").TrimEnd('\n').Split('\n'))
                text.Append(Regex.IsMatch(line, "^>*From ") ? ">" + line : line).Append('\n');
            byte[] bytes = Bytes.GetBytes(text.Append('\n').ToString());
            file.Write(bytes, 0, bytes.Length);
        }

        public void Dispose()
        {
            file.Dispose();
        }
    }
}

namespace Aspose.Email.Printing
{
    public enum MessageFormattingFlags { None }

    public enum PrintFormat { Mhtml }

    public class MailPrinter
    {
        public MessageFormattingFlags FormattingFlags { get; set; }

        /// <summary>Writes the message, its HTML body as it stands, as an MHTML page.</summary>
        public void Print(MailMessage message, string path, PrintFormat format)
        {
            SaveOptions.DefaultMhtml.Write(message, path);
        }
    }
}
