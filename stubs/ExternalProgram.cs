// Starts the outside programs that the stand-ins drive (wkhtmltopdf, soffice).
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace NorreRen.Stubs
{
    internal static class ExternalProgram
    {
        /// <summary>The program's full path from PATH, or null where it is not found.</summary>
        internal static string Find(string name)
        {
            return (Environment.GetEnvironmentVariable("PATH") ?? "").Split(Path.PathSeparator)
                .Select(folder => Path.Combine(folder, name)).FirstOrDefault(File.Exists);
        }

        /// <summary>Runs the program to its end and answers its exit code. Backslashes in the
        /// arguments become this machine's separator first.</summary>
        internal static int Run(string name, params string[] arguments)
        {
            string line = string.Join(" ", arguments.Select(argument => "\"" + argument.Replace('\\', Path.DirectorySeparatorChar) + "\""));
            using (Process process = Process.Start(new ProcessStartInfo(name, line) { UseShellExecute = false }))
            {
                process.WaitForExit();
                return process.ExitCode;
            }
        }
    }
}
