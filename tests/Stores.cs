/*
 * Helpers the test classes share: building store files of MIME messages in fresh temporary
 * folders, and reaching frmMainControl's private fields and methods by reflection. Write lays rows
 * out as quoted CSV, Message makes each message's text, and Sample combines them into a larger
 * store. Export picks a mode on the form and runs ReadFolderStructure over its one added store.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Aspose.Email.Storage.Pst;
using MimeKit;
using Xunit;

// The forms draw text through libgdiplus, which is not safe from several threads at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace NorreRen.Tests
{
    /// <summary>Store files in the stand-in's format, and the form's own members, for the tests.</summary>
    internal static class Stores
    {
        internal static string NewFolder()
        {
            // Each call creates a new folder named by a GUID under the temp path, so each call
            // gets its own empty folder; nothing here deletes it.
            return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "NorreRenTests", Guid.NewGuid().ToString())).FullName;
        }

        /// <summary>
        /// Every message gets the same sender, To recipient and Date, which lets tests expect fixed
        /// headers and write times. The answer is the whole message as MIME text.
        /// </summary>
        internal static string Message(string subject, string text, string html = null, string cc = null, string attachment = null)
        {
            var message = new MimeMessage();
            message.From.Add(new MailboxAddress("Alice Sender", "alice@example.com"));
            message.To.Add(new MailboxAddress("Bob Receiver", "bob@example.com"));
            if (cc != null)
                message.Cc.Add(new MailboxAddress("Carol Copy", cc));
            message.Subject = subject;
            message.Date = new DateTimeOffset(2024, 3, 1, 10, 0, 0, TimeSpan.Zero);
            var body = new BodyBuilder { TextBody = text, HtmlBody = html };
            // The image is linked only when the HTML refers to cid:logo@x, as the Report message
            // in ModeTests does and the one in Sample does not.
            if (html != null && html.Contains("cid:logo@x"))
                body.LinkedResources.Add("logo.png", new byte[] { 137, 80, 78, 71 }, ContentType.Parse("image/png")).ContentId = "logo@x";
            if (attachment != null)
                body.Attachments.Add(attachment, Encoding.UTF8.GetBytes("attached " + attachment));
            message.Body = body.ToMessageBody();
            return message.ToString();
        }

        /// <summary>Writes a store of rows (folder, container class, message) and answers its path.</summary>
        internal static string Write(string name, params string[][] rows)
        {
            string path = Path.Combine(NewFolder(), name);
            // Writes a header row, then one CRLF-ended line per row with every field quoted and
            // inner quotes doubled, so a"b becomes "a""b". Rows with an empty message and a class
            // name give a folder its container class.
            File.WriteAllText(path, "Folder,ContainerClass,Message\r\n" + string.Concat(rows.Select(row =>
                string.Join(",", row.Select(field => "\"" + field.Replace("\"", "\"\"") + "\"")) + "\r\n")));
            return path;
        }

        /// <summary>Inbox (3) with Projects (1) below it, Sent Items (1), Deleted Items (2),
        /// Calendar (1, IPF.Appointment) and Bulk (30).</summary>
        internal static string Sample(string name = "sample.csv")
        {
            return Write(name, new[] {
                    new[] { "Inbox", "IPF.Note", "" },
                    new[] { "Inbox", "", Message("Report: Q1", "See the report.", "<p>See the <b>report</b>.</p>", "carol@example.com", "report.txt") },
                    new[] { "Inbox", "", Message("Plain note", "Just text.\nFrom here on, plain.") },
                    new[] { "Inbox", "", Message("", "No subject.") },
                    new[] { "Inbox\\Projects", "", Message("Project alpha", "Alpha") },
                    new[] { "Sent Items", "", Message("Sent one", "Sent") },
                    new[] { "Deleted Items", "", Message("Deleted one", "Gone") },
                    new[] { "Deleted Items", "", Message("Deleted two", "Gone") },
                    new[] { "Calendar", "IPF.Appointment", "" },
                    new[] { "Calendar", "", Message("Meeting", "At noon") },
                }.Concat(Enumerable.Range(0, 30).Select(i => new[] { "Bulk", "", Message("Bulk " + i, "Bulk body") })).ToArray());
        }

        internal static T Get<T>(frmMainControl form, string name)
        {
            // The name must match a private instance field of frmMainControl; otherwise GetField
            // answers null and this line throws NullReferenceException.
            return (T)typeof(frmMainControl).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }

        internal static void Set(frmMainControl form, string name, object value)
        {
            typeof(frmMainControl).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(form, value);
        }

        internal static object Call(frmMainControl form, string name, params object[] arguments)
        {
            // The arguments must match the method's parameters. Exceptions the method throws
            // arrive wrapped in TargetInvocationException.
            return typeof(frmMainControl).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, arguments);
        }

        /// <summary>Picks the mode in modeComboBox and exports the added store as that mode's
        /// routine does, into a new folder where none is given; answers the output folder.</summary>
        internal static string Export(frmMainControl form, int mode, int savingType, string output = null)
        {
            Get<ComboBox>(form, "modeComboBox").SelectedIndex = mode;
            output = output ?? NewFolder();
            // Single throws unless exactly one store has been added.
            string store = Get<List<string>>(form, "srcMboxFiles").Single();
            PersonalStorage storage = PersonalStorage.FromFile(store);
            // This passes no target folder but an output directory, unlike Copy in
            // OutputStoreTests, which passes a folder of the output store and no directory.
            form.ReadFolderStructure(savingType, storage.RootFolder, storage, null, output, store, "");
            return output;
        }
    }
}
