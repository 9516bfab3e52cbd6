/*
 * Replays by hand the form's merge into one output store. Begin creates a Unicode PST and points
 * the form's path fields and currentStorage at it. Copy, which needs Begin to have run first, adds
 * a top folder named after an added store and has ReadFolderStructure fill it. Tree flattens the
 * result into comparable lines. The tests check which folders and counts are merged, and when the
 * output moves on to a new file past the chosen size.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Aspose.Email.Mapi;
using Aspose.Email.Storage.Pst;
using Xunit;
using static NorreRen.Tests.Stores;

namespace NorreRen.Tests
{
    public class OutputStoreTests
    {
        /// <summary>Creates the output store as MboxInfoCSV does.</summary>
        private static void Begin(frmMainControl form, string path)
        {
            Set(form, "basePstPath", path);
            Set(form, "currentPstPath", path);
            Set(form, "currentStorage", PersonalStorage.Create(path, FileFormatVersion.Unicode));
        }

        /// <summary>Copies one added store into the output store as MboxInfoCSV's loop does.</summary>
        private static void Copy(frmMainControl form, int index)
        {
            string source = Get<List<string>>(form, "srcMboxFiles")[index];
            Set(form, "sourcePstPath", source);
            // Backslashes become slashes before the name is taken, so a Windows-style path still
            // yields its last part on any platform; for example, C:\data\first.csv gives "first".
            FolderInfo top = Get<PersonalStorage>(form, "currentStorage").RootFolder.AddSubFolder(Path.GetFileNameWithoutExtension(source.Replace('\\', '/')));
            Set(form, "outputFolder", top);
            PersonalStorage storage = PersonalStorage.FromFile(source);
            // This uses saving type 0, with the new top folder as the target and no output
            // directory.
            form.ReadFolderStructure(0, storage.RootFolder, storage, top, "", source, "");
        }

        /// <summary>Each folder below this one as "path count container-class".</summary>
        private static IEnumerable<string> Tree(FolderInfo folder, string path = "")
        {
            foreach (FolderInfo subFolder in folder.GetSubFolders())
            {
                string subPath = path + "\\" + subFolder.DisplayName;
                // Lines look like "\first\Invalid Folder\Inbox 3 ", with a trailing space when the
                // container class is empty.
                yield return subPath + " " + subFolder.ContentCount + " " + subFolder.ContainerClass;
                foreach (string line in Tree(subFolder, subPath))
                    yield return line;
            }
        }

        [Fact]
        public void MergesTheTickedFoldersOfEveryStore()
        {
            string first = Sample("first.csv");
            string second = Write("second.csv", new[] { "Contacts", "IPF.Contact", "" }, new[] { "Contacts", "", Message("Dave", "Card") });
            string output = Path.Combine(NewFolder(), "merged.csv");
            using (var form = new frmMainControl())
            {
                Call(form, "AddStoreFile", first);
                Call(form, "AddStoreFile", second);
                // The expected tree has no Sent Items, so clicking cell (0, 3) is expected to
                // leave that folder out. The test also expects Deleted Items with 0 of its 2
                // messages and Bulk with 25 of its 30.
                Call(form, "DataGridCellClicked", null, new DataGridViewCellEventArgs(0, 3));
                Begin(form, output);
                Copy(form, 0);
                Copy(form, 1);
            }
            // The form has been disposed by this point, and the merged file is reopened from disk.
            PersonalStorage merged = PersonalStorage.FromFile(output);
            Assert.Equal(new[] { "\\first 0 ", "\\first\\Invalid Folder 0 ", "\\first\\Invalid Folder\\Inbox 3 ", "\\first\\Invalid Folder\\Inbox\\Projects 1 ",
                "\\first\\Invalid Folder\\Deleted Items 0 ", "\\first\\Invalid Folder\\Calendar 1 IPF.Appointment", "\\first\\Invalid Folder\\Bulk 25 ",
                "\\second 0 ", "\\second\\Invalid Folder 0 ", "\\second\\Invalid Folder\\Contacts 1 IPF.Contact" }, Tree(merged.RootFolder));
            FolderInfo inbox = merged.RootFolder.GetSubFolder("first").GetSubFolder("Invalid Folder").GetSubFolder("Inbox");
            // Converting the first Inbox item back to a mail message shows that the content came
            // through, not just the count.
            Assert.Equal("Report: Q1", merged.ExtractMessage(inbox.GetContents(0, 1)[0]).ToMailMessage(new MailConversionOptions()).Subject);
        }

        [Theory]
        [InlineData(0, true)]
        [InlineData(1, false)]
        public void SplitsOncePastTheChosenSize(int sizeIndex, bool splits)
        {
            string first = Write("first.csv", new[] { "Inbox", "", Message("One", "One") });
            string second = Write("second.csv", new[] { "Inbox", "", Message("Two", "Two") }, new[] { "Inbox", "", Message("Three", "Three") },
                new[] { "Notes", "", Message("Four", "Four") });
            string folder = NewFolder();
            string output = Path.Combine(folder, "out.csv");
            using (var form = new frmMainControl())
            {
                Call(form, "AddStoreFile", first);
                Call(form, "AddStoreFile", second);
                Get<CheckBox>(form, "enableDetailCheckBox").Checked = true;
                Get<ComboBox>(form, "detailComboBox").SelectedIndex = sizeIndex;
                Begin(form, output);
                Copy(form, 0);
                // This is 2 GiB plus one byte, 2147483649. Padding the output after the first copy
                // makes it larger than the chosen size when the second store is copied. With size
                // index 0, the second store is expected in a new file out1 beside out.csv; with
                // index 1, it is expected to be appended after the padding.
                const long grown = 2L * 1024 * 1024 * 1024 + 1;
                using (var file = new FileStream(output, FileMode.Open))
                    file.SetLength(grown);
                Copy(form, 1);
                string tail;
                using (var file = new FileStream(output, FileMode.Open))
                {
                    file.Seek(grown, SeekOrigin.Begin);
                    // This reads from the end of the padding; no "Subject:" there means nothing
                    // was appended to the grown file.
                    tail = new StreamReader(file).ReadToEnd();
                }
                // The 2 GiB file is deleted before the asserts, so a failing assert does not leave
                // it behind.
                File.Delete(output);
                Assert.Equal(splits, File.Exists(Path.Combine(folder, "out1")));
                Assert.Equal(splits, !tail.Contains("Subject:"));
            }
            // Here out1 holds only the second store.
            if (splits)
                Assert.Equal(new[] { "\\second 0 ", "\\second\\Invalid Folder 0 ", "\\second\\Invalid Folder\\Inbox 2 ", "\\second\\Invalid Folder\\Notes 1 " },
                    Tree(PersonalStorage.FromFile(Path.Combine(folder, "out1")).RootFolder));
        }

        [Fact]
        public void ANextFileThatCannotBeMadeFailsTheExport()
        {
            string store = Write("first.csv", new[] { "Inbox", "", Message("One", "One") });
            string folder = NewFolder();
            string output = Path.Combine(folder, "out.csv");
            // A directory already named out1 stands where the next file would go, so creating that
            // file fails and the copy is expected to throw.
            Directory.CreateDirectory(Path.Combine(folder, "out1"));
            using (var form = new frmMainControl())
            {
                Call(form, "AddStoreFile", store);
                Get<CheckBox>(form, "enableDetailCheckBox").Checked = true;
                Begin(form, output);
                using (var file = new FileStream(output, FileMode.Open))
                    file.SetLength(2L * 1024 * 1024 * 1024 + 1);
                Assert.Throws<UnauthorizedAccessException>(() => Copy(form, 0));
            }
            File.Delete(output);
        }
    }
}
