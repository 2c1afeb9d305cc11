// Stand-in for the DiscUtils.SquashFs package, which NuGet does not serve here. It keeps only what
// PndProject.Create calls and hands the image on to mksquashfs from Debian's squashfs-tools.
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace DiscUtils.SquashFs
{
    public class SquashFileSystemBuilder
    {
        private readonly Dictionary<string, string> files = new Dictionary<string, string>();

        public UnixFilePermissions DefaultFilePermissions { get; set; }

        /// <summary>
        /// Adds the file at sourcePath under name in the image; both / and \ separate folders.
        /// </summary>
        public void AddFile(string name, string sourcePath)
        {
            files[name.Replace('\\', '/').Trim('/')] = sourcePath;
        }

        /// <summary>
        /// Copies the added files into a staging folder, gives each DefaultFilePermissions as its
        /// mode and packs the folder into outputFile, replacing it.
        /// </summary>
        public void Build(string outputFile)
        {
            string root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            try
            {
                List<string> staged = new List<string>();
                foreach (KeyValuePair<string, string> file in files)
                {
                    string target = Path.Combine(root, file.Key);
                    Directory.CreateDirectory(Path.GetDirectoryName(target));
                    File.Copy(file.Value, target, true);
                    staged.Add(target);
                }
                Run("chmod", System.Convert.ToString((int)DefaultFilePermissions, 8) + " -- " + string.Join(" ", staged.Select(Quote)));
                Run("mksquashfs", Quote(root) + " " + Quote(outputFile) + " -noappend -no-progress -quiet");
            }
            finally
            {
                if (Directory.Exists(root))
                    Directory.Delete(root, true);
            }
        }

        private static string Quote(string path)
        {
            return "\"" + path + "\"";
        }

        private static void Run(string command, string arguments)
        {
            ProcessStartInfo info = new ProcessStartInfo(command, arguments) { UseShellExecute = false, RedirectStandardError = true };
            using (Process process = Process.Start(info))
            {
                string error = process.StandardError.ReadToEnd();
                process.WaitForExit();
                if (process.ExitCode != 0)
                    throw new IOException(command + " failed: " + error);
            }
        }
    }
}
