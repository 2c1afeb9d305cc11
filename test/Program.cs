/*
 * Loads a saved project and writes a launch script for it into a temporary file, then adds that
 * script to the project as run.sh. It builds the PXML document from the project, packs the .pnd
 * and prints its path. The script is deleted whether or not packing succeeds, and exit code 1
 * means a missing argument, an unreadable project or no output path.
 */
using System;
using System.IO;

namespace test
{
    /// <summary>
    /// Builds the .pnd of a saved project: mono test.exe PROJECT.xml
    /// </summary>
    public class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: mono test.exe PROJECT.xml");
                return 1;
            }
            PndProject project;
            Exception exception;
            if (!PndProject.LoadFromFile(args[0], out project, out exception))
            {
                Console.Error.WriteLine("cannot read project " + args[0] + ": " + exception.Message);
                return 1;
            }
            // CreateBashScript returns the path it wrote to; it is given only the binary's file
            // name, so bin/dosbox gives dosbox.
            string script = project.CreateBashScript(Path.GetTempFileName(), Path.GetFileName(project.DosboxBinaryPath));
            project.Files.Add(new projectFile() { SourceFilePath = script, DestinationFilePath = "run.sh", Type = pndFileTypes.ExecutableScript });
            bool created;
            try
            {
                // Create returns false without writing anything when PndOutputPath is unset, so
                // that case reaches the check below rather than throwing.
                created = project.Create(project.CreatePxmlDocument(project));
            }
            finally
            {
                File.Delete(script);
            }
            if (!created)
            {
                Console.Error.WriteLine("project " + args[0] + " has no PndOutputPath");
                return 1;
            }
            Console.WriteLine(project.PndOutputPath);
            return 0;
        }
    }
}
