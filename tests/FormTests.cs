/*
 * Tests the main form by reaching its private members by name through the Stores helpers. Stores
 * are added with AddStoreFile, grid clicks are replayed through DataGridCellClicked, and Export
 * writes the ticked folders to a fresh output folder. Each test builds its own form and disposes
 * it. The checks cover the folder tree listed in the grid, which folders and how many files land
 * on disk, and that a blocked folder path or a pending cancel stops the output.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using static NorreRen.Tests.Stores;

namespace NorreRen.Tests
{
    public class FormTests
    {
        [Fact]
        public void StartsWithModeZeroAndItsDesktopPath()
        {
            using (var form = new frmMainControl())
            {
                // Twelve save modes match the designer's list, and index 0 is selected on start.
                Assert.Equal(12, Get<ComboBox>(form, "modeComboBox").Items.Count);
                Assert.Equal(0, Get<ComboBox>(form, "modeComboBox").SelectedIndex);
                string path = Get<TextBox>(form, "outputPathBox").Text;
                // The default path joins the desktop folder and the file name with a backslash,
                // then ends in .csv.
                Assert.StartsWith(Environment.GetFolderPath(Environment.SpecialFolder.Desktop) + "\\Mbox Info - ", path);
                Assert.EndsWith(".csv", path);
                Assert.Equal("CSV", Get<string>(form, "outputMode"));
            }
        }

        [Fact]
        public void AddingStoresListsEveryFolderTickedWithItsTreePath()
        {
            string first = Sample("first.csv");
            string second = Write("second.csv", new[] { "Contacts", "IPF.Contact", "" });
            using (var form = new frmMainControl())
            {
                Call(form, "AddStoreFile", first);
                Call(form, "AddStoreFile", second);
                // Kept with '\\' separators, as the export routines read them.
                first = first.Replace('/', '\\');
                second = second.Replace('/', '\\');
                string root = first + "\\Invalid Folder[0]";
                // Each entry is the store path, then folder names, each followed by its item count
                // in brackets; the second store's only folder, Contacts, has no items.
                var expected = new List<string> { root, root + "\\Inbox[3]", root + "\\Inbox[3]\\Projects[1]", root + "\\Sent Items[1]",
                    root + "\\Deleted Items[2]", root + "\\Calendar[1]", root + "\\Bulk[30]",
                    second + "\\Invalid Folder[0]", second + "\\Invalid Folder[0]\\Contacts[0]" };
                Assert.Equal(expected, Get<List<string>>(form, "ListSelectedPath"));
                DataGridView grid = Get<DataGridView>(form, "folderGrid");
                Assert.Equal(expected, grid.Rows.Cast<DataGridViewRow>().Select(row => (string)row.Cells[1].Value));
                // Every listed folder starts ticked.
                Assert.All(grid.Rows.Cast<DataGridViewRow>(), row => Assert.True((bool)row.Cells[0].Value));
                // Each added store is kept once, in the order it was added.
                Assert.Equal(new List<string> { first, second }, Get<List<string>>(form, "srcMboxFiles"));
            }
        }

        [Fact]
        public void UntickedAndDeletedFoldersGetNoMessages()
        {
            string store = Sample();
            using (var form = new frmMainControl())
            {
                Call(form, "AddStoreFile", store);
                // Untick Inbox (row 1) and Sent Items (row 3), then tick Sent Items again, and untick Calendar (row 5).
                foreach (int row in new[] { 1, 3, 3, 5 })
                    Call(form, "DataGridCellClicked", null, new DataGridViewCellEventArgs(0, row));
                // Row 1 was clicked once and so is unticked; row 3 was clicked twice and is ticked
                // again.
                Assert.False((bool)Get<DataGridView>(form, "folderGrid").Rows[1].Cells[0].Value);
                string output = Path.Combine(Export(form, 2, 2), "Invalid Folder");
                Assert.Empty(Directory.GetFiles(Path.Combine(output, "Inbox")));
                // Unticking Inbox does not untick its subfolder Projects, which still exports its
                // one message.
                Assert.Equal(new[] { "Project alpha.eml" }, Directory.GetFiles(Path.Combine(output, "Inbox", "Projects")).Select(Path.GetFileName));
                Assert.Single(Directory.GetFiles(Path.Combine(output, "Sent Items")));
                // An unticked folder gets no folder on disk at all, unlike Inbox, which is still
                // created.
                Assert.False(Directory.Exists(Path.Combine(output, "Calendar")));
                Assert.Empty(Directory.GetFiles(Path.Combine(output, "Deleted Items")));
            }
        }

        [Fact]
        public void AFolderThatCannotBeMadeFailsTheExport()
        {
            using (var form = new frmMainControl())
            {
                Call(form, "AddStoreFile", Sample());
                string output = NewFolder();
                Directory.CreateDirectory(Path.Combine(output, "Invalid Folder"));
                // A file named Inbox sits where the Inbox folder must be created, so creating that
                // folder raises IOException.
                File.WriteAllText(Path.Combine(output, "Invalid Folder", "Inbox"), "a file where the folder goes");
                Assert.Throws<IOException>(() => Export(form, 2, 2, output));
            }
        }

        [Fact]
        public void TrialTakesTwentyFiveItemsAFolder()
        {
            using (var form = new frmMainControl())
            {
                string store = Sample();
                Call(form, "AddStoreFile", store);
                string output = Export(form, 2, 2);
                // Bulk holds 30 items, as its tree path Bulk[30] shows, yet only 25 files are
                // written.
                Assert.Equal(25, Directory.GetFiles(Path.Combine(output, "Invalid Folder", "Bulk")).Length);
            }
        }

        [Fact]
        public void CancelRequestedExportsNothing()
        {
            using (var form = new frmMainControl())
            {
                string store = Sample();
                Call(form, "AddStoreFile", store);
                // The flag is set before the export starts, so no file is written anywhere under
                // the output.
                Set(form, "cancelRequested", true);
                string output = Export(form, 2, 2);
                Assert.Empty(Directory.GetFiles(output, "*", SearchOption.AllDirectories));
            }
        }
    }
}
