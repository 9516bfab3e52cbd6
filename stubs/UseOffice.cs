// Stand-in for SautinSoft's UseOffice, which drives a word processor and is not to be had here: it
// drives Debian's LibreOffice (soffice --headless --convert-to).
using System;
using System.IO;
using NorreRen.Stubs;

namespace SautinSoft
{
    public class UseOffice
    {
        public enum eDirection
        {
            HtmlToDocx = 19,
            HtmlToPdf = 21
        }

        public string Serial { get; set; }

        /// <summary>Answers 4 where no soffice is found on PATH, else 0.</summary>
        public int InitWord()
        {
            return ExternalProgram.Find("soffice") == null ? 4 : 0;
        }

        public void CloseWord()
        {
        }

        /// <summary>Answers 0 once the output file is written, else 1.</summary>
        public int ConvertFile(string inputFile, string outputFile, eDirection direction)
        {
            string extension = direction == eDirection.HtmlToDocx ? "docx" : "pdf";
            string filter = direction == eDirection.HtmlToDocx ? "docx:MS Word 2007 XML" : "pdf:writer_web_pdf_Export";
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            try
            {
                Directory.CreateDirectory(folder);
                ExternalProgram.Run("soffice", "--headless", "--convert-to", filter, "--outdir", folder, inputFile);
                string converted = Path.Combine(folder, Path.GetFileNameWithoutExtension(inputFile.Replace('\\', '/')) + "." + extension);
                if (!File.Exists(converted))
                    return 1;
                File.Copy(converted, outputFile, true);
                return 0;
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
