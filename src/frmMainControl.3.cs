/*
 * Runs the export jobs that open each PST file in srcMboxFiles with Aspose.Email's PersonalStorage
 * and hand its root folder to ReadFolderStructure, whose first argument picks the output mode.
 * Nine jobs create one output folder per source file under the path in outputPathBox. MboxInfoCSV
 * instead copies all sources into one new PST store, and ExportMboxFoldersToTarGz packs each
 * finished folder into a tar.gz archive and then deletes the folder. Two jobs keep one Word
 * session open across the loop. Each job checks cancelRequested between files, calls
 * RestoreControls before its summary message, adds a notice in demo mode, starts a program on the
 * output folder and tries to open the log file.
 */
using Properties;
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using u = SautinSoft.UseOffice;

using Aspose.Email.Storage.Pst;
using Chilkat;

namespace NorreRen
{
    public partial class frmMainControl : Form
    {
        /// <summary>
        /// Mode 2 per-file folder export. It expects srcMboxFiles, outputPathBox and
        /// cancelRequested to be set before it runs, and it calls RestoreControls on each path
        /// through it, success or exception.
        /// </summary>
        private void ExportMboxFoldersAndOpen()
        {
            try
            {
                int index = 0;
                // This loop reads cancelRequested only before it starts a file, so a stop asked
                // for while a file is being read is seen here at the next pass at the latest.
                while (index < this.srcMboxFiles.Count)
                {
                    if (this.cancelRequested)
                        break;
                    string fileNameWithoutExt = string.Empty;
                    // fileNameWithoutExt gets the text after the last backslash, extension
                    // included: C:\Mail\inbox.pst gives inbox.pst. With no backslash it stays
                    // empty, and that file's output goes into the folder built from the output
                    // path and resource 762 alone.
                    int startIndex1 = this.srcMboxFiles[index].ToString().LastIndexOf('\\');
                    if (startIndex1 != -1)
                        fileNameWithoutExt = this.srcMboxFiles[index].ToString().Substring(startIndex1 + 1);
                    string newPath = this.outputPathBox.Text + StringTable.ResourceStrings.ReadString(762) + fileNameWithoutExt;
                    // CreateDirectory makes any missing parent folders and does nothing if the
                    // folder exists, so a second run into the same output path writes into the old
                    // folders.
                    Directory.CreateDirectory(newPath);
                    // The using block closes the source store when ReadFolderStructure returns or
                    // throws, so the file is released before the next one is opened or the catch
                    // runs. No target store folder is passed (null), because the output goes to
                    // the directory in newPath.
                    using (PersonalStorage fromFile = Aspose.Email.Storage.Pst.PersonalStorage.FromFile(this.srcMboxFiles[index].ToString()))
                        ReadFolderStructure(2, fromFile.RootFolder, fromFile, null, newPath, this.srcMboxFiles[index].ToString(), "");
                    ++index;
                }
                string str;
                // The summary starts with resource 780 after a cancel and 819 otherwise, and then
                // gets resource 903 and the trimmed output path.
                if (this.cancelRequested)
                    str = StringTable.ResourceStrings.ReadString(780);
                else
                    str = StringTable.ResourceStrings.ReadString(819);
                str += StringTable.ResourceStrings.ReadString(903) + this.outputPathBox.Text.Trim();
                string strName = this.outputPathBox.Text;
                // RestoreControls runs before any message box is shown, so the controls are put
                // back whatever the user does with the boxes.
                this.RestoreControls();
                TopMostMessageBox.Show(str, this.strMessageBoxCaption);
                // In demo mode a second message, resource 970, follows the summary.
                if (this.blDemo)
                {
                    str = StringTable.ResourceStrings.ReadString(970);
                    TopMostMessageBox.Show(str, this.strMessageBoxCaption);
                }
                // The program named by resource 1188 is started with the output path as its
                // argument, and only if that folder exists.
                if (Directory.Exists(strName))
                    Process.Start(StringTable.ResourceStrings.ReadString(1188), strName);
                // A failure to find or start the log file is ignored, so a missing log never turns
                // a finished export into an error message.
                try
                {
                    Process.Start(this.GetLogFilePath(this.outputPathBox.Text.Trim()));
                }
                catch
                {
                }
            }
            catch (Exception ex)
            {
                // An exception from any file ends the whole export: the remaining files, the
                // summary and the folder launch are skipped, the window is put back, and only the
                // exception message is shown.
                this.RestoreControls();
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Mode 0: copies the ticked folders of every entry of srcMboxFiles into one output store,
        /// the file in outputPathBox, each under a top folder named after its source file. With the
        /// split box ticked, ReadFolderStructure calls CheckPstSize, which goes on in a next file
        /// once the current one grows past the chosen size. Then it reports as its siblings do.
        /// </summary>
        private void MboxInfoCSV()
        {
            try
            {
                // basePstPath keeps the path of the first output file and currentPstPath the path
                // of the file being written. Both start at the trimmed box text.
                this.basePstPath = this.outputPathBox.Text.Trim();
                this.currentPstPath = this.basePstPath;
                // The default path is a file on the Desktop, which need not exist yet.
                string strName = Path.GetDirectoryName(this.basePstPath.Replace('\\', '/'));
                Directory.CreateDirectory(strName);
                // The output store is created in Unicode PST format before any source is opened,
                // so an exception here leaves no source file open.
                this.currentStorage = PersonalStorage.Create(this.currentPstPath, FileFormatVersion.Unicode);
                // The display name is the output file name without its folder or extension:
                // C:\Out\mail.pst gives mail.
                this.baseDisplayName = Path.GetFileNameWithoutExtension(this.basePstPath.Replace('\\', '/'));
                this.currentStorage.Store.ChangeDisplayName(this.baseDisplayName);
                // splitIndex and sizeLimitReached are fields that keep their values from an
                // earlier run, so they are reset before the first source is copied.
                this.splitIndex = 0;
                this.sizeLimitReached = false;
                int index = 0;
                while (index < this.srcMboxFiles.Count)
                {
                    if (this.cancelRequested)
                        break;
                    // The current source path goes into the sourcePstPath field as well as into
                    // the call below.
                    this.sourcePstPath = this.srcMboxFiles[index];
                    using (PersonalStorage fromFile = Aspose.Email.Storage.Pst.PersonalStorage.FromFile(this.sourcePstPath))
                    {
                        // Each source gets its own top folder in the output store, named after its
                        // file name without extension, and outputFolder points at it while that
                        // source is copied. Two sources with the same file name are not told apart
                        // here.
                        this.outputFolder = this.currentStorage.RootFolder.AddSubFolder(Path.GetFileNameWithoutExtension(this.sourcePstPath.Replace('\\', '/')));
                        // Mode 0 gets outputFolder as its target and an empty directory argument,
                        // since here the output is a store and not a folder tree on disk.
                        ReadFolderStructure(0, fromFile.RootFolder, fromFile, this.outputFolder, "", this.sourcePstPath, "");
                    }
                    ++index;
                }
                // Disposing the field closes whichever output store is current when the loop ends,
                // after a cancel as well.
                this.currentStorage.Dispose();
                string str;
                if (this.cancelRequested)
                    str = StringTable.ResourceStrings.ReadString(780);
                else
                    str = StringTable.ResourceStrings.ReadString(819);
                str += StringTable.ResourceStrings.ReadString(903) + this.outputPathBox.Text.Trim();
                this.RestoreControls();
                TopMostMessageBox.Show(str, this.strMessageBoxCaption);
                if (this.blDemo)
                {
                    str = StringTable.ResourceStrings.ReadString(970);
                    TopMostMessageBox.Show(str, this.strMessageBoxCaption);
                }
                // Here strName is the folder that holds the output file and not the box text, so
                // that folder is the one started and the log path is built from it.
                if (Directory.Exists(strName))
                    Process.Start(StringTable.ResourceStrings.ReadString(1188), strName);
                try
                {
                    Process.Start(this.GetLogFilePath(strName));
                }
                catch
                {
                }
            }
            catch (Exception ex)
            {
                // The output store is closed on error too, so its file is not left open. Each
                // source was already closed by its using block.
                if (this.currentStorage != null)
                    this.currentStorage.Dispose();
                this.RestoreControls();
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Mode 1 version of the per-file folder export. Its loop, summary, demo notice, folder
        /// launch and log steps match ExportMboxFoldersAndOpen.
        /// </summary>
        private void ExportMboxFoldersWithPrompt()
        {
            try
            {
                int index = 0;
                // An exception from any file skips the remaining files and the summary and goes to
                // the catch below.
                while (index < this.srcMboxFiles.Count)
                {
                    if (this.cancelRequested)
                        break;
                    string fileNameWithoutExt = string.Empty;
                    int startIndex1 = this.srcMboxFiles[index].ToString().LastIndexOf('\\');
                    if (startIndex1 != -1)
                        fileNameWithoutExt = this.srcMboxFiles[index].ToString().Substring(startIndex1 + 1);
                    string newPath = this.outputPathBox.Text + StringTable.ResourceStrings.ReadString(762) + fileNameWithoutExt;
                    Directory.CreateDirectory(newPath);
                    using (PersonalStorage fromFile = Aspose.Email.Storage.Pst.PersonalStorage.FromFile(this.srcMboxFiles[index].ToString()))
                        ReadFolderStructure(1, fromFile.RootFolder, fromFile, null, newPath, this.srcMboxFiles[index].ToString(), "");
                    ++index;
                }
                string str;
                if (this.cancelRequested)
                    str = StringTable.ResourceStrings.ReadString(780);
                else
                    str = StringTable.ResourceStrings.ReadString(819);
                str += StringTable.ResourceStrings.ReadString(903) + this.outputPathBox.Text.Trim();
                // strName is the untrimmed box text. Directory.Exists is checked on it before the
                // folder program is started.
                string strName = this.outputPathBox.Text;
                this.RestoreControls();
                TopMostMessageBox.Show(str, this.strMessageBoxCaption);
                if (this.blDemo)
                {
                    str = StringTable.ResourceStrings.ReadString(970);
                    TopMostMessageBox.Show(str, this.strMessageBoxCaption);
                }
                if (Directory.Exists(strName))
                    Process.Start(StringTable.ResourceStrings.ReadString(1188), strName);
                try
                {
                    Process.Start(this.GetLogFilePath(this.outputPathBox.Text.Trim()));
                }
                catch
                {
                }
            }
            catch (Exception ex)
            {
                this.RestoreControls();
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Mode 5 version of the per-file folder export. Apart from the mode it runs the same steps
        /// in the same order as ExportMboxFoldersAndOpen.
        /// </summary>
        private void ExportMboxFoldersWithResultPrompt()
        {
            try
            {
                int index = 0;
                while (index < this.srcMboxFiles.Count)
                {
                    if (this.cancelRequested)
                        break;
                    string fileNameWithoutExt = string.Empty;
                    int startIndex1 = this.srcMboxFiles[index].ToString().LastIndexOf('\\');
                    if (startIndex1 != -1)
                        fileNameWithoutExt = this.srcMboxFiles[index].ToString().Substring(startIndex1 + 1);
                    // Each source's folder is the output path, resource 762 and the text after the
                    // last backslash of the source path.
                    string newPath = this.outputPathBox.Text + StringTable.ResourceStrings.ReadString(762) + fileNameWithoutExt;
                    Directory.CreateDirectory(newPath);
                    using (PersonalStorage fromFile = Aspose.Email.Storage.Pst.PersonalStorage.FromFile(this.srcMboxFiles[index].ToString()))
                        ReadFolderStructure(5, fromFile.RootFolder, fromFile, null, newPath, this.srcMboxFiles[index].ToString(), "");
                    ++index;
                }
                string str;
                if (this.cancelRequested)
                    str = StringTable.ResourceStrings.ReadString(780);
                else
                    str = StringTable.ResourceStrings.ReadString(819);
                str += StringTable.ResourceStrings.ReadString(903) + this.outputPathBox.Text.Trim();
                string strName = this.outputPathBox.Text;
                this.RestoreControls();
                TopMostMessageBox.Show(str, this.strMessageBoxCaption);
                if (this.blDemo)
                {
                    str = StringTable.ResourceStrings.ReadString(970);
                    TopMostMessageBox.Show(str, this.strMessageBoxCaption);
                }
                // The folder program is started only when the untrimmed output path names an
                // existing folder.
                if (Directory.Exists(strName))
                {
                    Process.Start(StringTable.ResourceStrings.ReadString(1188), strName);
                }

                try
                {
                    Process.Start(this.GetLogFilePath(this.outputPathBox.Text.Trim()));
                }
                catch
                {
                }
            }
            catch (Exception ex)
            {
                this.RestoreControls();
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Mode 6 version of the per-file folder export, with the same loop and closing steps as
        /// its siblings.
        /// </summary>
        private void ExportMboxFoldersWithDemoDialog()
        {
            try
            {
                int index = 0;
                while (index < this.srcMboxFiles.Count)
                {
                    if (this.cancelRequested)
                        break;
                    string fileNameWithoutExt = string.Empty;
                    int startIndex1 = this.srcMboxFiles[index].ToString().LastIndexOf('\\');
                    if (startIndex1 != -1)
                        fileNameWithoutExt = this.srcMboxFiles[index].ToString().Substring(startIndex1 + 1);
                    string newPath = this.outputPathBox.Text + StringTable.ResourceStrings.ReadString(762) + fileNameWithoutExt;
                    Directory.CreateDirectory(newPath);
                    // The source store is closed by the using block before the index moves on to
                    // the next file.
                    using (PersonalStorage fromFile = Aspose.Email.Storage.Pst.PersonalStorage.FromFile(this.srcMboxFiles[index].ToString()))
                        ReadFolderStructure(6, fromFile.RootFolder, fromFile, null, newPath, this.srcMboxFiles[index].ToString(), "");
                    ++index;
                }
                string str;
                if (this.cancelRequested)
                    str = StringTable.ResourceStrings.ReadString(780);
                else
                    str = StringTable.ResourceStrings.ReadString(819);
                str += StringTable.ResourceStrings.ReadString(903) + this.outputPathBox.Text.Trim();
                string strName = this.outputPathBox.Text;
                this.RestoreControls();
                TopMostMessageBox.Show(str, this.strMessageBoxCaption);
                if (this.blDemo)
                {
                    str = StringTable.ResourceStrings.ReadString(970);
                    TopMostMessageBox.Show(str, this.strMessageBoxCaption);
                }
                if (Directory.Exists(strName))
                {
                    Process.Start(StringTable.ResourceStrings.ReadString(1188), strName);
                }

                try
                {
                    Process.Start(this.GetLogFilePath(this.outputPathBox.Text.Trim()));
                }
                catch
                {
                }
            }
            catch (Exception ex)
            {
                this.RestoreControls();
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Mode 7 export that opens one Word session in officeWord before the first file and closes
        /// it after the loop, so the session stays open across all files.
        /// </summary>
        private void ExportMboxFoldersViaWord()
        {
            try
            {
                try
                {
                    // Errors while creating officeWord or setting its Serial from resource 1898
                    // are swallowed, and the method goes on to InitWord either way.
                    this.officeWord = new u();
                    this.officeWord.Serial = StringTable.ResourceStrings.ReadString(1898);
                }
                catch
                {
                }
                // Any exception thrown by InitWord is ignored as well, so only its return value
                // can stop the export here.
                try
                {
                    // A result of 4 ends the export before any file is read: the window is put
                    // back, and only the resource message is shown, with no summary, folder or log.
                    if (this.officeWord.InitWord() == 4)
                    {
                        this.RestoreControls();
                        TopMostMessageBox.Show(StringTable.ResourceStrings.ReadString(1921), this.strMessageBoxCaption);
                        return;
                    }
                }
                catch
                {
                }
                int index = 0;
                while (index < this.srcMboxFiles.Count)
                {
                    if (this.cancelRequested)
                        break;
                    string fileNameWithoutExt = string.Empty;
                    int startIndex1 = this.srcMboxFiles[index].ToString().LastIndexOf('\\');
                    if (startIndex1 != -1)
                        fileNameWithoutExt = this.srcMboxFiles[index].ToString().Substring(startIndex1 + 1);
                    string newPath = this.outputPathBox.Text + StringTable.ResourceStrings.ReadString(762) + fileNameWithoutExt;
                    Directory.CreateDirectory(newPath);
                    // Files are read only after the Word step above, so a run stopped by InitWord
                    // creates no output folders.
                    using (PersonalStorage fromFile = Aspose.Email.Storage.Pst.PersonalStorage.FromFile(this.srcMboxFiles[index].ToString()))
                        ReadFolderStructure(7, fromFile.RootFolder, fromFile, null, newPath, this.srcMboxFiles[index].ToString(), "");
                    ++index;
                }
                try
                {
                    // CloseWord is reached only when the loop ends without an exception, after a
                    // cancel as well. Its errors are ignored, so the summary is still shown.
                    this.officeWord.CloseWord();
                }
                catch
                {
                }
                string str;
                if (this.cancelRequested)
                    str = StringTable.ResourceStrings.ReadString(780);
                else
                    str = StringTable.ResourceStrings.ReadString(819);
                str += StringTable.ResourceStrings.ReadString(903) + this.outputPathBox.Text.Trim();
                string strName = this.outputPathBox.Text;
                this.RestoreControls();
                TopMostMessageBox.Show(str, this.strMessageBoxCaption);
                if (this.blDemo)
                {
                    str = StringTable.ResourceStrings.ReadString(970);
                    TopMostMessageBox.Show(str, this.strMessageBoxCaption);
                }
                if (Directory.Exists(strName))
                    Process.Start(StringTable.ResourceStrings.ReadString(1188), strName);
                try
                {
                    Process.Start(this.GetLogFilePath(this.outputPathBox.Text.Trim()));
                }
                catch
                {
                }
            }
            catch (Exception ex)
            {
                this.RestoreControls();
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Mode 8 twin of ExportMboxFoldersViaWord, with the same Word setup, loop and closing. The
        /// if/else with break in its loop ends on cancel just as the early break in the other
        /// methods does.
        /// </summary>
        private void ExportMboxFoldersViaWordQuiet()
        {
            try
            {
                try
                {
                    this.officeWord = new u();
                    this.officeWord.Serial = StringTable.ResourceStrings.ReadString(1898);
                }
                catch
                {
                }
                try
                {
                    // As in ExportMboxFoldersViaWord, a return value of 4 from InitWord puts the
                    // controls back and shows resource 1921 before any file is read.
                    if (this.officeWord.InitWord() == 4)
                    {
                        this.RestoreControls();
                        TopMostMessageBox.Show(StringTable.ResourceStrings.ReadString(1921), this.strMessageBoxCaption);
                        return;
                    }
                }
                catch
                {
                }
                int index = 0;
                while (index < this.srcMboxFiles.Count)
                {
                    // The index only moves on inside the branch that processes a file, so the
                    // cancel branch leaves the loop without skipping or repeating a file.
                    if (!this.cancelRequested)
                    {
                        string fileNameWithoutExt = string.Empty;
                        int startIndex1 = this.srcMboxFiles[index].ToString().LastIndexOf('\\');
                        if (startIndex1 != -1)
                            fileNameWithoutExt = this.srcMboxFiles[index].ToString().Substring(startIndex1 + 1);
                        string newPath = this.outputPathBox.Text + StringTable.ResourceStrings.ReadString(762) + fileNameWithoutExt;
                        Directory.CreateDirectory(newPath);
                        using (PersonalStorage fromFile = Aspose.Email.Storage.Pst.PersonalStorage.FromFile(this.srcMboxFiles[index].ToString()))
                            ReadFolderStructure(8, fromFile.RootFolder, fromFile, null, newPath, this.srcMboxFiles[index].ToString(), "");
                        ++index;
                    }
                    else
                        break;
                }
                try
                {
                    // The Word session is closed before the summary, and any error from CloseWord
                    // is ignored.
                    this.officeWord.CloseWord();
                }
                catch
                {
                }
                string str;
                if (this.cancelRequested)
                    str = StringTable.ResourceStrings.ReadString(780);
                else
                    str = StringTable.ResourceStrings.ReadString(819);
                str += StringTable.ResourceStrings.ReadString(903) + this.outputPathBox.Text.Trim();
                string strName = this.outputPathBox.Text;
                this.RestoreControls();
                TopMostMessageBox.Show(str, this.strMessageBoxCaption);
                if (this.blDemo)
                {
                    str = StringTable.ResourceStrings.ReadString(970);
                    TopMostMessageBox.Show(str, this.strMessageBoxCaption);
                }
                if (Directory.Exists(strName))
                    Process.Start(StringTable.ResourceStrings.ReadString(1188), strName);
                try
                {
                    Process.Start(this.GetLogFilePath(this.outputPathBox.Text.Trim()));
                }
                catch
                {
                }
            }
            catch (Exception ex)
            {
                this.RestoreControls();
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Mode 4 per-file folder export. Its summary variable is called str1, but the steps match
        /// the other folder exports.
        /// </summary>
        private void ExportMboxFoldersWithConcat()
        {
            try
            {
                int index = 0;
                while (index < this.srcMboxFiles.Count)
                {
                    if (this.cancelRequested)
                        break;
                    string fileNameWithoutExt = string.Empty;
                    int startIndex1 = this.srcMboxFiles[index].ToString().LastIndexOf('\\');
                    if (startIndex1 != -1)
                        fileNameWithoutExt = this.srcMboxFiles[index].ToString().Substring(startIndex1 + 1);
                    string newPath = this.outputPathBox.Text + StringTable.ResourceStrings.ReadString(762) + fileNameWithoutExt;
                    Directory.CreateDirectory(newPath);
                    // Each source is opened, walked from its root folder in mode 4 and closed
                    // before the next one starts.
                    using (PersonalStorage fromFile = Aspose.Email.Storage.Pst.PersonalStorage.FromFile(this.srcMboxFiles[index].ToString()))
                        ReadFolderStructure(4, fromFile.RootFolder, fromFile, null, newPath, this.srcMboxFiles[index].ToString(), "");
                    ++index;
                }
                string str1;
                if (this.cancelRequested)
                    str1 = StringTable.ResourceStrings.ReadString(780);
                else
                    str1 = StringTable.ResourceStrings.ReadString(819);
                str1 += StringTable.ResourceStrings.ReadString(903) + this.outputPathBox.Text.Trim();
                string strName = this.outputPathBox.Text;
                this.RestoreControls();
                TopMostMessageBox.Show(str1, this.strMessageBoxCaption);
                if (this.blDemo)
                {
                    str1 = StringTable.ResourceStrings.ReadString(970);
                    TopMostMessageBox.Show(str1, this.strMessageBoxCaption);
                }
                if (Directory.Exists(strName))
                    Process.Start(StringTable.ResourceStrings.ReadString(1188), strName);
                try
                {
                    Process.Start(this.GetLogFilePath(this.outputPathBox.Text.Trim()));
                }
                catch
                {
                }
            }
            catch (Exception ex)
            {
                this.RestoreControls();
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Mode 9 per-file export that packs each finished source folder into a tar.gz archive
        /// beside it and deletes the folder once the archive has been written.
        /// </summary>
        private void ExportMboxFoldersToTarGz()
        {
            try
            {
                int index = 0;
                while (index < this.srcMboxFiles.Count)
                {
                    if (this.cancelRequested)
                        break;
                    string fileNameWithoutExt = string.Empty;
                    int startIndex1 = this.srcMboxFiles[index].ToString().LastIndexOf('\\');
                    if (startIndex1 != -1)
                        fileNameWithoutExt = this.srcMboxFiles[index].ToString().Substring(startIndex1 + 1);
                    string newPath = this.outputPathBox.Text + StringTable.ResourceStrings.ReadString(762) + fileNameWithoutExt;
                    Directory.CreateDirectory(newPath);
                    using (PersonalStorage fromFile = Aspose.Email.Storage.Pst.PersonalStorage.FromFile(this.srcMboxFiles[index].ToString()))
                        ReadFolderStructure(9, fromFile.RootFolder, fromFile, null, newPath, this.srcMboxFiles[index].ToString(), "");
                    // The archive step has its own catch, so a failure while packing one file's
                    // folder leaves that folder on disk and the loop goes on to the next file.
                    try
                    {
                        // UpdateArchiveProgress is called with -1 before packing and with -2 after
                        // an archive has been written.
                        this.UpdateArchiveProgress(-1);
                        Tar tar = new Tar();
                        // The Chilkat Tar object must be unlocked before use. If UnlockComponent
                        // returns false, nothing is packed and the folder stays.
                        if (tar.UnlockComponent(StringTable.ResourceStrings.ReadString(2040)))
                        {
                            tar.WriteFormat = StringTable.ResourceStrings.ReadString(2093);
                            // AddDirRoot adds the whole output folder of this source. If it
                            // returns false, no archive is written and the folder is kept.
                            if (tar.AddDirRoot(newPath))
                            {
                                // Cuts the name at its last dot for the archive name: inbox.pst
                                // gives inbox. A name without a dot is kept as it is, and an empty
                                // name stays empty.
                                int length = fileNameWithoutExt.LastIndexOf('.');
                                if (length != -1)
                                    fileNameWithoutExt = fileNameWithoutExt.Remove(length, fileNameWithoutExt.Length - length);
                                // archiveStatus is reset to 0 before each write so that no value
                                // from an earlier archive carries over.
                                this.archiveStatus = 0;
                                // The archive path is the output path, resource 762, the shortened
                                // name and resource 2100, so the archive sits beside the folder it
                                // was made from.
                                if (tar.WriteTarGz(this.outputPathBox.Text + StringTable.ResourceStrings.ReadString(762) + fileNameWithoutExt + StringTable.ResourceStrings.ReadString(2100)))
                                {
                                    this.UpdateArchiveProgress(-2);
                                    // The folder and everything in it are deleted only after
                                    // WriteTarGz has returned true.
                                    Directory.Delete(newPath, true);
                                }
                            }
                        }
                    }
                    catch
                    {
                    }
                    ++index;
                }
                string str;
                if (this.cancelRequested)
                    str = StringTable.ResourceStrings.ReadString(780);
                else
                    str = StringTable.ResourceStrings.ReadString(819);
                str += StringTable.ResourceStrings.ReadString(903) + this.outputPathBox.Text.Trim();
                string strName = this.outputPathBox.Text;
                this.RestoreControls();
                TopMostMessageBox.Show(str, this.strMessageBoxCaption);
                if (this.blDemo)
                {
                    str = StringTable.ResourceStrings.ReadString(970);
                    TopMostMessageBox.Show(str, this.strMessageBoxCaption);
                }
                if (Directory.Exists(strName))
                    Process.Start(StringTable.ResourceStrings.ReadString(1188), strName);
                try
                {
                    Process.Start(this.GetLogFilePath(this.outputPathBox.Text.Trim()));
                }
                catch
                {
                }
            }
            catch (Exception ex)
            {
                this.RestoreControls();
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Mode 3 per-file folder export. Its loop has the same if/else form as
        /// ExportMboxFoldersViaWordQuiet, and its summary steps match the other exports.
        /// </summary>
        private void ExportMboxFoldersWithStatus()
        {
            try
            {
                int index = 0;
                while (index < this.srcMboxFiles.Count)
                {
                    if (!this.cancelRequested)
                    {
                        string fileNameWithoutExt = string.Empty;
                        int startIndex1 = this.srcMboxFiles[index].ToString().LastIndexOf('\\');
                        if (startIndex1 != -1)
                            fileNameWithoutExt = this.srcMboxFiles[index].ToString().Substring(startIndex1 + 1);
                        string newPath = this.outputPathBox.Text + StringTable.ResourceStrings.ReadString(762) + fileNameWithoutExt;
                        Directory.CreateDirectory(newPath);
                        // Mode 3 gets the same root folder, open store, target directory and
                        // source path as the other per-file modes.
                        using (PersonalStorage fromFile = Aspose.Email.Storage.Pst.PersonalStorage.FromFile(this.srcMboxFiles[index].ToString()))
                            ReadFolderStructure(3, fromFile.RootFolder, fromFile, null, newPath, this.srcMboxFiles[index].ToString(), "");
                        ++index;
                    }
                    else
                        break;
                }
                string str;
                if (this.cancelRequested)
                    str = StringTable.ResourceStrings.ReadString(780);
                else
                    str = StringTable.ResourceStrings.ReadString(819);
                str += StringTable.ResourceStrings.ReadString(903) + this.outputPathBox.Text.Trim();
                string strName = this.outputPathBox.Text;
                this.RestoreControls();
                TopMostMessageBox.Show(str, this.strMessageBoxCaption);
                if (this.blDemo)
                {
                    str = StringTable.ResourceStrings.ReadString(970);
                    TopMostMessageBox.Show(str, this.strMessageBoxCaption);
                }
                // The folder program is started only for an existing folder, and then the log file
                // is tried with its errors ignored.
                if (Directory.Exists(strName))
                    Process.Start(StringTable.ResourceStrings.ReadString(1188), strName);
                try
                {
                    Process.Start(this.GetLogFilePath(this.outputPathBox.Text.Trim()));
                }
                catch
                {
                }
            }
            catch (Exception ex)
            {
                this.RestoreControls();
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
        }
    }
}
