/*
 * Runs the packing command end to end on a saved project. It first checks that a project without
 * an output path gives a nonzero exit. Once the path is set, it checks that the .pnd holds run.sh,
 * a PXML whose first application runs run.sh, and a script whose third line starts DosBox.
 */
using System.IO;
using pndBox.openpandora.pxml;
using test;
using Xunit;

namespace Tests
{
    public class ProgramTests
    {
        [Fact]
        public void Main_PacksTheSavedProjectWithItsLaunchScript()
        {
            string folder = PndProjectTests.NewFolder();
            PndProject project = PndProjectTests.Game(folder);
            // Main passes only this path's file name, dosbox, to CreateBashScript.
            project.DosboxBinaryPath = "bin/dosbox";
            string path = Path.Combine(folder, "project.xml");
            project.SaveToFile(path);

            Assert.NotEqual(0, Program.Main(new[] { path }));

            project.PndOutputPath = Path.Combine(folder, "game.pnd");
            project.SaveToFile(path);
            Assert.Equal(0, Program.Main(new[] { path }));

            string pnd = "\"" + project.PndOutputPath + "\"";
            Assert.Contains("squashfs-root/run.sh", PndProjectTests.Run("unsquashfs", "-lc " + pnd).Split('\n'));
            // unsquashfs -cat prints one file from the image to standard output.
            PxmlDocument pxml = PxmlDocument.Deserialize(PndProjectTests.Run("unsquashfs", "-cat " + pnd + " pxml.xml"));
            Assert.Equal("run.sh", pxml.Applications[0].exec.Command);
            Assert.StartsWith("./bin/dosbox -conf ./dosbox.conf", PndProjectTests.Run("unsquashfs", "-cat " + pnd + " run.sh").Split('\n')[2]);
            Directory.Delete(folder, true);
        }
    }
}
