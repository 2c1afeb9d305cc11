/*
 * Tests PndProject: building the PXML document, writing the bash launcher, packing the .pnd, and
 * saving and loading projects. Most tests make a fresh temporary folder through NewFolder, fill it
 * with Game and delete it as their last step. The packing test uses Run to call unsquashfs and
 * inspect the image, and Run fails the test on a nonzero exit.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using pndBox.openpandora.pxml;
using test;
using Xunit;

namespace Tests
{
    public class PndProjectTests
    {
        /// <summary>
        /// A game in a new folder: dosbox under bin/, its config at the root, a game file and an
        /// icon under img/.
        /// </summary>
        internal static PndProject Game(string folder)
        {
            Directory.CreateDirectory(folder);
            PndProject project = new PndProject() { Name = "game", appDataPathExt = "gamedata", IconFilePath = "icon.png" };
            // Order matters: later tests reach the conf file as Files[1] and the icon as Files[3].
            // The backslash in game\\GAME.EXE lets the packing test check that it is stored as
            // game/GAME.EXE.
            foreach (var file in new[] { Tuple.Create("bin/dosbox", pndFileTypes.binfile), Tuple.Create("dosbox.conf", pndFileTypes.DosBoxConf),
                Tuple.Create("game\\GAME.EXE", pndFileTypes.gamefile), Tuple.Create("img/icon.png", pndFileTypes.iconfile) })
            {
                // The backslash is turned into / first, so game\\GAME.EXE gives the source name
                // GAME.EXE, because Path.GetFileName on Linux does not split on backslashes.
                string source = Path.Combine(folder, Path.GetFileName(file.Item1.Replace('\\', '/')));
                File.WriteAllText(source, "content of " + file.Item1);
                project.Files.Add(new projectFile() { SourceFilePath = source, DestinationFilePath = file.Item1, Type = file.Item2 });
            }
            return project;
        }

        internal static string Run(string command, string arguments)
        {
            // Standard output is read to the end before WaitForExit, so a full pipe cannot block
            // the child process.
            ProcessStartInfo info = new ProcessStartInfo(command, arguments) { UseShellExecute = false, RedirectStandardOutput = true };
            using (Process process = Process.Start(info))
            {
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                Assert.Equal(0, process.ExitCode);
                return output;
            }
        }

        internal static string NewFolder()
        {
            // Only builds a GUID-named path under the temp folder; Game creates the folder.
            return Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        }

        [Fact]
        public void CreatePxmlDocument_AddsASetupEntryAndAClockSpeedWhenSet()
        {
            string folder = NewFolder();
            PndProject project = Game(folder);
            // The launcher entry needs no source file, because only the PXML is built here; its
            // destination run.sh becomes the first application's command.
            project.Files.Add(new projectFile() { DestinationFilePath = "run.sh", Type = pndFileTypes.ExecutableScript });
            project.SetupExecutablePath = "SETUP.EXE";
            project.CpuFrequency = "600";

            PxmlDocument pxml = project.CreatePxmlDocument(project);
            // A setup executable adds a second application, runsetup.sh, whose appdata is the
            // project's own prefixed with dosbox.
            Assert.Equal(new[] { "run.sh", "runsetup.sh" }, pxml.Applications.Select(a => a.exec.Command));
            Assert.Equal(new[] { "gamedata", "dosbox.gamedata" }, pxml.Applications.Select(a => a.Appdata));
            Assert.Equal("600", pxml.Applications[0].Clockspeed.Frequency);
            Assert.Equal("game", pxml.Package.titles[0].Value);
            Assert.Equal(PxmlReleaseTypes.Internal, pxml.Package.Version.Type);

            // The string none counts as no setup executable. A null CpuFrequency keeps the clock
            // speed element but leaves its frequency null.
            project.SetupExecutablePath = "none";
            project.CpuFrequency = null;
            pxml = project.CreatePxmlDocument(project);
            Assert.Equal("run.sh", pxml.Applications.Single().exec.Command);
            Assert.Null(pxml.Applications[0].Clockspeed.Frequency);
            Directory.Delete(folder, true);
        }

        [Fact]
        public void CreateBashScript_CopiesSaveFilesAroundDosBoxOnlyWithAnExtension()
        {
            string folder = NewFolder();
            PndProject project = Game(folder);
            string path = Path.Combine(folder, "run.sh");
            string run = "./bin/dosbox -conf ./dosbox.conf";

            Assert.Equal(path, project.CreateBashScript(path, "dosbox"));
            // The script is the shebang, the library path under /mnt/utmp/gamedata/bin and the
            // DosBox line. The fourth split piece is empty because the run line ends in a newline.
            Assert.Equal(new[] { "#!/bin/bash", "export LD_LIBRARY_PATH=\"/mnt/utmp/gamedata/bin\"", run, "" },
                File.ReadAllText(path).Split('\n').Take(4));

            project.SaveFileExtension = "SAV";
            project.CreateBashScript(path, "dosbox");
            // With an extension, saves are copied into the appdata game folder before DosBox
            // starts and back into the working folder after it exits.
            Assert.Equal("#!/bin/bash\nexport LD_LIBRARY_PATH=\"/mnt/utmp/gamedata/bin\"\ncp -f ./*.SAV /mnt/utmp/gamedata/game\n" + run
                + "\ncp -f /mnt/utmp/gamedata/game/*.SAV .\n\n", File.ReadAllText(path));
            Directory.Delete(folder, true);
        }

        [Fact]
        public void Create_WritesTheImageThenThePxmlThenTheIcon()
        {
            string folder = NewFolder();
            PndProject project = Game(folder);
            // The launcher goes in as a fifth file, which is why the count check below expects
            // five.
            project.Files.Add(new projectFile() { SourceFilePath = project.CreateBashScript(Path.Combine(folder, "run.sh"), "dosbox"), DestinationFilePath = "run.sh", Type = pndFileTypes.ExecutableScript });
            // Files[1] is the dosbox.conf source, which Create deletes after packing.
            project.DosboxConfPath = project.Files[1].SourceFilePath;
            project.PndOutputPath = Path.Combine(folder, "game.pnd");
            PxmlDocument pxml = project.CreatePxmlDocument(project);

            Assert.True(project.Create(pxml));
            // Create puts pxml.xml into the image without adding it to Files.
            Assert.Equal(5, project.Files.Count);

            // The .pnd is the squashfs image followed directly by the PXML bytes and then the icon
            // bytes. The expected tail is rebuilt by saving the same document, so both writes must
            // serialize identically.
            byte[] pnd = File.ReadAllBytes(project.PndOutputPath);
            string pxmlPath = Path.Combine(folder, "pxml.xml");
            pxml.SaveToFile(pxmlPath);
            byte[] tail = File.ReadAllBytes(pxmlPath).Concat(File.ReadAllBytes(Path.Combine(folder, "icon.png"))).ToArray();
            Assert.Equal(tail, pnd.Skip(pnd.Length - tail.Length));
            string image = Path.Combine(folder, "image.sqfs");
            File.WriteAllBytes(image, pnd.Take(pnd.Length - tail.Length).ToArray());
            // unsquashfs -lc lists only files, each prefixed with squashfs-root/.
            string listing = Run("unsquashfs", "-lc \"" + image + "\"");
            Assert.Equal(new[] { "bin/dosbox", "dosbox.conf", "game/GAME.EXE", "img/icon.png", "pxml.xml", "run.sh" },
                listing.Split('\n').Where(l => l.Length > 0).Select(l => l.Substring("squashfs-root/".Length)).OrderBy(l => l, StringComparer.Ordinal));
            // The conf source is gone once packing has finished.
            Assert.False(File.Exists(project.DosboxConfPath));
            Directory.Delete(folder, true);
        }

        [Fact]
        public void Create_WithoutAnOutputPathReturnsFalseAndWritesNothing()
        {
            string folder = NewFolder();
            PndProject project = Game(folder);
            project.DosboxConfPath = project.Files[1].SourceFilePath;

            // Without PndOutputPath, Create returns false before touching anything. The list keeps
            // Game's four entries, the conf file survives, and the folder still holds only Game's
            // four sources.
            Assert.False(project.Create(new PxmlDocument()));
            Assert.Equal(4, project.Files.Count);
            Assert.True(File.Exists(project.DosboxConfPath));
            Assert.Equal(4, Directory.GetFiles(folder).Length);
            Directory.Delete(folder, true);
        }

        [Fact]
        public void SaveToFile_LoadsBackTheSameProject()
        {
            string folder = NewFolder();
            PndProject project = Game(folder);
            project.SaveFileExtension = "SAV";
            string path = Path.Combine(folder, "project.xml");
            Exception exception;

            // The round trip is compared through Serialize, so every serialized field must survive
            // the save and the load.
            Assert.True(project.SaveToFile(path, out exception));
            PndProject loaded;
            Assert.True(PndProject.LoadFromFile(path, out loaded));
            Assert.Equal(project.Serialize(), loaded.Serialize());
            Assert.Equal(pndFileTypes.iconfile, loaded.Files[3].Type);

            // The project is saved and loaded with the same non-UTF-8 encoding, and é must come
            // back unchanged.
            Encoding latin1 = Encoding.GetEncoding("iso-8859-1");
            project.Name = "Café";
            project.SaveToFile(path, latin1);
            Assert.Equal("Café", PndProject.LoadFromFile(path, latin1).Name);
            Directory.Delete(folder, true);
        }

        [Fact]
        public void Deserialize_MalformedXmlGivesNullOrFalseWithTheException()
        {
            // Without out parameters, Deserialize returns null on malformed XML rather than
            // throwing.
            Assert.Null(PndProject.Deserialize("<nope"));

            PndProject obj;
            Exception exception;
            Assert.False(PndProject.Deserialize("<nope", out obj, out exception));
            Assert.Null(obj);
            Assert.NotNull(exception);

            string path = Path.GetTempFileName();
            File.WriteAllText(path, "<nope");
            Assert.False(PndProject.LoadFromFile(path, out obj, out exception));
            Assert.Null(obj);
            Assert.NotNull(exception);
            File.Delete(path);

            // For a missing file, the plain overload throws, while the out overload returns false
            // and hands back the FileNotFoundException.
            Assert.Throws<FileNotFoundException>(() => PndProject.LoadFromFile(path));
            Assert.False(PndProject.LoadFromFile(path, out obj, out exception));
            Assert.IsType<FileNotFoundException>(exception);
        }
    }
}
