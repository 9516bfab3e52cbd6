/*
 * Walks a mailbox folder tree read through Aspose.Email's PersonalStorage and exports the messages
 * of the selected folders in the format chosen by iSavingType. ReadFolderStructure extends a
 * display path and a bracketed tree path for each folder and matches the tree path against
 * ListSelectedPath. Any selected path that contains it makes the method create an output folder or
 * directory; an exact match also exports the folder's messages. Messages are paged in batches of
 * 100 and written into an output storage folder, or as MSG, EML, MBOX, HTML, MHTML, MHT, PDF or
 * DOCX files. The method then calls itself for each subfolder with the extended paths and the
 * output folder it chose, so each child's output lands under its parent's. Form state is shared
 * throughout: cancelRequested and blDemo stop the paging, sizeLimitReached and outputFolder
 * redirect storage output, exportMode picks sub-variants, and currentFolderText and
 * funtionsetCurrentCount report progress.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.ComponentModel;
using Aspose.Email.Storage.Pst;
using Aspose.Email;
using Aspose.Email.Storage.Mbox;
using static SautinSoft.UseOffice;

namespace NorreRen
{
    public partial class frmMainControl : Form
    {
        /// <summary>
        /// Exports one folder and then its subfolders. folderInfo is the source folder read from
        /// pst. folderInfo_Write is the parent output folder and is used only when iSavingType is
        /// 0. folderPath is the parent output directory for the file formats. strTreePath and
        /// strCurrentFolder arrive as the parent's accumulated paths and are extended by this
        /// folder before use. Folder-level exceptions reach the caller after the mbox writer is
        /// disposed, while a failure on a single message skips just that message.
        /// </summary>
        public void ReadFolderStructure(int iSavingType, FolderInfo folderInfo, PersonalStorage pst, FolderInfo folderInfo_Write, string folderPath, string strTreePath, string strCurrentFolder)
        {
            // Created only for iSavingType 4 when this folder's messages are exported. It is
            // declared outside the try so both the normal end of paging and the outer catch can
            // dispose it.
            MboxrdStorageWriter objWriter = null;
            try
            {
                string strFolderName = folderInfo.DisplayName;
                // An empty display name is replaced so path segments and output names never get an
                // empty part. A null name would throw on Length and go to the outer catch.
                if (strFolderName.Length == 0) strFolderName = "Invalid Folder";
                // strCurrentFolder is a backslash-joined display path that starts at the folder
                // first passed in, with no leading backslash. For example, an empty value becomes
                // "Inbox", and "Inbox" becomes "Inbox\Projects" for a child named Projects.
                if (strCurrentFolder.Length > 0) strCurrentFolder += '\\';
                strCurrentFolder += strFolderName;
                string str3 = strCurrentFolder;
                // Only the last 40 characters are kept for the progress text. A 50-character path
                // loses its first 10 characters and gets "..." in front, so 43 characters are
                // shown. Paths of 40 characters or fewer are shown unchanged.
                if (str3.Length > 40)
                {
                    str3 = str3.Remove(0, str3.Length - 40);
                    str3 = "..." + str3;
                }
                // Only the shortened form is stored in currentFolderText; the full path stays in
                // strCurrentFolder for the output-folder rebuild below.
                currentFolderText = str3;
                // The caption appends the message count in brackets, so a folder Inbox holding 12
                // items becomes "Inbox[12]". The tree path built from these captions is what gets
                // compared with the ListSelectedPath entries.
                string strFolderCaption = strFolderName + "[" + folderInfo.ContentCount + "]";
                // Unlike strCurrentFolder, the tree path always starts with a backslash. Starting
                // from "\Root[0]", the child Inbox with 12 items gives "\Root[0]\Inbox[12]".
                strTreePath = strTreePath + '\\' + strFolderCaption;
                Boolean blFindFolder = false;
                // The comparison is case-insensitive and uses Contains, so it matches ancestors
                // too. A selected entry "\Root[0]\Inbox[12]\Sub[3]" contains "\Root[0]" and
                // "\Root[0]\Inbox[12]", so every folder on the way down to a selected one gets
                // blFindFolder true and its output folder or directory is created. The loop stops
                // at the first hit.
                for (int i = 0; i < ListSelectedPath.Count; i++)
                {
                    blFindFolder = ListSelectedPath[i].ToLower().Contains(strTreePath.ToLower());
                    if (blFindFolder == true)
                    {
                        break;
                    }
                }
                // For iSavingType 0, only matched folders get an output folder. The reassigned
                // folderInfo_Write is then used both by AddMessage below and by the recursive
                // calls. An unmatched folder leaves folderInfo_Write as the parent it received.
                if (iSavingType == 0)
                {
                    if (blFindFolder == true)
                    {
                        // When sizeLimitReached is set, the folder is not added under the parent
                        // passed in. Instead, the whole strCurrentFolder path is rebuilt under
                        // outputFolder, reusing subfolders that already exist there and adding
                        // only the missing ones.
                        if (sizeLimitReached == true)
                        {
                            try
                            {
                                // Rebuilding starts from outputFolder. The parent folderInfo_Write
                                // given by the caller is discarded on this branch.
                                folderInfo_Write = outputFolder;
                                string strNewCurrentFolder = strCurrentFolder;
                                // The value 1 only makes the while condition true on the first
                                // pass; IndexOf sets the real value at the top of each pass.
                                int iChkSlash = 1;
                                // Walks strCurrentFolder one segment at a time. For
                                // "Top\Inbox\Sub", the first pass gets or adds "Top" and strips
                                // it, and the second does the same for "Inbox". The third pass
                                // finds no backslash and handles "Sub" with the source folder's
                                // container class, then breaks out.
                                while (iChkSlash != -1)
                                {
                                    iChkSlash = strNewCurrentFolder.IndexOf('\\');
                                    if (iChkSlash != -1)
                                    {
                                        string strNewParent = strNewCurrentFolder.Substring(0, iChkSlash);
                                        // Intermediate segments are looked up by name first, so a
                                        // folder that already exists under outputFolder is reused
                                        // rather than added a second time. Missing ones are added
                                        // as plain folders with no container class.
                                        FolderInfo folderInfo_Get = folderInfo_Write.GetSubFolder(strNewParent);
                                        if (folderInfo_Get == null)
                                            folderInfo_Write = folderInfo_Write.AddSubFolder(strNewParent);
                                        else folderInfo_Write = folderInfo_Get;
                                        // Removes the segment and its backslash, so
                                        // "Top\Inbox\Sub" becomes "Inbox\Sub" for the next pass.
                                        strNewCurrentFolder = strNewCurrentFolder.Remove(0, iChkSlash + 1);
                                    }
                                    else
                                    {
                                        FolderInfo folderInfo_Get = folderInfo_Write.GetSubFolder(strNewCurrentFolder);
                                        if (folderInfo_Get == null)
                                        {
                                            // Appointment folders are matched by prefix, because
                                            // IndexOf returns 0 only when the class begins with
                                            // the text. A class such as IPF.Appointment.Birthday
                                            // therefore also produces a folder typed
                                            // IPF.Appointment. Contact folders need an exact class
                                            // match, and anything else becomes a plain folder.
                                            if (folderInfo.ContainerClass.IndexOf("IPF.Appointment", 0) == 0)
                                            {
                                                FolderInfo folderTemp = folderInfo_Write.AddSubFolder(strNewCurrentFolder, "IPF.Appointment");
                                                folderInfo_Write = folderTemp;
                                                break;
                                            }
                                            else if (folderInfo.ContainerClass == "IPF.Contact")
                                            {
                                                FolderInfo folderTemp = folderInfo_Write.AddSubFolder(strNewCurrentFolder, "IPF.Contact");
                                                folderInfo_Write = folderTemp;
                                                break;
                                            }
                                            else
                                            {
                                                FolderInfo folderTemp = folderInfo_Write.AddSubFolder(strNewCurrentFolder);
                                                folderInfo_Write = folderTemp;
                                                break;
                                            }
                                        }
                                        else
                                        {
                                            // An existing leaf folder is reused as it is, whatever
                                            // class it was created with.
                                            folderInfo_Write = folderInfo_Get;
                                            break;
                                        }
                                    }
                                }
                            }
                            catch
                            {
                                // Errors while rebuilding the path are rethrown unchanged to the
                                // outer catch, which ends this folder and skips its subfolders.
                                throw;
                            }
                        }
                        else if (folderInfo.ContainerClass.IndexOf("IPF.Appointment", 0) == 0)
                        {
                            FolderInfo folderTemp = folderInfo_Write.AddSubFolder(strFolderName, "IPF.Appointment");
                            folderInfo_Write = folderTemp;
                        }
                        else if (folderInfo.ContainerClass == "IPF.Contact")
                        {
                            FolderInfo folderTemp = folderInfo_Write.AddSubFolder(strFolderName, "IPF.Contact");
                            folderInfo_Write = folderTemp;
                        }
                        else
                        {
                            FolderInfo folderTemp = folderInfo_Write.AddSubFolder(strFolderName);
                            folderInfo_Write = folderTemp;
                        }


                    }
                }
                else
                {
                    // For the file formats, folderPath gains this folder's name whether or not the
                    // folder matched, so subfolders compute their own paths beneath it. Output
                    // names below are all built by appending a backslash and a file name to this
                    // value.
                    String strFolderName1 = strFolderName;
                    folderPath += '\\' + strFolderName1;
                    if (blFindFolder == true)
                    {
                        // The directory is created only for matched folders, which include every
                        // ancestor of a selected folder. CreateDirectory also creates missing
                        // parents and leaves an existing directory as it is.
                        DirectoryInfo dir = Directory.CreateDirectory(folderPath);
                    }
                }
                Boolean blOnlyFolder = false;
                // blOnlyFolder requires an exact case-insensitive match. So only folders whose own
                // tree path is listed have their messages exported. Ancestors that merely contain
                // a selected path get a folder but no messages.
                for (int i = 0; i < ListSelectedPath.Count; i++)
                {
                    if (ListSelectedPath[i].ToLower() == strTreePath.ToLower())
                    {
                        // A listed folder whose display name contains "deleted items" in any
                        // letter case ends the search with blOnlyFolder still false. Its messages
                        // are therefore never exported, even when it is selected.
                        if (folderInfo.DisplayName.ToLower().Contains("deleted items"))
                        {
                            break;
                        }
                        blOnlyFolder = true;
                        break;
                    }
                }

                // A folder with no messages skips export and never opens an mbox file, but its
                // subfolders are still walked at the end.
                if (folderInfo.ContentCount > 0)
                {
                    if (blOnlyFolder == true) //process only marked paths for OST files.
                    {

                        if (iSavingType == 4)
                            if (folderInfo.ContentCount > 0)
                            {
                                // The mbox file is named after the last folderPath segment and
                                // placed inside that directory. For example, "C:\Out\Inbox" gives
                                // "C:\Out\Inbox\Inbox.mbox". One writer serves all messages of
                                // this folder.
                                string fName = String.Empty;
                                int k3 = folderPath.LastIndexOf('\\');
                                if (k3 != -1) fName = folderPath.Substring(k3 + 1);
                                String fileName = folderPath + "\\" + fName + ".mbox";
                                objWriter = new MboxrdStorageWriter(fileName, false);
                            }

                        // Messages are paged 100 at a time. With iCount 250, GetContents is called
                        // at offsets 0, 100 and 200; iFetch then reaches 300 and the loop ends.
                        int iCount = folderInfo.ContentCount;
                        int iFetch = 0;
                        // k2 counts the messages attempted in this folder only. It drives the
                        // progress callback and supplies the counter part of output file names,
                        // both as a suffix on name clashes and as the fallback name.
                        int k2 = 0;
                        // cancelRequested is checked before each page and again before each
                        // message, so a cancel takes effect at the next message without finishing
                        // the page.
                        while (cancelRequested == false)
                        {
                            // In demo mode each folder exports at most 25 messages. k2 starts at 0
                            // in every call, so the limit applies per folder, not per run.
                            if (iFetch >= iCount || (blDemo == true && k2 >= 25)) break;
                            // With the detail option checked, CheckPstSize runs before each page
                            // and receives folderInfo_Write by ref. Any replacement it makes
                            // becomes the target of the following AddMessage calls and of the
                            // recursive calls for subfolders.
                            if (enableDetailCheckBox.Checked == true) CheckPstSize(ref folderInfo_Write, strTreePath, strCurrentFolder, folderInfo);
                            // iFetch is advanced by a full 100 right after the call, so even a
                            // short page moves the offset on, and the count test above ends the
                            // loop.
                            MessageInfoCollection collMsgs = folderInfo.GetContents(iFetch, 100);
                            iFetch += 100;

                            foreach (MessageInfo msgInfo in collMsgs)
                            {
                                // Each message has its own try, so a failure while extracting,
                                // converting or saving skips only that message and the loop goes
                                // on.
                                try
                                {
                                    if (cancelRequested == true)
                                    {
                                        break;
                                    }
                                    if (blDemo == true && k2 >= 25)
                                    {
                                        break;
                                    }
                                    // k2 is incremented before any work. A message that later
                                    // fails still uses up its number, and the next message gets
                                    // the following one.
                                    k2++;
                                    funtionsetCurrentCount(k2);
                                    // All branches start from the same extraction. msg1 is the
                                    // MAPI form, added as it is for iSavingType 0, and msgMail is
                                    // its MailMessage conversion, which the other formats save or
                                    // round-trip.
                                    Aspose.Email.Mapi.MapiMessage msg1 = pst.ExtractMessage(msgInfo);
                                    Aspose.Email.Mapi.MailConversionOptions options = new Aspose.Email.Mapi.MailConversionOptions();
                                    options.ConvertAsTnef = true;

                                    MailMessage msgMail = msg1.ToMailMessage(options);


                                    // iSavingType 0 adds the MAPI message to the output folder
                                    // chosen earlier. A failed add is ignored so the rest of the
                                    // folder still exports.
                                    if (iSavingType == 0)
                                    {
                                        try
                                        {
                                            string CA = folderInfo_Write.AddMessage(msg1);
                                        }
                                        catch
                                        {
                                            // skip file error
                                        }

                                    }

                                    else if (iSavingType == 1)
                                    {
                                        // MSG export. The name pattern here is shared by most
                                        // formats. It starts from fileNameFromSubject; if that
                                        // file exists, "_" and k2 are appended. So with
                                        // "Report.msg" already present and k2 equal to 7, the name
                                        // becomes "Report_7.msg".
                                        String findFileName = String.Empty;
                                        String fileName = String.Empty;
                                        findFileName = fileNameFromSubject(msgMail, k2);
                                        fileName = folderPath + "\\" + findFileName + ".msg";

                                        if (System.IO.File.Exists(fileName) == true)
                                        {
                                            fileName = string.Empty;
                                            fileName = folderPath + "\\" + findFileName + "_"
                                                                      + k2.ToString() + ".msg";
                                        }
                                        // Creating and closing an empty file checks whether the
                                        // chosen name is usable on this file system. A failed
                                        // create is swallowed here and detected by the existence
                                        // test that follows.
                                        try
                                        {
                                            using (FileStream fs = System.IO.File.Create(fileName)) { }
                                        }
                                        catch { }
                                        // If the empty file exists, it is deleted so Save writes a
                                        // fresh file. If not, the subject-based name was rejected
                                        // and the plain counter name is used instead, for example
                                        // "7.msg".
                                        if (System.IO.File.Exists(fileName) == true)
                                            System.IO.File.Delete(fileName);
                                        else
                                            fileName = folderPath + "\\" + k2.ToString() + ".msg";


                                        msgMail.Save(fileName, Aspose.Email.SaveOptions.DefaultMsgUnicode);
                                    }
                                    else if (iSavingType == 3)
                                    {
                                        // exportMode 7 saves the message straight to MHTML using
                                        // the same naming rules. Any other exportMode builds an
                                        // HTML file with a header block placed before the message
                                        // body.
                                        if (exportMode == 7)
                                        {
                                            String findFileName = String.Empty;
                                            String fileName = String.Empty;
                                            findFileName = fileNameFromSubject(msgMail, k2);
                                            // The MHTML name follows the same subject, "_k2"
                                            // suffix and empty-file check pattern as the MSG
                                            // branch, only with the .mhtml extension.
                                            fileName = folderPath + "\\" + findFileName + ".mhtml";

                                            if (System.IO.File.Exists(fileName) == true)
                                            {
                                                fileName = string.Empty;
                                                fileName = folderPath + "\\" + findFileName + "_"
                                                                          + k2.ToString() + ".mhtml";
                                            }
                                            try
                                            {
                                                using (FileStream fs = System.IO.File.Create(fileName)) { }
                                            }
                                            catch { }
                                            if (System.IO.File.Exists(fileName) == true)
                                                System.IO.File.Delete(fileName);
                                            else
                                                fileName = folderPath + "\\" + k2.ToString() + ".mhtml";

                                            msgMail.Save(fileName, Aspose.Email.SaveOptions.DefaultMhtml);
                                        }
                                        else
                                        {
                                            // The message is written to a counter-named .msg file
                                            // and loaded back as EmlmsgMail. This save sits
                                            // outside the inner try, so if it fails the
                                            // per-message catch skips the whole message.
                                            String strEMLFile = folderPath + "\\" + k2.ToString() + ".msg";
                                            msgMail.Save(strEMLFile, Aspose.Email.SaveOptions.DefaultMsgUnicode);
                                            try
                                            {
                                                // Everything placed in the HTML file and its header
                                                // block is read from this reloaded copy.
                                                Aspose.Email.MailMessage EmlmsgMail = Aspose.Email.MailMessage.Load(strEMLFile);

                                                String findFileName = String.Empty;
                                                String fileName = String.Empty;
                                                // The output name still comes from the original
                                                // msgMail, while the contents come from the reloaded
                                                // copy.
                                                findFileName = fileNameFromSubject(msgMail, k2);
                                                fileName = folderPath + "\\" + findFileName + ".html";

                                                if (System.IO.File.Exists(fileName) == true)
                                                {
                                                    fileName = string.Empty;
                                                    fileName = folderPath + "\\" + findFileName + "_"
                                                                              + k2.ToString() + ".html";
                                                }
                                                try
                                                {
                                                    using (FileStream fs = System.IO.File.Create(fileName)) { }
                                                }
                                                catch { }
                                                if (System.IO.File.Exists(fileName) == true)
                                                    System.IO.File.Delete(fileName);
                                                else
                                                    fileName = folderPath + "\\" + k2.ToString() + ".html";
                                                // The HTML is saved first, then the temporary .msg
                                                // is removed. The saved HTML is read back as raw
                                                // bytes below so it can be wrapped.
                                                String strHTMLFile = fileName;
                                                EmlmsgMail.Save(strHTMLFile, Aspose.Email.SaveOptions.DefaultHtml);
                                                if (System.IO.File.Exists(strEMLFile) == true)
                                                    System.IO.File.Delete(strEMLFile);

                                                // These bytes are the body HTML exactly as the
                                                // library wrote it. They are decoded as UTF-8 when
                                                // appended after the header.
                                                Byte[] byteWithoutAtt = System.IO.File.ReadAllBytes(strHTMLFile);

                                                // A MAPI form of the reloaded message is built only
                                                // so its attachment list can be read below.
                                                Aspose.Email.Mapi.MapiMessage msg = Aspose.Email.Mapi.MapiMessage.FromMailMessage(EmlmsgMail);

                                                String strRecipients = String.Empty;
                                                try
                                                {
                                                    string strTemp = EmlmsgMail.Date.ToString();
                                                }
                                                catch { }

                                                String strAttachments = String.Empty;
                                                try
                                                {
                                                    if (EmlmsgMail.CC.Count > 0)
                                                        (EmlmsgMail.CC).ToString();
                                                }
                                                catch { }

                                                // strAtt collects attachment names, one per line.
                                                // Each name is the first non-null of LongFileName,
                                                // DisplayName and FileName; an attachment with none
                                                // of these, or with an empty name, is left out.
                                                String strAtt = String.Empty;
                                                foreach (Aspose.Email.Mapi.MapiAttachment aMapiAttachment in msg.Attachments)
                                                {
                                                    String strAttachmentName = String.Empty;
                                                    if (aMapiAttachment.LongFileName != null) strAttachmentName = aMapiAttachment.LongFileName;
                                                    else if (aMapiAttachment.DisplayName != null) strAttachmentName = aMapiAttachment.DisplayName;
                                                    else if (aMapiAttachment.FileName != null) strAttachmentName = aMapiAttachment.FileName;

                                                    if (strAttachmentName.Length > 0)
                                                    {
                                                        strAtt += strAttachmentName;
                                                        strAtt += "\r\n";
                                                    }
                                                }

                                                String strBodyEncoding = String.Empty;
                                                try
                                                {
                                                    // The charset in the meta tag is UTF-8's web name.
                                                    // This matches the UTF-8 encoding used when the
                                                    // combined text is written back to the file.
                                                    strBodyEncoding = Encoding.UTF8.WebName;
                                                }
                                                catch
                                                {
                                                }

                                                // str1 is the header block. Each field is added only
                                                // when it has content, and each sits in its own try
                                                // so a field that throws is left out while the
                                                // others still appear.
                                                String str1 = "<html><head><meta http-equiv=\"Content-Type\" content=\"text/html; " +
                                                              "charset=" + strBodyEncoding + "\"></head><body><br>";
                                                try
                                                {
                                                    // Sent uses Date's default ToString, so its text
                                                    // follows the current culture's date format.
                                                    if (EmlmsgMail.Date.ToString().Length > 0) str1 = str1 + "<B>Sent:</B>&nbsp;" + EmlmsgMail.Date.ToString() + "<br>";
                                                }
                                                catch
                                                {
                                                }
                                                try
                                                {
                                                    if ((EmlmsgMail.From).ToString().Length > 0) str1 = str1 + "<B>From:</B>&nbsp;" + (EmlmsgMail.From).ToString() + "<br>";
                                                }
                                                catch { }

                                                try
                                                {
                                                    // To is shown when its text is not empty. CC and BCC
                                                    // below are tested by their count instead, so an
                                                    // empty CC or BCC line never appears.
                                                    if ((EmlmsgMail.To).ToString().Length > 0) str1 = str1 + "<B>To:</B>&nbsp;" + (EmlmsgMail.To).ToString() + "<br>";
                                                }
                                                catch
                                                {
                                                }
                                                try
                                                {
                                                    if ((EmlmsgMail.CC).Count > 0) str1 = str1 + "<B>CC:</B>&nbsp;" + (EmlmsgMail.CC).ToString() + "<br>";
                                                }
                                                catch
                                                {
                                                }
                                                try
                                                {
                                                    if ((EmlmsgMail.Bcc).Count > 0) str1 = str1 + "<B>BCC:</B>&nbsp;" + (EmlmsgMail.Bcc).ToString() + "<br>";
                                                }
                                                catch
                                                {
                                                }
                                                try
                                                {
                                                    if ((EmlmsgMail.Subject).ToString().Length > 0) str1 = str1 + "<B>Subject:</B>&nbsp;" + (EmlmsgMail.Subject).ToString() + "<br>";
                                                }
                                                catch { }
                                                // Attachment names keep their CRLF separators. HTML
                                                // treats those as whitespace, so the names are shown
                                                // after the label separated by spaces.
                                                if (strAtt.Length > 0)
                                                    str1 = str1 + "<B>Attachments:</B>&nbsp;" + strAtt.ToString() + "<br>";
                                                // The header block is closed with its own body and
                                                // html end tags. The original message HTML is
                                                // appended after it, followed by one more closing
                                                // pair, so the file shows the header first and the
                                                // message after it.
                                                str1 = str1 + "<br></body></html>";
                                                str1 = str1 + System.Text.Encoding.UTF8.GetString(byteWithoutAtt);
                                                str1 = str1 + "</body></html>";

                                                // The HTML file is overwritten in place with the
                                                // combined text encoded as UTF-8.
                                                System.IO.File.WriteAllBytes(strHTMLFile, Encoding.UTF8.GetBytes(str1));
                                            }
                                            catch { }
                                        }
                                    }
                                    else if (iSavingType == 2)
                                    {
                                        // EML export. With exportMode 3 the final name is the EML
                                        // name plus ".iso", so the existence test checks that
                                        // longer name. If "Report.eml.iso" is present and k2 is 7,
                                        // the result is "Report_7.eml.iso".
                                        String findFileName = String.Empty;
                                        String fileName = String.Empty;
                                        findFileName = fileNameFromSubject(msgMail, k2);
                                        fileName = folderPath + "\\" + findFileName + ".eml";

                                        if (System.IO.File.Exists(exportMode == 3 ? fileName + ".iso" : fileName) == true)
                                        {
                                            fileName = string.Empty;
                                            fileName = folderPath + "\\" + findFileName + "_"
                                                                      + k2.ToString() + ".eml";
                                        }
                                        try
                                        {
                                            // The empty-file check uses the name without ".iso".
                                            // The suffix is added only after that check, so the
                                            // counter fallback becomes "7.eml.iso".
                                            using (FileStream fs = System.IO.File.Create(fileName)) { }
                                        }
                                        catch { }
                                        if (System.IO.File.Exists(fileName) == true)
                                            System.IO.File.Delete(fileName);
                                        else
                                            fileName = folderPath + "\\" + k2.ToString() + ".eml";
                                        if (exportMode == 3)
                                            fileName = fileName + ".iso";

                                        // The save options, not the file extension, pick the EML
                                        // format, so a file named with .iso still holds EML
                                        // content.
                                        msgMail.Save(fileName, Aspose.Email.SaveOptions.DefaultEml);
                                    }
                                    else if (iSavingType == 4)
                                        objWriter.WriteMessage(msgMail);
                                    else if (iSavingType == 5)
                                    {
                                        // PDF export. The message is saved to a counter-named
                                        // .msg, reloaded as msgMail1 and saved as HTML to k2.html.
                                        // That HTML gets the header block and is rendered to PDF,
                                        // and the message's attachments are then embedded into the
                                        // PDF.
                                        String msgStr = folderPath + "\\" + k2.ToString() + ".msg";
                                        msgMail.Save(msgStr, Aspose.Email.SaveOptions.DefaultMsgUnicode);
                                        try
                                        {
                                            Aspose.Email.MailMessage msgMail1 = Aspose.Email.MailMessage.Load(msgStr);

                                            // The counter-named HTML is the working file for the
                                            // PDF conversion and is deleted at the end of this
                                            // branch.
                                            String str = folderPath + "\\" + k2.ToString() + ".html";
                                            msgMail1.Save(str, Aspose.Email.SaveOptions.DefaultHtml);
                                            if (System.IO.File.Exists(msgStr) == true)
                                                System.IO.File.Delete(msgStr);


                                            // The library's HTML for the reloaded message is read
                                            // back in full so it can be placed after the header
                                            // block.
                                            Byte[] byte1 = System.IO.File.ReadAllBytes(str);


                                            Aspose.Email.Mapi.MapiMessage msg = Aspose.Email.Mapi.MapiMessage.FromMailMessage(msgMail1);

                                            String strRecipients = String.Empty;
                                            try
                                            {
                                                string strTemp = msgMail1.Date.ToString();
                                            }
                                            catch
                                            {
                                            }

                                            String strAttachments = String.Empty;
                                            try
                                            {
                                                if (msgMail1.CC.Count > 0)
                                                {
                                                    string strTemp = (msgMail1.CC).ToString();
                                                }
                                            }
                                            catch
                                            {
                                            }

                                            String strAtt = String.Empty;
                                            // The same name rules as the HTML branch build the
                                            // attachment list shown in the header. The attachments
                                            // themselves are saved and embedded later, after the
                                            // PDF exists.
                                            foreach (Aspose.Email.Mapi.MapiAttachment aMapiAttachment in msg.Attachments)
                                            {
                                                String strAttachmentName = String.Empty;
                                                if (aMapiAttachment.LongFileName != null) strAttachmentName = aMapiAttachment.LongFileName;
                                                else if (aMapiAttachment.DisplayName != null) strAttachmentName = aMapiAttachment.DisplayName;
                                                else if (aMapiAttachment.FileName != null) strAttachmentName = aMapiAttachment.FileName;

                                                if (strAttachmentName.Length > 0)
                                                {
                                                    strAtt += strAttachmentName;
                                                    strAtt += "\r\n";
                                                }
                                            }
                                            String str1 = String.Empty;
                                            String strBodyEncoding = String.Empty;
                                            String myMhtFile = String.Empty;
                                            try
                                            {
                                                strBodyEncoding = Encoding.UTF8.WebName;
                                            }
                                            catch
                                            {
                                            }

                                            str1 = "<html><head><meta http-equiv=\"Content-Type\" content=\"text/html; " +
                                                                                     "charset=" + strBodyEncoding + "\"></head><body><br>";
                                            try
                                            {
                                                if (msgMail1.Date.ToString().Length > 0) str1 = str1 + "<B>Sent:</B>&nbsp;" + msgMail1.Date.ToString() + "<br>";
                                            }
                                            catch { }
                                            try
                                            {
                                                if ((msgMail1.From).ToString().Length > 0) str1 = str1 + "<B>From:</B>&nbsp;" + (msgMail1.From).ToString() + "<br>";
                                            }
                                            catch { }

                                            try
                                            {
                                                if ((msgMail1.To).ToString().Length > 0) str1 = str1 + "<B>To:</B>&nbsp;" + (msgMail1.To).ToString() + "<br>";
                                            }
                                            catch
                                            {
                                            }
                                            try
                                            {
                                                if ((msgMail1.CC).Count > 0) str1 = str1 + "<B>CC:</B>&nbsp;" + (msgMail1.CC).ToString() + "<br>";
                                            }
                                            catch
                                            {
                                            }
                                            try
                                            {
                                                if ((msgMail1.Bcc).Count > 0) str1 = str1 + "<B>BCC:</B>&nbsp;" + (msgMail1.Bcc).ToString() + "<br>";
                                            }
                                            catch
                                            {
                                            }
                                            try
                                            {
                                                if ((msgMail1.Subject).ToString().Length > 0)
                                                {
                                                    str1 = str1 + "<B>Subject:</B>&nbsp;" + (msgMail1.Subject).ToString() + "<br>";
                                                    // Besides the header line, the subject is copied
                                                    // into myMhtFile with the characters : * ? > < | " \
                                                    // / tab and newline replaced by '_'. The output name
                                                    // below is still taken from fileNameFromSubject.
                                                    myMhtFile = (msgMail1.Subject).ToString();

                                                    string tempMyMhtFile = myMhtFile.Trim();
                                                    myMhtFile = myMhtFile.Replace(':', '_');
                                                    myMhtFile = myMhtFile.Replace('*', '_');
                                                    myMhtFile = myMhtFile.Replace('?', '_');
                                                    myMhtFile = myMhtFile.Replace('>', '_');
                                                    myMhtFile = myMhtFile.Replace('<', '_');
                                                    myMhtFile = myMhtFile.Replace('|', '_');
                                                    myMhtFile = myMhtFile.Replace('"', '_');
                                                    myMhtFile = myMhtFile.Replace('\\', '_');
                                                    myMhtFile = myMhtFile.Replace('/', '_');
                                                    myMhtFile = myMhtFile.Replace('\t', '_');
                                                    myMhtFile = myMhtFile.Replace('\n', '_');
                                                }

                                            }
                                            catch
                                            {
                                            }
                                            if (strAtt.Length > 0)
                                                str1 = str1 + "<B>Attachments:</B>&nbsp;" + strAtt.ToString() + "<br>";
                                            str1 = str1 + "<br></body></html>";
                                            str1 = str1 + System.Text.Encoding.UTF8.GetString(byte1);
                                            str1 = str1 + "</body></html>";


                                            // The combined header and body replace k2.html, which
                                            // is the input of the PDF conversion.
                                            System.IO.File.WriteAllBytes(str, Encoding.UTF8.GetBytes(str1));
                                            String strMHTFile = String.Empty;
                                            String findFileName = String.Empty;
                                            findFileName = fileNameFromSubject(msgMail1, k2);
                                            // The final PDF name follows the same subject, "_k2"
                                            // suffix and empty-file check rules as the other
                                            // formats.
                                            strMHTFile = folderPath + "\\" + findFileName + ".pdf";

                                            if (System.IO.File.Exists(strMHTFile) == true)
                                            {
                                                strMHTFile = string.Empty;
                                                strMHTFile = folderPath + "\\" + findFileName + "_"
                                                                          + k2.ToString() + ".pdf";
                                            }

                                            try
                                            {
                                                using (FileStream fs = System.IO.File.Create(strMHTFile)) { }
                                            }
                                            catch { }
                                            if (System.IO.File.Exists(strMHTFile) == true)
                                                System.IO.File.Delete(strMHTFile);
                                            else
                                                strMHTFile = folderPath + "\\" + k2.ToString() + ".pdf";
                                            // When the message has attachments, the rendering goes
                                            // to an intermediate temp_innerpdf.pdf in the output
                                            // folder, and the stamped copy with embedded files
                                            // later takes the final name. Without attachments, the
                                            // rendering is written straight to the final name.
                                            String strPDFFile = strMHTFile;
                                            if (msg.Attachments.Count > 0)
                                                strPDFFile = folderPath + "\\" + "temp_innerpdf.pdf";
                                            // NReco's HtmlToPdfConverter renders the HTML file. A
                                            // failure in the first attempt is swallowed, and the
                                            // existence test below detects it.
                                            var converter = new NReco.PdfGenerator.HtmlToPdfConverter();
                                            try
                                            {
                                                converter.GeneratePdfFromFile(str, null, strPDFFile);
                                            }
                                            catch
                                            {
                                            }

                                            // If no PDF appeared, the conversion is retried in the
                                            // system temp folder. The HTML is copied there as
                                            // temp_innerpdf.html, rendered to temp_innerpdf.pdf,
                                            // copied back to strPDFFile, and both temp files are
                                            // deleted. This retry has no try of its own, so if it
                                            // throws, the enclosing catch skips the rest of the
                                            // branch.
                                            if (System.IO.File.Exists(strPDFFile) == false)
                                            {
                                                string strHtmlPath = Path.GetTempPath();
                                                string strPdfCreatePath = Path.GetTempPath();
                                                strPdfCreatePath = strPdfCreatePath + "temp_innerpdf.pdf";
                                                strHtmlPath = strHtmlPath + "temp_innerpdf.html";
                                                if (System.IO.File.Exists(str) == true)
                                                    System.IO.File.Copy(str, strHtmlPath, true);
                                                converter.GeneratePdfFromFile(strHtmlPath, null, strPdfCreatePath);
                                                if (System.IO.File.Exists(strPdfCreatePath) == true)
                                                    System.IO.File.Copy(strPdfCreatePath, strPDFFile, true);
                                                System.IO.File.Delete(strHtmlPath);
                                                System.IO.File.Delete(strPdfCreatePath);
                                            }

                                            // The stamper writes a separate file,
                                            // temp_pdfInOLe.pdf, because it reads strPDFFile while
                                            // writing. That copy is kept only when the message has
                                            // attachments.
                                            String strPdfInOleFile = folderPath + "\\" + "temp_pdfInOLe.pdf";

                                            String strOleObjectsPath = folderPath;
                                            // iTextSharp's reader opens the rendered PDF, and the
                                            // stamper copies it into the new file through its
                                            // writer so embedded files can be added to the copy.
                                            iTextSharp.text.pdf.PdfReader reader = new iTextSharp.text.pdf.PdfReader(strPDFFile);
                                            System.IO.FileStream pdffile = new System.IO.FileStream(strPdfInOleFile, System.IO.FileMode.Create);
                                            iTextSharp.text.pdf.PdfStamper stamper = new iTextSharp.text.pdf.PdfStamper(reader, pdffile);
                                            iTextSharp.text.pdf.PdfWriter writer = stamper.Writer;

                                            // add an attachment in PDF file
                                            foreach (Aspose.Email.Mapi.MapiAttachment aMapiAttachment in msg.Attachments)
                                            {
                                                String strAttachmentName = String.Empty;

                                                if (aMapiAttachment.LongFileName != null)
                                                    strAttachmentName = aMapiAttachment.LongFileName;
                                                else if (aMapiAttachment.DisplayName != null)
                                                    strAttachmentName = aMapiAttachment.DisplayName;
                                                else if (aMapiAttachment.FileName != null)
                                                    strAttachmentName = aMapiAttachment.FileName;

                                                try
                                                {
                                                    if (strAttachmentName != null)
                                                    {
                                                        // Path.GetFileName drops any folder part of the
                                                        // attachment name, so each attachment is saved
                                                        // directly in folderPath. It is then embedded into
                                                        // the stamped PDF from that path and deleted. A
                                                        // failure on one attachment only leaves that
                                                        // attachment out.
                                                        String path = folderPath + '\\' + Path.GetFileName(strAttachmentName);
                                                        aMapiAttachment.Save(path);
                                                        iTextSharp.text.pdf.PdfFileSpecification fs = iTextSharp.text.pdf.PdfFileSpecification.FileEmbedded(writer, path, path, null);
                                                        writer.AddFileAttachment(path, fs);
                                                        if (System.IO.File.Exists(path))
                                                            System.IO.File.Delete(path);
                                                    }
                                                }
                                                catch
                                                {
                                                }

                                            }
                                            // Closing the stamper first completes the stamped PDF,
                                            // and the reader is closed after it. Only then are the
                                            // files copied or deleted below.
                                            stamper.Close();
                                            reader.Close();

                                            // With attachments, the intermediate rendering is
                                            // deleted, and the stamped copy is copied to the final
                                            // name and removed. Without attachments, the stamped
                                            // copy is deleted and the rendering already at the
                                            // final name stays.
                                            if (System.IO.File.Exists(strPdfInOleFile) == true)
                                                if (msg.Attachments.Count > 0)
                                                {
                                                    if (System.IO.File.Exists(strPDFFile))
                                                        System.IO.File.Delete(strPDFFile);
                                                    System.IO.File.Copy(strPdfInOleFile, strMHTFile);
                                                    System.IO.File.Delete(strPdfInOleFile);
                                                }
                                                else //pdf does not have OLe , delete it.

                                                    if (System.IO.File.Exists(strPdfInOleFile))
                                                    System.IO.File.Delete(strPdfInOleFile);

                                            // The working HTML is removed last, after both PDF
                                            // attempts and the stamping have used it.
                                            if (System.IO.File.Exists(str))
                                                System.IO.File.Delete(str);
                                        }
                                        catch { }

                                    }
                                    else if (iSavingType == 6)
                                    {

                                        // MHT export. Here the round trip goes through a
                                        // counter-named .eml file instead of a .msg. Attachments
                                        // are also saved to disk before the header is built.
                                        String str = folderPath + "\\" + k2.ToString() + ".eml";
                                        msgMail.Save(str, Aspose.Email.SaveOptions.DefaultEml);
                                        try
                                        {
                                            Aspose.Email.MailMessage msgMail1 = Aspose.Email.MailMessage.Load(str);

                                            String str2 = folderPath + "\\" + k2.ToString() + ".html";
                                            msgMail1.Save(str2, Aspose.Email.SaveOptions.DefaultHtml);
                                            if (System.IO.File.Exists(str) == true)
                                                System.IO.File.Delete(str);


                                            Byte[] byte1 = System.IO.File.ReadAllBytes(str2);


                                            Aspose.Email.Mapi.MapiMessage msg = Aspose.Email.Mapi.MapiMessage.FromMailMessage(msgMail1);

                                            String strRecipients = String.Empty;
                                            try
                                            {
                                                string strTemp = msgMail1.Date.ToString();
                                            }
                                            catch { }

                                            String strAttachments = String.Empty;
                                            try
                                            {
                                                if (msgMail1.CC.Count > 0)
                                                {
                                                    string strTemp = (msgMail1.CC).ToString();
                                                }
                                            }
                                            catch { }

                                            String strAtt = String.Empty;
                                            foreach (Aspose.Email.Mapi.MapiAttachment aMapiAttachment in msg.Attachments)
                                            {
                                                String strAttachmentName = String.Empty;
                                                if (aMapiAttachment.LongFileName != null) strAttachmentName = aMapiAttachment.LongFileName;
                                                else if (aMapiAttachment.DisplayName != null) strAttachmentName = aMapiAttachment.DisplayName;
                                                else if (aMapiAttachment.FileName != null) strAttachmentName = aMapiAttachment.FileName;
                                                // All attachments of every message in this folder
                                                // share the AATempAttach subfolder. A name already
                                                // present there gets the k2 prefix, so "report.pdf"
                                                // for message 7 becomes "7_report.pdf", and the
                                                // prefixed name is what the header lists. This
                                                // branch does not delete the saved copies.
                                                String strAttachments1 = folderPath + '\\' + "AATempAttach";
                                                if (!System.IO.Directory.Exists(strAttachments1))
                                                    System.IO.Directory.CreateDirectory(strAttachments1);
                                                strAttachmentName = Path.GetFileName(strAttachmentName);
                                                String tempstrAttachments = strAttachments1 + '\\' + strAttachmentName;

                                                if (System.IO.File.Exists(tempstrAttachments) == true)
                                                {
                                                    String strTemp = k2.ToString() + "_" + strAttachmentName;
                                                    strAttachmentName = strTemp;
                                                    tempstrAttachments = strAttachments1 + '\\' + strAttachmentName;
                                                }

                                                // This Save has no try of its own. If one attachment
                                                // cannot be saved, the enclosing catch ends the
                                                // branch before the .mht is printed, and the working
                                                // .html is left behind.
                                                aMapiAttachment.Save(tempstrAttachments);
                                                if (strAttachmentName.Length > 0)
                                                {
                                                    strAtt += strAttachmentName;
                                                    strAtt += "\r\n";
                                                }
                                            }
                                            String str1 = String.Empty;
                                            String strBodyEncoding = String.Empty;
                                            String myMhtFile = String.Empty;
                                            // The charset is written as the literal "UTF-8" here
                                            // instead of being read from Encoding as in the
                                            // earlier branches.
                                            strBodyEncoding = "UTF-8";
                                            str1 = "<html><head><meta http-equiv=\"Content-Type\" content=\"text/html; " +
                                                                                     "charset=" + strBodyEncoding + "\"></head><body><br>";
                                            try
                                            {
                                                if (msgMail1.Date.ToString().Length > 0) str1 = str1 + "<B>Sent:</B>&nbsp;" + msgMail1.Date.ToString() + "<br>";
                                            }
                                            catch { }
                                            try
                                            {
                                                if ((msgMail1.From).ToString().Length > 0) str1 = str1 + "<B>From:</B>&nbsp;" + (msgMail1.From).ToString() + "<br>";
                                            }
                                            catch { }

                                            try
                                            {
                                                if ((msgMail1.To).ToString().Length > 0) str1 = str1 + "<B>To:</B>&nbsp;" + (msgMail1.To).ToString() + "<br>";
                                            }
                                            catch { }
                                            try
                                            {
                                                if ((msgMail1.CC).Count > 0) str1 = str1 + "<B>CC:</B>&nbsp;" + (msgMail1.CC).ToString() + "<br>";
                                            }
                                            catch { }
                                            try
                                            {
                                                if ((msgMail1.Bcc).Count > 0) str1 = str1 + "<B>BCC:</B>&nbsp;" + (msgMail1.Bcc).ToString() + "<br>";
                                            }
                                            catch { }
                                            try
                                            {
                                                if ((msgMail1.Subject).ToString().Length > 0)
                                                {
                                                    str1 = str1 + "<B>Subject:</B>&nbsp;" + (msgMail1.Subject).ToString() + "<br>";
                                                    myMhtFile = (msgMail1.Subject).ToString();
                                                    string tempMyFile = myMhtFile.Trim();
                                                    myMhtFile = myMhtFile.Replace(':', '_');
                                                    myMhtFile = myMhtFile.Replace('*', '_');
                                                    myMhtFile = myMhtFile.Replace('?', '_');
                                                    myMhtFile = myMhtFile.Replace('>', '_');
                                                    myMhtFile = myMhtFile.Replace('<', '_');
                                                    myMhtFile = myMhtFile.Replace('|', '_');
                                                    myMhtFile = myMhtFile.Replace('"', '_');
                                                    myMhtFile = myMhtFile.Replace('\\', '_');
                                                    myMhtFile = myMhtFile.Replace('/', '_');
                                                    myMhtFile = myMhtFile.Replace('\t', '_');
                                                    myMhtFile = myMhtFile.Replace('\n', '_');
                                                }
                                            }
                                            catch { }
                                            try
                                            {
                                                if (strAtt.Length > 0)
                                                    str1 = str1 + "<B>Attachments:</B>&nbsp;" + strAtt.ToString() + "<br>";
                                            }
                                            catch { }
                                            str1 = str1 + "<br></body></html>";
                                            str1 = str1 + System.Text.Encoding.UTF8.GetString(byte1);
                                            str1 = str1 + "</body></html>";

                                            // HtmlBody receives the header and body because the
                                            // MHT output below is printed from msgMail1, not from
                                            // the HTML file. The HTML file is still rewritten and
                                            // then deleted.
                                            msgMail1.HtmlBody = str1;
                                            System.IO.File.WriteAllBytes(str2, Encoding.UTF8.GetBytes(str1));
                                            String strMHTFile = String.Empty;
                                            String findFileName = String.Empty;
                                            findFileName = fileNameFromSubject(msgMail1, k2);
                                            strMHTFile = folderPath + "\\" + findFileName + ".mht";

                                            if (System.IO.File.Exists(strMHTFile) == true)
                                            {
                                                strMHTFile = string.Empty;
                                                strMHTFile = folderPath + "\\" + findFileName + "_"
                                                                          + k2.ToString() + ".mht";
                                            }

                                            try
                                            {
                                                using (FileStream fs = System.IO.File.Create(strMHTFile)) { }
                                            }
                                            catch { }
                                            if (System.IO.File.Exists(strMHTFile) == true)
                                                System.IO.File.Delete(strMHTFile);
                                            else
                                                strMHTFile = folderPath + "\\" + k2.ToString() + ".mht";
                                            // MailPrinter prints msgMail1 to the chosen .mht path,
                                            // with no formatting flags and the print format given
                                            // as the value 0 cast to PrintFormat.
                                            Aspose.Email.Printing.MailPrinter printer = new Aspose.Email.Printing.MailPrinter();
                                            printer.FormattingFlags = Aspose.Email.Printing.MessageFormattingFlags.None;
                                            printer.Print(msgMail1, strMHTFile, (Aspose.Email.Printing.PrintFormat)0);
                                            // Only the working HTML is deleted here, because the
                                            // counter-named .eml was already removed right after
                                            // reloading.
                                            if (System.IO.File.Exists(str2) == true)
                                                System.IO.File.Delete(str2);

                                        }
                                        catch { }
                                    }
                                    else if (iSavingType == 7)
                                    {

                                        // PDF export through officeWord. Preparation matches the
                                        // MHT branch, including the AATempAttach copies and the
                                        // header block. The rewritten HTML file itself is handed
                                        // to officeWord.ConvertFile.
                                        String str = folderPath + "\\" + k2.ToString() + ".eml";
                                        msgMail.Save(str, Aspose.Email.SaveOptions.DefaultEml);
                                        try
                                        {
                                            Aspose.Email.MailMessage msgMail1 = Aspose.Email.MailMessage.Load(str);

                                            String str2 = folderPath + "\\" + k2.ToString() + ".html";
                                            msgMail1.Save(str2, Aspose.Email.SaveOptions.DefaultHtml);
                                            if (System.IO.File.Exists(str) == true)
                                                System.IO.File.Delete(str);


                                            Byte[] byte1 = System.IO.File.ReadAllBytes(str2);


                                            Aspose.Email.Mapi.MapiMessage msg = Aspose.Email.Mapi.MapiMessage.FromMailMessage(msgMail1);

                                            String strRecipients = String.Empty;
                                            try
                                            {
                                                string strTemp = msgMail1.Date.ToString();
                                            }
                                            catch { }

                                            String strAttachments = String.Empty;
                                            try
                                            {
                                                if (msgMail1.CC.Count > 0)
                                                {
                                                    string strTemp = (msgMail1.CC).ToString();
                                                }
                                            }
                                            catch { }

                                            // Attachment names are collected exactly as in the MHT
                                            // branch: saved under AATempAttach, prefixed with k2
                                            // on a clash, and listed under the prefixed name.
                                            String strAtt = String.Empty;
                                            foreach (Aspose.Email.Mapi.MapiAttachment aMapiAttachment in msg.Attachments)
                                            {
                                                String strAttachmentName = String.Empty;
                                                if (aMapiAttachment.LongFileName != null) strAttachmentName = aMapiAttachment.LongFileName;
                                                else if (aMapiAttachment.DisplayName != null) strAttachmentName = aMapiAttachment.DisplayName;
                                                else if (aMapiAttachment.FileName != null) strAttachmentName = aMapiAttachment.FileName;
                                                String strAttachments1 = folderPath + '\\' + "AATempAttach";
                                                if (!System.IO.Directory.Exists(strAttachments1))
                                                    System.IO.Directory.CreateDirectory(strAttachments1);
                                                strAttachmentName = Path.GetFileName(strAttachmentName);
                                                String tempstrAttachments = strAttachments1 + '\\' + strAttachmentName;

                                                if (System.IO.File.Exists(tempstrAttachments) == true)
                                                {
                                                    String strTemp = k2.ToString() + "_" + strAttachmentName;
                                                    strAttachmentName = strTemp;
                                                    tempstrAttachments = strAttachments1 + '\\' + strAttachmentName;
                                                }

                                                aMapiAttachment.Save(tempstrAttachments);
                                                if (strAttachmentName.Length > 0)
                                                {

                                                    strAtt += strAttachmentName;
                                                    strAtt += "\r\n";
                                                }
                                            }
                                            String str1 = String.Empty;
                                            String strBodyEncoding = String.Empty;
                                            String myMhtFile = String.Empty;
                                            strBodyEncoding = "UTF-8";
                                            str1 = "<html><head><meta http-equiv=\"Content-Type\" content=\"text/html; " +
                                                                                     "charset=" + strBodyEncoding + "\"></head><body><br>";
                                            try
                                            {
                                                if (msgMail1.Date.ToString().Length > 0) str1 = str1 + "<B>Sent:</B>&nbsp;" + msgMail1.Date.ToString() + "<br>";
                                            }
                                            catch { }
                                            try
                                            {
                                                if ((msgMail1.From).ToString().Length > 0) str1 = str1 + "<B>From:</B>&nbsp;" + (msgMail1.From).ToString() + "<br>";
                                            }
                                            catch { }

                                            try
                                            {
                                                if ((msgMail1.To).ToString().Length > 0) str1 = str1 + "<B>To:</B>&nbsp;" + (msgMail1.To).ToString() + "<br>";
                                            }
                                            catch { }
                                            try
                                            {
                                                if ((msgMail1.CC).Count > 0) str1 = str1 + "<B>CC:</B>&nbsp;" + (msgMail1.CC).ToString() + "<br>";
                                            }
                                            catch { }
                                            try
                                            {
                                                if ((msgMail1.Bcc).Count > 0) str1 = str1 + "<B>BCC:</B>&nbsp;" + (msgMail1.Bcc).ToString() + "<br>";
                                            }
                                            catch { }
                                            try
                                            {
                                                if ((msgMail1.Subject).ToString().Length > 0)
                                                {
                                                    str1 = str1 + "<B>Subject:</B>&nbsp;" + (msgMail1.Subject).ToString() + "<br>";
                                                    myMhtFile = (msgMail1.Subject).ToString();
                                                    string tempMyFile = myMhtFile.Trim();
                                                    myMhtFile = myMhtFile.Replace(':', '_');
                                                    myMhtFile = myMhtFile.Replace('*', '_');
                                                    myMhtFile = myMhtFile.Replace('?', '_');
                                                    myMhtFile = myMhtFile.Replace('>', '_');
                                                    myMhtFile = myMhtFile.Replace('<', '_');
                                                    myMhtFile = myMhtFile.Replace('|', '_');
                                                    myMhtFile = myMhtFile.Replace('"', '_');
                                                    myMhtFile = myMhtFile.Replace('\\', '_');
                                                    myMhtFile = myMhtFile.Replace('/', '_');
                                                    myMhtFile = myMhtFile.Replace('\t', '_');
                                                    myMhtFile = myMhtFile.Replace('\n', '_');

                                                }
                                            }
                                            catch { }
                                            try
                                            {
                                                if (strAtt.Length > 0)
                                                    str1 = str1 + "<B>Attachments:</B>&nbsp;" + strAtt.ToString() + "<br>";
                                            }
                                            catch { }
                                            str1 = str1 + "<br></body></html>";
                                            str1 = str1 + System.Text.Encoding.UTF8.GetString(byte1);
                                            str1 = str1 + "</body></html>";

                                            // HtmlBody is updated here as well, although the
                                            // conversion below reads the HTML file written on the
                                            // next line.
                                            msgMail1.HtmlBody = str1;
                                            System.IO.File.WriteAllBytes(str2, Encoding.UTF8.GetBytes(str1));
                                            String strMHTFile = String.Empty;
                                            String findFileName = String.Empty;
                                            findFileName = fileNameFromSubject(msgMail1, k2);
                                            strMHTFile = folderPath + "\\" + findFileName + ".pdf";

                                            if (System.IO.File.Exists(strMHTFile) == true)
                                            {
                                                strMHTFile = string.Empty;
                                                strMHTFile = folderPath + "\\" + findFileName + "_"
                                                                          + k2.ToString() + ".pdf";
                                            }

                                            try
                                            {
                                                using (FileStream fs = System.IO.File.Create(strMHTFile)) { }
                                            }
                                            catch { }
                                            if (System.IO.File.Exists(strMHTFile) == true)
                                                System.IO.File.Delete(strMHTFile);
                                            else
                                                strMHTFile = folderPath + "\\" + k2.ToString() + ".pdf";
                                            // officeWord.ConvertFile reads the working HTML and
                                            // writes to the chosen .pdf path, with the direction
                                            // given as the value 21 cast to eDirection. The HTML
                                            // file is deleted afterwards.
                                            officeWord.ConvertFile(str2, strMHTFile, (eDirection)21);
                                            if (System.IO.File.Exists(str2) == true)
                                                System.IO.File.Delete(str2);

                                        }
                                        catch { }
                                    }
                                    else if (iSavingType == 8)
                                    {
                                        // DOCX export. It matches the officeWord PDF branch except
                                        // for the .docx name and the direction value 19.
                                        String str = folderPath + "\\" + k2.ToString() + ".eml";
                                        msgMail.Save(str, Aspose.Email.SaveOptions.DefaultEml);
                                        try
                                        {
                                            Aspose.Email.MailMessage msgMail1 = Aspose.Email.MailMessage.Load(str);

                                            String str2 = folderPath + "\\" + k2.ToString() + ".html";
                                            msgMail1.Save(str2, Aspose.Email.SaveOptions.DefaultHtml);
                                            if (System.IO.File.Exists(str) == true)
                                                System.IO.File.Delete(str);


                                            Byte[] byte1 = System.IO.File.ReadAllBytes(str2);


                                            Aspose.Email.Mapi.MapiMessage msg = Aspose.Email.Mapi.MapiMessage.FromMailMessage(msgMail1);

                                            String strRecipients = String.Empty;
                                            try
                                            {
                                                string strTemp = msgMail1.Date.ToString();
                                            }
                                            catch { }

                                            String strAttachments = String.Empty;
                                            try
                                            {
                                                if (msgMail1.CC.Count > 0)
                                                {
                                                    string strTemp = (msgMail1.CC).ToString();
                                                }
                                            }
                                            catch { }

                                            String strAtt = String.Empty;
                                            foreach (Aspose.Email.Mapi.MapiAttachment aMapiAttachment in msg.Attachments)
                                            {
                                                String strAttachmentName = String.Empty;
                                                if (aMapiAttachment.LongFileName != null) strAttachmentName = aMapiAttachment.LongFileName;
                                                else if (aMapiAttachment.DisplayName != null) strAttachmentName = aMapiAttachment.DisplayName;
                                                else if (aMapiAttachment.FileName != null) strAttachmentName = aMapiAttachment.FileName;
                                                // The attachment handling is the same as in the MHT
                                                // and officeWord PDF branches. The AATempAttach
                                                // folder is created on first use and shared by all
                                                // messages of this folder.
                                                String strAttachments1 = folderPath + '\\' + "AATempAttach";
                                                if (!System.IO.Directory.Exists(strAttachments1))
                                                    System.IO.Directory.CreateDirectory(strAttachments1);
                                                strAttachmentName = Path.GetFileName(strAttachmentName);
                                                String tempstrAttachments = strAttachments1 + '\\' + strAttachmentName;

                                                if (System.IO.File.Exists(tempstrAttachments) == true)
                                                {
                                                    String strTemp = k2.ToString() + "_" + strAttachmentName;
                                                    strAttachmentName = strTemp;
                                                    tempstrAttachments = strAttachments1 + '\\' + strAttachmentName;
                                                }
                                                aMapiAttachment.Save(tempstrAttachments);
                                                if (strAttachmentName.Length > 0)
                                                {
                                                    strAtt += strAttachmentName;
                                                    strAtt += "\r\n";
                                                }
                                            }

                                            String str1 = String.Empty;
                                            String strBodyEncoding = String.Empty;
                                            String myMhtFile = String.Empty;
                                            strBodyEncoding = "UTF-8";
                                            str1 = "<html><head><meta http-equiv=\"Content-Type\" content=\"text/html; " +
                                                                                     "charset=" + strBodyEncoding + "\"></head><body><br>";
                                            try
                                            {
                                                if (msgMail1.Date.ToString().Length > 0) str1 = str1 + "<B>Sent:</B>&nbsp;" + msgMail1.Date.ToString() + "<br>";
                                            }
                                            catch { }
                                            try
                                            {
                                                if ((msgMail1.From).ToString().Length > 0) str1 = str1 + "<B>From:</B>&nbsp;" + (msgMail1.From).ToString() + "<br>";
                                            }
                                            catch { }

                                            try
                                            {
                                                if ((msgMail1.To).ToString().Length > 0) str1 = str1 + "<B>To:</B>&nbsp;" + (msgMail1.To).ToString() + "<br>";
                                            }
                                            catch { }
                                            try
                                            {
                                                if ((msgMail1.CC).Count > 0) str1 = str1 + "<B>CC:</B>&nbsp;" + (msgMail1.CC).ToString() + "<br>";
                                            }
                                            catch { }
                                            try
                                            {
                                                if ((msgMail1.Bcc).Count > 0) str1 = str1 + "<B>BCC:</B>&nbsp;" + (msgMail1.Bcc).ToString() + "<br>";
                                            }
                                            catch { }
                                            try
                                            {
                                                if ((msgMail1.Subject).ToString().Length > 0)
                                                {
                                                    str1 = str1 + "<B>Subject:</B>&nbsp;" + (msgMail1.Subject).ToString() + "<br>";
                                                    myMhtFile = (msgMail1.Subject).ToString();
                                                    string tempMyFile = myMhtFile.Trim();
                                                    myMhtFile = myMhtFile.Replace(':', '_');
                                                    myMhtFile = myMhtFile.Replace('*', '_');
                                                    myMhtFile = myMhtFile.Replace('?', '_');
                                                    myMhtFile = myMhtFile.Replace('>', '_');
                                                    myMhtFile = myMhtFile.Replace('<', '_');
                                                    myMhtFile = myMhtFile.Replace('|', '_');
                                                    myMhtFile = myMhtFile.Replace('"', '_');
                                                    myMhtFile = myMhtFile.Replace('\\', '_');
                                                    myMhtFile = myMhtFile.Replace('/', '_');
                                                    myMhtFile = myMhtFile.Replace('\t', '_');
                                                    myMhtFile = myMhtFile.Replace('\n', '_');
                                                }
                                            }
                                            catch { }
                                            try
                                            {
                                                if (strAtt.Length > 0)
                                                    str1 = str1 + "<B>Attachments:</B>&nbsp;" + strAtt.ToString() + "<br>";
                                            }
                                            catch { }
                                            str1 = str1 + "<br></body></html>";
                                            str1 = str1 + System.Text.Encoding.UTF8.GetString(byte1);
                                            str1 = str1 + "</body></html>";

                                            msgMail1.HtmlBody = str1;
                                            System.IO.File.WriteAllBytes(str2, Encoding.UTF8.GetBytes(str1));
                                            String strMHTFile = String.Empty;
                                            String findFileName = String.Empty;
                                            findFileName = fileNameFromSubject(msgMail1, k2);
                                            // The .docx name follows the same subject, "_k2"
                                            // suffix and empty-file check rules, with the counter
                                            // name "k2.docx" as the fallback.
                                            strMHTFile = folderPath + "\\" + findFileName + ".docx";

                                            if (System.IO.File.Exists(strMHTFile) == true)
                                            {
                                                strMHTFile = string.Empty;
                                                strMHTFile = folderPath + "\\" + findFileName + "_"
                                                                          + k2.ToString() + ".docx";
                                            }

                                            try
                                            {
                                                using (FileStream fs = System.IO.File.Create(strMHTFile)) { }
                                            }
                                            catch { }
                                            if (System.IO.File.Exists(strMHTFile) == true)
                                                System.IO.File.Delete(strMHTFile);
                                            else
                                                strMHTFile = folderPath + "\\" + k2.ToString() + ".docx";
                                            // nret receives the converter's return value, and the
                                            // working HTML is deleted next whatever that value is.
                                            int nret = officeWord.ConvertFile(str2, strMHTFile, (eDirection)19);
                                            if (System.IO.File.Exists(str2) == true)
                                                System.IO.File.Delete(str2);

                                        }
                                        catch { }
                                    }
                                    else if (iSavingType == 9)
                                    {
                                        // EML export like iSavingType 2, but without the .iso
                                        // variant, followed by a timestamp change on the saved
                                        // file.
                                        String findFileName = String.Empty;
                                        String fileName = String.Empty;
                                        findFileName = fileNameFromSubject(msgMail, k2);
                                        fileName = folderPath + "\\" + findFileName + ".eml";

                                        if (System.IO.File.Exists(fileName) == true)
                                        {
                                            fileName = string.Empty;
                                            fileName = folderPath + "\\" + findFileName + "_"
                                                                      + k2.ToString() + ".eml";
                                        }
                                        try
                                        {
                                            using (FileStream fs = System.IO.File.Create(fileName)) { }
                                        }
                                        catch { }
                                        if (System.IO.File.Exists(fileName) == true)
                                            System.IO.File.Delete(fileName);
                                        else
                                            fileName = folderPath + "\\" + k2.ToString() + ".eml";

                                        msgMail.Save(fileName, Aspose.Email.SaveOptions.DefaultEml);
                                        //msgMail.Date gives Email sent date.
                                        DateTime dtCrt = msgMail.Date;
                                        // The saved file's last write time is set to msgMail.Date,
                                        // so sorting the output by modified time follows the
                                        // message date. If this call throws, the per-message catch
                                        // absorbs it after the file is already written.
                                        System.IO.File.SetLastWriteTime(fileName, dtCrt);
                                    }



                                }
                                catch
                                {
                                    //skip erronious emails
                                }
                            }
                        }
                        
                        // The mbox writer is disposed once paging ends, whether that was normal
                        // completion, the demo cap or a cancel. This closes the folder's .mbox
                        // file before the subfolders open their own.
                        if (iSavingType == 4)
                            if (objWriter != null)
                                objWriter.Dispose();

                    }
                }
                // parentFolderName is a form field that is overwritten by each call before it
                // recurses. It ends up empty for a folder without subfolders, or holding the name
                // of a folder with children.
                if (folderInfo.HasSubFolders == false)
                    parentFolderName = String.Empty;
                else
                {
                    parentFolderName = strFolderName;
                    // A folder named exactly "Outlook Today [Compact]" sets parentFolderName to
                    // empty. Its subfolders are then walked the same way as any other folder's.
                    if (parentFolderName == "Outlook Today [Compact]")
                    {
                        parentFolderName = String.Empty;
                        foreach (FolderInfo folderInfo1 in folderInfo.GetSubFolders())
                        {
                            FolderInfo folderInfo2 = folderInfo1;
                            // Each child receives this folder's extended paths and, for
                            // iSavingType 0, the output folder chosen above, so its output lands
                            // beneath this folder's. Children of an unmatched folder are still
                            // visited but cannot match: any selected path containing a child's
                            // tree path would also contain this folder's.
                            ReadFolderStructure(iSavingType, folderInfo2, pst, folderInfo_Write, folderPath, strTreePath, strCurrentFolder);
                        }
                    }
                    else
                    {
                        foreach (FolderInfo folderInfo1 in folderInfo.GetSubFolders())
                        {
                            FolderInfo folderInfo2 = folderInfo1;
                            // This is the same recursive call as in the branch above, with
                            // parentFolderName left holding this folder's name.
                            ReadFolderStructure(iSavingType, folderInfo2, pst, folderInfo_Write, folderPath, strTreePath, strCurrentFolder);
                        }
                    }
                }

            }
            catch
            {
                // On any failure at this level, including one rethrown from a subfolder call, this
                // folder's mbox writer is disposed before the exception goes on to the caller.
                if (objWriter != null)
                    objWriter.Dispose();
                throw;
            }
        }
    } //end of class frmMainControl
} // end of namspace
