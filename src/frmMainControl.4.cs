/*
 * Handles the main form's controls for loading store files, choosing folders, an export mode and
 * an output path, and then starts the export on a worker thread. Opening a store with Aspose.Email
 * adds the file to srcMboxFiles, and adds one ticked grid row and one ListSelectedPath entry for
 * each of its folders; ticking rows then edits that list. The mode combo sets exportMode and
 * outputMode, which decide whether the target is a CSV file path (mode 0) or a timestamped folder,
 * and which method the start button runs. While a run is going, the same button reads "Stop", and
 * pressing it pauses the worker to ask whether to go on.
 */
using System;
using System.Windows.Forms;
using System.Resources;
using System.IO;
using System.Threading;
using Aspose.Email.Storage.Pst;

namespace NorreRen
{
    public partial class frmMainControl : Form
    {
        public delegate void CloseDelagate();
        private delegate void UpdateProgressBarDelegate();
        private delegate void updateProgressBar(int Total);
        private delegate void updateProgressBar_open(int Total);

        private delegate void updateProgressBar_mailtopst(int Total);

        private void ModeComboBoxChanged(object sender, EventArgs e)
        {
            // The path is cleared first so that every mode change leaves a fresh default in
            // outputPathBox.
            outputPathBox.Text = "";
            exportMode = modeComboBox.SelectedIndex;
            if (exportMode == 0)
            {
                optionComboBox.Enabled = false;
                outputPathBox.Text = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                saveFileDialog.InitialDirectory = outputPathBox.Text;
                // "CSV" is the outputMode value that sends StartStopClicked to MboxInfoCSV instead
                // of the folder exports.
                outputMode = "CSV";
                // The format gives the day, the abbreviated month name, the year and a 24-hour
                // time joined by hyphens, so the name holds no ':' characters.
                string szTimestamp = DateTime.Now.ToString("dd-MMM-yyyy HH-mm-ss");
                string szFileName = "Mbox Info - " + szTimestamp;
                saveFileDialog.FileName = szFileName;
                outputPathBox.Text = outputPathBox.Text + "\\" + szFileName + ".csv";
                // The CSV-only options are shown only in mode 0 and are hidden again below for
                // every other mode.
                firstOptionCheckBox.Visible = true;
                enableDetailCheckBox.Visible = true;
                detailComboBox.Visible = true;
                return;
            }
            firstOptionCheckBox.Visible = false;
            enableDetailCheckBox.Visible = false;
            detailComboBox.Visible = false;
            // The option box is turned off for modes 5 and 11 and turned on for every other
            // non-CSV mode.
            if (exportMode == 5 || exportMode == 11)
                optionComboBox.Enabled = false;
            else
                optionComboBox.Enabled = true;
            string szTimestampNew = DateTime.Now.ToString("dd-MMM-yyyy HH-mm-ss");

            string szTxtSaveToPath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            // Only the path text is built here; StartStopClicked creates the folder if it is still
            // missing when the run starts.
            szTxtSaveToPath = szTxtSaveToPath + "\\" + "BelveTra for Mac - " + szTimestampNew;
            outputPathBox.Text = szTxtSaveToPath;
            // An empty outputMode selects the folder-export branch in StartStopClicked.
            outputMode = "";
        }

        /// <summary>
        /// A click on a row's tick turns it over, and takes the row's tree path out of
        /// ListSelectedPath or puts it back.
        /// </summary>
        private void DataGridCellClicked(object sender, DataGridViewCellEventArgs e)
        {
            // Header clicks have a RowIndex of -1, and only column 0 holds the tick, so all other
            // clicks are ignored.
            if (e.RowIndex < 0 || e.ColumnIndex != 0)
                return;
            DataGridViewRow row = folderGrid.Rows[e.RowIndex];
            // The cell is read before it is written, so the new state is the opposite of the old
            // one; the cast relies on the bool that AddFolderRows puts in column 0.
            bool ticked = !(bool)row.Cells[0].Value;
            row.Cells[0].Value = ticked;
            if (ticked)
                ListSelectedPath.Add((string)row.Cells[1].Value);
            else
                ListSelectedPath.Remove((string)row.Cells[1].Value);
        }

