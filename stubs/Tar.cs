// Stand-in for Chilkat's Tar, which is not to be had here. The unlock is a licence check: no key
// exists here, so it always refuses. The members behind it do their work with SharpZipLib.
using System.IO;
using ICSharpCode.SharpZipLib.GZip;
using ICSharpCode.SharpZipLib.Tar;

namespace Chilkat
{
    public class Tar
    {
        private string root;

        public string WriteFormat { get; set; }

        public bool UnlockComponent(string unlockCode)
        {
            return false;
        }

        public bool AddDirRoot(string dirPath)
        {
            root = dirPath;
            return Directory.Exists(dirPath);
        }

        public bool WriteTarGz(string tarGzPath)
        {
            using (FileStream file = File.Create(tarGzPath))
            using (var gzip = new GZipOutputStream(file))
            using (TarArchive archive = TarArchive.CreateOutputTarArchive(gzip))
                archive.WriteEntry(TarEntry.CreateEntryFromFile(root), true);
            return true;
        }
    }
}
