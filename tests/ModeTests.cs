/*
 * Exports one small store through each numbered mode of frmMainControl and checks the files that
 * land in the Inbox output folder. Run writes a store of three Inbox messages and one Archive
 * message, adds it to the form by reflection, exports it with the given mode and saving type
 * through Stores.Export, and answers the Inbox folder path. Names and Page read that folder back,
 * and Page parses MHTML output with MimeKit. The expected names show the colon in "Report: Q1"
 * turned into an underscore and the repeated "Plain note" subject given a "_3" suffix.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using MimeKit;
using Xunit;
using static NorreRen.Tests.Stores;

namespace NorreRen.Tests
{
    public class ModeTests
    {
        /// <summary>Exports a store of two folders in the mode and answers its Inbox folder.</summary>
        private static string Run(int mode, int savingType)
        {
            // The first message has HTML that refers to cid:logo@x, a Cc and an attachment. The
            // second has a body line starting "From ", which mode 5 must quote. The third repeats
            // the second's subject, so the export has to pick another name for it.
            string store = Write("modes.csv",
                new[] { "Inbox", "", Message("Report: Q1", "See the report.", "<p>See the <b>report</b>. <img src=\"cid:logo@x\"></p>", "carol@example.com", "report.txt") },
                new[] { "Inbox", "", Message("Plain note", "Just text.\nFrom here on, plain.") },
                new[] { "Inbox", "", Message("Plain note", "Same subject.") },
                new[] { "Archive", "", Message("Old one", "Archived") });
            using (var form = new frmMainControl())
            {
                Call(form, "AddStoreFile", store);
                Set(form, "officeWord", new SautinSoft.UseOffice());
                string output = Path.Combine(Export(form, mode, savingType), "Invalid Folder");
                // Archive holds one message, so one file is expected in every mode, including mode
                // 5's single mbox; this checks that folders besides Inbox are exported too.
                Assert.Single(Directory.GetFiles(Path.Combine(output, "Archive")));
                return Path.Combine(output, "Inbox");
            }
        }

        private static string[] Names(string folder)
        {
            return Directory.GetFiles(folder).Select(Path.GetFileName).OrderBy(name => name).ToArray();
        }

        /// <summary>Asserts that the file is an MHTML page of an HTML root and then these linked
        /// parts ("type Content-Id"), no attachment, and answers its HTML.</summary>
        private static string Page(string path, params string[] linked)
        {
            // IsType asks for exactly MultipartRelated, so a body of any other type, such as a
            // multipart/mixed one, fails here.
            var page = Assert.IsType<MultipartRelated>(MimeMessage.Load(path).Body);
            var root = Assert.IsType<TextPart>(page[0]);
            Assert.True(root.IsHtml);
            // The parts after the root are compared in order as "mime-type content-id". The Report
            // page passes "image/png logo@x"; the plain note passes nothing, so its page must hold
            // the root alone.
            Assert.Equal(linked, page.Skip(1).Select(part => part.ContentType.MimeType + " " + part.ContentId));
            return root.Text;
        }

        [Fact]
        public void Mode1WritesMsgThatMsgReaderOpens()
        {
            string inbox = Run(1, 1);
            Assert.Equal(new[] { "Plain note.msg", "Plain note_3.msg", "Report_ Q1.msg" }, Names(inbox));
            using (var msg = new MsgReader.Outlook.Storage.Message(Path.Combine(inbox, "Report_ Q1.msg")))
            {
                Assert.Equal("Report: Q1", msg.Subject);
                Assert.Equal("alice@example.com", msg.Sender.Email);
                Assert.Equal(new[] { "To bob@example.com", "Cc carol@example.com" }, msg.Recipients.Select(r => r.Type + " " + r.Email));
                // logo.png, the HTML's linked image, is expected among the attachments next to
                // report.txt.
                Assert.Equal(new[] { "logo.png", "report.txt" }, msg.Attachments.OfType<MsgReader.Outlook.Storage.Attachment>().Select(a => a.FileName));
            }
        }

        [Fact]
        public void Mode3NamesEndEmlIso()
        {
            Assert.Equal(new[] { "Plain note.eml.iso", "Plain note_3.eml.iso", "Report_ Q1.eml.iso" }, Names(Run(3, 2)));
        }

        [Fact]
        public void Mode4EmbedsTheAttachmentInThePdf()
        {
            string inbox = Run(4, 5);
            Assert.Equal(new[] { "Plain note.pdf", "Plain note_3.pdf", "Report_ Q1.pdf" }, Names(inbox));
            var reader = new iTextSharp.text.pdf.PdfReader(Path.Combine(inbox, "Report_ Q1.pdf"));
            // This goes from the catalog to its Names dictionary and then to EmbeddedFiles. That
            // name tree's Names array alternates name and file specification, so index 2 is the
            // name of the second embedded file.
            var names = reader.Catalog.GetAsDict(iTextSharp.text.pdf.PdfName.Names).GetAsDict(iTextSharp.text.pdf.PdfName.Embeddedfiles);
            Assert.EndsWith("report.txt", names.GetAsArray(iTextSharp.text.pdf.PdfName.Names)[2].ToString());
        }

        [Fact]
        public void Mode5WritesOneMboxrdAFolder()
        {
            string inbox = Run(5, 4);
            Assert.Equal(new[] { "Inbox.mbox" }, Names(inbox));
            string[] lines = File.ReadAllLines(Path.Combine(inbox, "Inbox.mbox"));
            Assert.Equal(3, lines.Count(line => line.StartsWith("From alice@example.com ")));
            Assert.Contains(">From here on, plain.", lines);
        }

        [Fact]
        public void Mode6WritesTheHeaderBlockThenTheBody()
        {
            string inbox = Run(6, 3);
            Assert.Equal(new[] { "Plain note.html", "Plain note_3.html", "Report_ Q1.html" }, Names(inbox));
            string html = File.ReadAllText(Path.Combine(inbox, "Report_ Q1.html"));
            string[] parts = { "<B>Sent:</B>", "<B>From:</B>&nbsp;\"Alice Sender\"", "<B>To:</B>&nbsp;\"Bob Receiver\"", "<B>CC:</B>",
                "<B>Subject:</B>&nbsp;Report: Q1", "<B>Attachments:</B>&nbsp;logo.png\r\nreport.txt", "See the <b>report</b>" };
            // IndexOf answers -1 for a missing part. Requiring the first index to be at least 0
            // and every next one to be strictly larger proves that all seven parts are present and
            // in this order; a missing CC, for example, gives -1 after a positive From index and
            // fails. The HTML serves as the failure message.
            int[] at = parts.Select(part => html.IndexOf(part)).ToArray();
            Assert.True(at[0] >= 0 && at.Zip(at.Skip(1), (before, after) => before < after).All(inOrder => inOrder), html);
            Assert.Contains("Just text.", File.ReadAllText(Path.Combine(inbox, "Plain note.html")));
        }

        [Fact]
        public void Mode7WritesMhtml()
        {
            string inbox = Run(7, 3);
            Assert.Equal(new[] { "Plain note.mhtml", "Plain note_3.mhtml", "Report_ Q1.mhtml" }, Names(inbox));
            Assert.Equal("Report: Q1", MimeMessage.Load(Path.Combine(inbox, "Report_ Q1.mhtml")).Subject);
            Assert.Contains("See the <b>report</b>", Page(Path.Combine(inbox, "Report_ Q1.mhtml"), "image/png logo@x"));
            // A text-only message is expected as an HTML root with its text in a pre element and
            // no linked parts.
            Assert.Contains("<pre>Just text.", Page(Path.Combine(inbox, "Plain note.mhtml")));
        }

        [Fact]
        public void Mode8PrintsMhtWithTheHeaderBlock()
        {
            string inbox = Run(8, 6);
            Assert.Equal(new[] { "Plain note.mht", "Plain note_3.mht", "Report_ Q1.mht" }, Names(inbox));
            string html = Page(Path.Combine(inbox, "Report_ Q1.mht"), "image/png logo@x");
            Assert.Contains("<B>Subject:</B>&nbsp;Report: Q1", html);
            Assert.Contains("See the <b>report</b>", html);
        }

        [Fact]
        public void Mode9WritesPdfThroughTheWordProcessor()
        {
            string inbox = Run(9, 7);
            Assert.Equal(new[] { "Plain note.pdf", "Plain note_3.pdf", "Report_ Q1.pdf" }, Names(inbox));
            Assert.StartsWith("%PDF", File.ReadAllText(Path.Combine(inbox, "Report_ Q1.pdf")));
        }

        [Fact]
        public void Mode10WritesDocxThroughTheWordProcessor()
        {
            string inbox = Run(10, 8);
            Assert.Equal(new[] { "Plain note.docx", "Plain note_3.docx", "Report_ Q1.docx" }, Names(inbox));
            // ASCII decoding keeps the ZIP bytes searchable: "PK" is the ZIP signature, and entry
            // names such as word/document.xml sit uncompressed in the local headers.
            string docx = Encoding.ASCII.GetString(File.ReadAllBytes(Path.Combine(inbox, "Report_ Q1.docx")));
            Assert.StartsWith("PK", docx);
            Assert.Contains("word/document.xml", docx);
        }

        [Fact]
        public void Mode11DatesEachEmlWithItsSentDate()
        {
            string inbox = Run(11, 9);
            Assert.Equal(new[] { "Plain note.eml", "Plain note_3.eml", "Report_ Q1.eml" }, Names(inbox));
            // Stores.Message gives every message the same Date, so the file's last write time is
            // expected to equal it in UTC.
            Assert.Equal(new DateTime(2024, 3, 1, 10, 0, 0, DateTimeKind.Utc), File.GetLastWriteTimeUtc(Path.Combine(inbox, "Report_ Q1.eml")));
        }
    }
}