        private void AddStoreFiles(object sender, EventArgs e)
        {
            // Each chosen file is loaded in turn; a file that throws shows its message, and the
            // remaining files are still tried.
            if (openFileDialog.ShowDialog() != DialogResult.OK)
                return;
            foreach (string fileName in openFileDialog.FileNames)
            {
                try
                {
                    AddStoreFile(fileName);
                }
                catch (System.Exception exception)
                {
                    MessageBox.Show(exception.Message, strMessageBoxCaption);
                }
            }
        }

        /// <summary>
        /// Each folder of the store becomes a ticked row of the folder grid, showing the tree path
        /// that ReadFolderStructure builds for it. The path is kept with '\' as its separator,
        /// which the export routines look for to name each store's output folder.
        /// </summary>
        private void AddStoreFile(string fileName)
        {
            // Forward slashes become backslashes so that the whole tree path uses one separator.
            fileName = fileName.Replace('/', '\\');
            PersonalStorage storage = PersonalStorage.FromFile(fileName);
            // The file is recorded only after FromFile succeeds, so a file that fails to open adds
            // no entry to srcMboxFiles.
            srcMboxFiles.Add(fileName);
            AddFolderRows(storage.RootFolder, fileName);
            // The storage is closed once the rows are built; the grid keeps only the path text.
            storage.Dispose();
        }

        /// <summary>
        /// Recursive, with the parent added before its children. Each folder's path is its parent's
        /// path plus its name and its content count in brackets: for example, a root "Top" holding
        /// 3 items in C:\a.pst gives "C:\a.pst\Top[3]", and its subfolder "Inbox" holding 5 gives
        /// "C:\a.pst\Top[3]\Inbox[5]".
        /// </summary>
        private void AddFolderRows(FolderInfo folderInfo, string strTreePath)
        {
            string strFolderName = folderInfo.DisplayName;
            // A folder with an empty display name gets a placeholder so that its path segment is
            // never blank.
            if (strFolderName.Length == 0) strFolderName = "Invalid Folder";
            strTreePath = strTreePath + '\\' + strFolderName + "[" + folderInfo.ContentCount + "]";
            folderGrid.Rows.Add(true, strTreePath);
            // New rows start ticked, so their paths go into the selection list at once, keeping
            // the list in step with the ticks.
            ListSelectedPath.Add(strTreePath);
            foreach (FolderInfo subFolder in folderInfo.GetSubFolders())
                AddFolderRows(subFolder, strTreePath);
        }

