// Stand-in for NReco.PdfGenerator's HtmlToPdfConverter, which is not to be had here: it runs
// Debian's wkhtmltopdf on the HTML file.
using NorreRen.Stubs;

namespace NReco.PdfGenerator
{
    public class HtmlToPdfConverter
    {
        public void GeneratePdfFromFile(string htmlFilePath, string coverHtml, string outputPdfFilePath)
        {
            ExternalProgram.Run("wkhtmltopdf", "--quiet", htmlFilePath, outputPdfFilePath);
        }
    }
}
