using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Mail;
using System.Windows.Forms;
using System.Timers;
using Microsoft.Win32;
using Aspose.Email.Storage.Pst;
using System.Runtime.CompilerServices;
using System.Threading;
using Properties;

namespace NorreRen
{
	public partial class frmMainControl : Form
	{
		private List<string> srcMboxFiles = new List<string>();
		private List<string> ListSelectedPath = new List<string>();
		private int exportMode;
		private string outputMode = "";
		private Thread worker;
		private bool cancelRequested;
		private string strMessageBoxCaption = "NorreRen";
		// The trial switch: 25 items a folder, then the trial notice. Nothing here registers the
		// program.
		private bool blDemo = true;
		private int secondarySelectedIndex;
		private bool sizeLimitReached;
		private int splitIndex;
		private PersonalStorage currentStorage;
		private string currentPstPath;
		private string basePstPath;
		private string baseDisplayName;
		private string sourcePstPath;
		private FolderInfo outputFolder;
		private string currentFolderText = "";
		private string parentFolderName;
		private SautinSoft.UseOffice officeWord;
		private int archiveStatus;

		public frmMainControl()
		{
			InitializeComponent();
			detailComboBox.SelectedIndex = 0;
			modeComboBox.SelectedIndex = 0;
		}

		/// <summary>
		/// Called on the worker thread when a run ends: puts the window back as it was before Start.
		/// </summary>
		private void RestoreControls()
		{
			if (InvokeRequired)
			{
				Invoke(new CloseDelagate(RestoreControls));
				return;
			}
			startStopButton.Text = "Start";
			actionButton.Enabled = true;
			modeComboBox.Enabled = true;
			firstOptionCheckBox.Enabled = true;
			enableDetailCheckBox.Enabled = true;
			optionComboBox.Enabled = exportMode != 0 && exportMode != 5 && exportMode != 11;
			cancelRequested = false;
		}

		/// <summary>
		/// Shows the folder being read and how many of its items are done.
		/// </summary>
		private void funtionsetCurrentCount(int count)
		{
			if (InvokeRequired)
			{
				Invoke(new updateProgressBar(funtionsetCurrentCount), count);
				return;
			}
			statusLabel.Text = currentFolderText + " : " + count;
		}

		/// <summary>
		/// -1 when archiving begins, -2 once the archive is written.
		/// </summary>
		private void UpdateArchiveProgress(int status)
		{
			if (InvokeRequired)
			{
				Invoke(new updateProgressBar(UpdateArchiveProgress), status);
				return;
			}
			statusLabel.Text = status == -1 ? "Archiving..." : "Archive written.";
		}

		/// <summary>
		/// The file name, without extension, for a message: its trimmed subject with the characters
		/// that file names can't hold replaced by '_', or the item number when the subject is empty.
		/// </summary>
		private string fileNameFromSubject(Aspose.Email.MailMessage message, int itemNumber)
		{
			string name = (message.Subject ?? string.Empty).Trim();
			foreach (char c in ":*?><|\"\\/\t\n")
				name = name.Replace(c, '_');
			return name.Length > 0 ? name : itemNumber.ToString();
		}

		/// <summary>
		/// The log file's path in that output folder. No log is written, and its caller ignores a
		/// missing one.
		/// </summary>
		private string GetLogFilePath(string folder)
		{
			return folder + "\\" + "NorreRen.log";
		}

		public void CheckPstSize(ref FolderInfo folderInfo_Write, string strTreePath, string strCurrentFolder, FolderInfo folderInfo)
		{
			try
			{
				long length = new FileInfo(this.currentPstPath).Length;
				long num = 2147483648L;
				if (this.secondarySelectedIndex == 0)
				{
					num = 2147483648L;
				}
				else if (this.secondarySelectedIndex == 1)
				{
					num = 5368709120L;
				}
				else if (this.secondarySelectedIndex == 2)
				{
					num = 10737418240L;
				}
				// Split only once the file is strictly larger than the limit. Indexes 0, 1 and 2
				// give 2, 5 and 10 GiB (2147483648 = 2 × 1024³). Any other index keeps the 2 GiB
				// default.
				if (length > num)
				{
					this.sizeLimitReached = true;
					this.splitIndex++;
					// The full storage is disposed before the replacement is created, and
					// currentStorage is then pointed at the new file.
					this.currentStorage.Dispose();
					string text = this.basePstPath;
					// Drops the last four characters, so basePstPath must end in a four-character
					// extension.
					text = text.Remove(text.Length - 4, 4);
					text = text + StringTable.ResourceStrings.ReadString(774) + this.splitIndex.ToString() + StringTable.ResourceStrings.ReadString(765);
					this.currentPstPath = text;
					this.currentStorage = PersonalStorage.Create(text, FileFormatVersion.Unicode);
					string displayName = this.baseDisplayName + StringTable.ResourceStrings.ReadString(774) + this.splitIndex.ToString();
					this.currentStorage.Store.ChangeDisplayName(displayName);
					string name = string.Empty;
					// With no backslash in the source path, the top folder name stays empty.
					int num2 = this.sourcePstPath.LastIndexOf('\\');
					if (num2 != -1)
					{
						name = this.sourcePstPath.Substring(num2 + 1);
						name = name.Substring(0, name.Length - 4);
					}
					try
					{
						FolderInfo folderInfo2 = this.currentStorage.RootFolder.AddSubFolder(name);
						folderInfo_Write = folderInfo2;
						this.outputFolder = folderInfo_Write;
					}
					catch
					{
						throw;
					}
					try
					{
						string text2 = strCurrentFolder;
						num2 = 1;
						// Walks the backslash-separated path one segment at a time, reusing
						// existing subfolders. Only a newly created last segment gets the source's
						// container class.
						while (num2 != -1)
						{
							num2 = text2.IndexOf('\\');
							if (num2 != -1)
							{
								string name2 = text2.Substring(0, num2);
								FolderInfo folderInfo3 = folderInfo_Write.GetSubFolder(name2);
								if (folderInfo3 == null)
								{
									folderInfo_Write = folderInfo_Write.AddSubFolder(name2);
								}
								else
								{
									folderInfo_Write = folderInfo3;
								}
								text2 = text2.Remove(0, num2 + 1);
							}
							else
							{
								FolderInfo folderInfo4 = folderInfo_Write.GetSubFolder(text2);
								if (folderInfo4 == null)
								{
									if (folderInfo.ContainerClass.IndexOf(StringTable.ResourceStrings.ReadString(1213), 0) == 0)
									{
										FolderInfo folderInfo6 = folderInfo_Write.AddSubFolder(text2, StringTable.ResourceStrings.ReadString(1213));
										folderInfo_Write = folderInfo6;
										break;
									}
									if (folderInfo.ContainerClass == StringTable.ResourceStrings.ReadString(1236))
									{
										FolderInfo folderInfo8 = folderInfo_Write.AddSubFolder(text2, StringTable.ResourceStrings.ReadString(1236));
										folderInfo_Write = folderInfo8;
										break;
									}
									FolderInfo folderInfo9 = folderInfo_Write.AddSubFolder(text2);
									folderInfo_Write = folderInfo9;
									break;
								}
								else
								{
									folderInfo_Write = folderInfo4;
									break;
								}
							}
						}
					}
					catch
					{
						throw;
					}
				}
			}
			catch
			{
				// Once the split has begun the full storage is disposed, so a failure is passed on.
				if (this.sizeLimitReached)
					throw;
			}
		}
	}
}
