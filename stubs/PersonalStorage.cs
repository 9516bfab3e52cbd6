// Stand-in for the mail library's personal store (Aspose.Email.Storage.Pst, paid and not to be had
// here); a real PST reader and writer would outgrow all of its callers. A store is a UTF-8 CSV file
// (RFC 4180) with the header Folder,ContainerClass,Message and a row a folder or a message, in order.
// Folder is the path below the root, display names joined by '\' (empty for the root). A row with an
// empty Message adds a folder with its container class; any other row holds one message of that
// folder as its MIME text. Rows are appended at once, so the file grows as the code writes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Aspose.Email.Mapi;
using MimeKit;

namespace Aspose.Email.Storage.Pst
{
    public enum FileFormatVersion { Unicode }

    public class PersonalStorage : IDisposable
    {
        private readonly string path;

        private PersonalStorage(string path)
        {
            this.path = path;
            RootFolder = new FolderInfo(this, null, "", "");
        }

        public FolderInfo RootFolder { get; }

        /// <summary>The store's own entry; its display name is the root folder's, kept in memory only.</summary>
        public FolderInfo Store => RootFolder;

        public static PersonalStorage Create(string path, FileFormatVersion version)
        {
            File.WriteAllText(path, "Folder,ContainerClass,Message\r\n");
            return new PersonalStorage(path);
        }

        public static PersonalStorage FromFile(string path)
        {
            var storage = new PersonalStorage(path);
            List<List<string>> rows = ReadRows(File.ReadAllText(path, Encoding.UTF8));
            foreach (List<string> row in rows.Skip(1))
            {
                FolderInfo folder = storage.RootFolder;
                if (row[0].Length > 0)
                    foreach (string name in row[0].Split('\\'))
                        folder = folder.GetSubFolder(name) ?? new FolderInfo(storage, folder, name, "");
                string message = row.Count > 2 ? row[2] : "";
                if (message.Length > 0)
                    folder.Messages.Add(message);
                else if (row.Count > 1)
                    folder.ContainerClass = row[1];
            }
            return storage;
        }

        public MapiMessage ExtractMessage(MessageInfo messageInfo)
        {
            return new MapiMessage(MimeMessage.Load(new MemoryStream(Encoding.UTF8.GetBytes(messageInfo.Mime))));
        }

        public void Dispose()
        {
        }

        internal void AppendRow(string folder, string containerClass, string message)
        {
            string row = string.Join(",", new[] { folder, containerClass, message }.Select(field => "\"" + field.Replace("\"", "\"\"") + "\""));
            File.AppendAllText(path, row + "\r\n", new UTF8Encoding(false));
        }

        private static List<List<string>> ReadRows(string text)
        {
            var rows = new List<List<string>>();
            var row = new List<string>();
            var field = new StringBuilder();
            bool quoted = false;
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (quoted)
                {
                    if (c != '"')
                        field.Append(c);
                    else if (i + 1 < text.Length && text[i + 1] == '"')
                        field.Append(text[++i]);
                    else
                        quoted = false;
                }
                else if (c == '"')
                    quoted = true;
                else if (c == ',' || c == '\n')
                {
                    row.Add(field.ToString());
                    field.Clear();
                    if (c == '\n')
                    {
                        rows.Add(row);
                        row = new List<string>();
                    }
                }
                else if (c != '\r')
                    field.Append(c);
            }
            if (field.Length > 0 || row.Count > 0)
            {
                row.Add(field.ToString());
                rows.Add(row);
            }
            return rows;
        }
    }

    public class FolderInfo
    {
        private readonly PersonalStorage storage;
        private readonly string path;
        private readonly List<FolderInfo> subFolders = new List<FolderInfo>();
        internal readonly List<string> Messages = new List<string>();

        internal FolderInfo(PersonalStorage storage, FolderInfo parent, string name, string containerClass)
        {
            this.storage = storage;
            DisplayName = name;
            ContainerClass = containerClass;
            if (parent == null)
                return;
            path = parent.path == null ? name : parent.path + "\\" + name;
            parent.subFolders.Add(this);
        }

        public string DisplayName { get; private set; }
        public string ContainerClass { get; internal set; }
        public int ContentCount => Messages.Count;
        public bool HasSubFolders => subFolders.Count > 0;

        public FolderInfo[] GetSubFolders()
        {
            return subFolders.ToArray();
        }

        public FolderInfo GetSubFolder(string name)
        {
            return subFolders.Find(folder => folder.DisplayName == name);
        }

        public FolderInfo AddSubFolder(string name)
        {
            return AddSubFolder(name, "");
        }

        public FolderInfo AddSubFolder(string name, string containerClass)
        {
            var folder = new FolderInfo(storage, this, name, containerClass ?? "");
            storage.AppendRow(folder.path, folder.ContainerClass, "");
            return folder;
        }

        /// <summary>Appends the message and answers its index in this folder.</summary>
        public string AddMessage(MapiMessage message)
        {
            var mime = new MemoryStream();
            message.Mime.WriteTo(mime);
            Messages.Add(Encoding.UTF8.GetString(mime.ToArray()));
            storage.AppendRow(path ?? "", "", Messages[Messages.Count - 1]);
            return (Messages.Count - 1).ToString();
        }

        public MessageInfoCollection GetContents(int startIndex, int count)
        {
            var contents = new MessageInfoCollection();
            contents.AddRange(Messages.Skip(startIndex).Take(count).Select(mime => new MessageInfo(mime)));
            return contents;
        }

        public void ChangeDisplayName(string name)
        {
            DisplayName = name;
        }
    }

    public class MessageInfo
    {
        internal readonly string Mime;

        internal MessageInfo(string mime)
        {
            Mime = mime;
        }
    }

    public class MessageInfoCollection : List<MessageInfo>
    {
    }
}