        private void StartStopClicked(object sender, EventArgs e)
        {
            try
            {
                // The button text serves as the run state: "Stop" means a worker was started, and
                // any other text starts a new run.
                if (startStopButton.Text == "Stop")
                {
                    // The worker is paused while the question is shown, and it is resumed only
                    // after the answer is stored in cancelRequested.
                    if (worker != null)
                        worker.Suspend();

                    const string message = "Would you like to continue the process?";
                    const MessageBoxButtons buttons = MessageBoxButtons.YesNo;
                    DialogResult result = MessageBox.Show(message, strMessageBoxCaption, buttons, MessageBoxIcon.Question);
                    if (result == DialogResult.Yes)
                        cancelRequested = false;
                    else
                        cancelRequested = true;

                    if (worker != null)
                        worker.Resume();
                }
                else
                {
                    progressBar.Maximum = srcMboxFiles.Count;
                    // Progress is sized to the number of loaded store files before this check
                    // stops a run that has no files.
                    if (srcMboxFiles.Count == 0)
                    {
                        const string message = "Select atleast one mbox file to proceed.";
                        const MessageBoxButtons buttons = MessageBoxButtons.OK;
                        DialogResult result = MessageBox.Show(message, strMessageBoxCaption, buttons, MessageBoxIcon.Warning);
                        return;
                    }
                    // A path made only of whitespace counts as unset.
                    if (outputPathBox.Text.Trim() != string.Empty)
                    {
                        if (outputMode == "")
                        {
                            // The timestamped folder set by ModeComboBoxChanged is not created
                            // until this point.
                            if (!Directory.Exists(outputPathBox.Text))
                            {
                                DirectoryInfo di = Directory.CreateDirectory(outputPathBox.Text);
                            }
                            // Each export mode maps to one thread method; modes 2 and 3 share a
                            // method, and so do modes 6 and 7. Mode 0 never reaches this branch
                            // because it sets outputMode to "CSV".
                            if (exportMode == 2 || exportMode == 3)
                                worker = new Thread(ExportMboxFoldersAndOpen);

                            else if (exportMode == 1)
                                worker = new Thread(ExportMboxFoldersWithPrompt);
                            else if (exportMode == 4)
                                worker = new Thread(ExportMboxFoldersWithResultPrompt);
                            else if (exportMode == 5)
                                worker = new Thread(ExportMboxFoldersWithConcat);
                            else if (exportMode == 6 || exportMode == 7)
                                worker = new Thread(ExportMboxFoldersWithStatus);
                            else if (exportMode == 8)
                                worker = new Thread(ExportMboxFoldersWithDemoDialog);
                            else if (exportMode == 9)
                                worker = new Thread(ExportMboxFoldersViaWord);
                            else if (exportMode == 10)
                               worker = new Thread(ExportMboxFoldersViaWordQuiet);
                            else if (exportMode == 11)
                                worker = new Thread(ExportMboxFoldersToTarGz);
                            // Mode and option controls are locked for the run, and the button
                            // switches to "Stop" so that the next click takes the pause path.
                            if (worker != null)
                            {
                                startStopButton.Text = "Stop";
                                actionButton.Enabled = false;
                                optionComboBox.Enabled = false;
                                modeComboBox.Enabled = false;
                            }

                            // The thread is started only after the controls have been switched.
                            worker.Start();
                        }
                        else if (outputMode == "CSV")
                        {
                            // The CSV branch also locks the CSV-only checkboxes, which the folder
                            // branch leaves alone.
                            worker = new Thread(MboxInfoCSV);
                            if (worker != null)
                            {
                                startStopButton.Text = "Stop";
                                firstOptionCheckBox.Enabled = false;
                                optionComboBox.Enabled = false;
                                modeComboBox.Enabled = false;
                                enableDetailCheckBox.Enabled = false;
                            }
                            worker.Start();
                        }
                    }
                    else
                    {
                        const string message = "Save To Destination is not specified.";
                        const MessageBoxButtons buttons = MessageBoxButtons.OK;
                        MessageBox.Show(message, strMessageBoxCaption, buttons, MessageBoxIcon.Warning);
                        return;
                    }  
                }
                
            }
            catch (System.Exception exception)
            {
                // Any exception raised while setting up the run is shown in full, including its
                // stack trace.
                DialogResult dialogResult = MessageBox.Show(exception.ToString());
            }

        }

        private void ChooseOutputPath(object sender, EventArgs e)
        {
            // In folder modes, the chosen folder gets a timestamped subfolder, which is created
            // right away.
            if (exportMode != 0)
            {
                // The path is cleared before the dialog opens, so cancelling leaves the box empty.
                outputPathBox.Text = string.Empty;
                folderBrowserDialog.SelectedPath = string.Empty;
                if (folderBrowserDialog.ShowDialog() != DialogResult.OK)
                {
                    return;
                }
                else
                {

                    string szTimestamp = DateTime.Now.ToString("dd-MMM-yyyy HH-mm-ss");
                    string szTxtSaveToPath = folderBrowserDialog.SelectedPath;
                    szTxtSaveToPath = szTxtSaveToPath + "\\" + "BelveTra for Mac - " + szTimestamp;
                    DirectoryInfo di = Directory.CreateDirectory(szTxtSaveToPath);
                    outputPathBox.Text = szTxtSaveToPath;
                    outputMode = "";
                }
            }
            else if (exportMode == 0)
            {
                // In mode 0, the save dialog is offered with a default timestamped name, and
                // cancelling keeps the previous path.
                string szTimestamp = DateTime.Now.ToString("dd-MMM-yyyy HH-mm-ss"); 
                string szFileName = "Mbox Info - " + szTimestamp;
                saveFileDialog.FileName = szFileName;
                if (saveFileDialog.ShowDialog() == DialogResult.OK)
                {
                    outputPathBox.Text = saveFileDialog.FileName;
                    saveFileDialog.FileName = szFileName;
                    outputMode = "CSV";
                }
            }

        }

        private void DetailCheckChanged(object sender, EventArgs e)
        {
            // The detail combo can be used only while its checkbox is ticked.
            if (enableDetailCheckBox.Checked)
            {
                detailComboBox.Enabled = true;
            }
            else
            {
                detailComboBox.Enabled = false;
            }
        }

        private void DetailIndexChanged(object sender, EventArgs e)
        {
            // The detail choice is copied into secondarySelectedIndex on every change; it is -1
            // when nothing is selected.
            secondarySelectedIndex = detailComboBox.SelectedIndex;
        }
    }
}
