/*
 * Holds the settings of a DOSBox game package project, turns them into a pxml metadata document
 * and a bash launch script, builds the final package file, and saves or loads the project itself
 * as XML. CreatePxmlDocument needs Files to hold an ExecutableScript entry, and CreateBashScript
 * needs a DosBoxConf entry. Create then packs every Files entry into a SquashFS image and appends
 * the pxml and icon bytes after it. The serializer is one static instance shared by every load and
 * save call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using System.IO;
using System.Xml;
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using pndBox.openpandora.pxml;
using System.Security.Policy;
using DiscUtils.SquashFs;
using DiscUtils;

namespace test
{
    /// <summary>
    /// Every setting is a public read-write property and there is a parameterless constructor, so
    /// the static XmlSerializer can round-trip the whole project; Files maps source paths on disk
    /// to destination paths inside the package.
    /// </summary>
    public class PndProject
    {
        /// <summary>
        /// Created by the Serializer property on first use and then shared by all instances.
        /// </summary>
        private static XmlSerializer serializer;

        /* project vars */
        private string nameValue;
        public string Name { get => nameValue; set => nameValue = value; }
        /// <summary>
        /// Folder name reused as the pxml Appdata, inside the script's library and save paths, and
        /// with a dosbox. prefix for the setup application.
        /// </summary>
        private string appDataPathExtValue;
        public string appDataPathExt { get => appDataPathExtValue; set => appDataPathExtValue = value; }
        private string cpuFrequencyValue;
        public string CpuFrequency { get => cpuFrequencyValue; set => cpuFrequencyValue = value; }
        private List<projectFile> filesValue;
        public List<projectFile> Files { get => filesValue; set => filesValue = value; }
        private string dosboxconfpathValue;
        public string DosboxConfPath { get => dosboxconfpathValue; set => dosboxconfpathValue = value; }
        private string dosboxbinarypathValue;
        public string DosboxBinaryPath { get => dosboxbinarypathValue; set => dosboxbinarypathValue = value; }
        private string gamefilespathValue;
        public string GameFilesPath { get => gamefilespathValue; set => gamefilespathValue = value; }
        private string executablepathValue;
        public string ExecutablePath { get => executablepathValue; set => executablepathValue = value; }
        private string setupexecutablepathValue;
        public string SetupExecutablePath { get => setupexecutablepathValue; set => setupexecutablepathValue = value; }
        private string iconfilepathValue;
        public string IconFilePath { get => iconfilepathValue; set => iconfilepathValue = value; }
        /// <summary>
        /// Given without the dot, since the script builds *.{extension}; when null or empty the
        /// script copies no save files.
        /// </summary>
        private string saveFileExtensionValue;
        public string SaveFileExtension { get => saveFileExtensionValue; set => saveFileExtensionValue = value; }
        /// <summary>
        /// Create does nothing and returns false while this is null or empty.
        /// </summary>
        private string pndOutputPathValue;
        public string PndOutputPath { get => pndOutputPathValue; set => pndOutputPathValue = value; }

        /// <summary>
        /// Only Files is initialised; every string property starts out null.
        /// </summary>
        public PndProject()
        {
            /* generic project settings */



            Files = new List<projectFile>();




        }

        /* pxml generators */

        public pndBox.openpandora.pxml.PxmlDocument CreatePxmlDocument(PndProject project)
        {
            // Reads only the project argument, not this instance. First throws
            // InvalidOperationException when project.Files has no ExecutableScript entry.
            PxmlDocument returnValue = new PxmlDocument();


            PxmlVersion version = new PxmlVersion();
            version.Major = "1";
            version.Build = "0";
            version.Minor = "0";
            version.Release = "0";
            version.Type = PxmlReleaseTypes.Internal;


            // The package and application authors are fixed names and are not taken from the
            // project.
            PxmlAuthor packageAuthor = new PxmlAuthor();
            packageAuthor.Name = "jdoe";



            PxmlAuthor appAuthor = new PxmlAuthor();
            appAuthor.Name = "asmith";



            // A new Guid goes into each id, so two calls for the same project give different
            // package and application ids; Name Foo yields Foo_ followed by the 36 Guid
            // characters.
            returnValue.Package.id = project.Name + "_" + Guid.NewGuid().ToString();
            returnValue.Package.titles.Add(new PxmlTextElement() { Value = project.Name, Language = "en_US" });
            returnValue.Package.Author = packageAuthor;
            returnValue.Package.Version = version;


            PxmlApplication gameApp = new PxmlApplication();
            gameApp.Appdata = project.appDataPathExt;
            // The launch command is the in-package destination path of the first ExecutableScript
            // entry.
            gameApp.exec.Command = project.Files.Where(w => w.Type == pndFileTypes.ExecutableScript).First().DestinationFilePath;
            // Only the file name of IconFilePath is kept, behind the img folder prefix; a null
            // IconFilePath leaves just the prefix.
            gameApp.icon = new PxmlImage() { Source = @"\img\" + Path.GetFileName(project.IconFilePath) };
            gameApp.Id = project.Name + "_" + Guid.NewGuid().ToString();
            gameApp.titles.Add(new PxmlTextElement() { Value = project.Name, Language = "en_US" });
            gameApp.author = appAuthor;
            gameApp.version = version;
            gameApp.categories.Add(new PxmlCategory() { Name = "Game" });
            // Clockspeed stays unset when CpuFrequency is null or empty.
            if (!string.IsNullOrEmpty(project.CpuFrequency))
                gameApp.Clockspeed = new PxmlClockspeed() { Frequency = project.CpuFrequency };


            returnValue.Applications.Add(gameApp);

            // A second application for the game's setup is added only when a setup path is given
            // and is not the literal none.
            if (!string.IsNullOrEmpty(project.SetupExecutablePath) && project.SetupExecutablePath != "none")
            {
                PxmlApplication setupApp = new PxmlApplication();
                // Appdata gets a dosbox. prefix, so ext mygame becomes dosbox.mygame; the command
                // is always runsetup.sh, not SetupExecutablePath.
                setupApp.Appdata = "dosbox." + project.appDataPathExt;
                setupApp.exec.Command = "runsetup.sh";
                setupApp.icon = new PxmlImage() { Source = @"\img\" + Path.GetFileName(project.IconFilePath) };
                setupApp.Id = project.Name + "_setup_" + Guid.NewGuid().ToString();
                setupApp.titles.Add(new PxmlTextElement() { Value = project.Name + " Setup", Language = "en_US" });
                setupApp.author = appAuthor;
                setupApp.version = version;
                setupApp.categories.Add(new PxmlCategory() { Name = "Game" });

                returnValue.Applications.Add(setupApp);
            }

            return returnValue;
        }

        /// <summary>
        /// Writes the launch script to filePath, replacing any existing file, and returns the same
        /// path. The script runs the given DOSBox binary from ./bin with -conf ./ plus only the
        /// file name of the first DosBoxConf entry. First throws InvalidOperationException when
        /// Files has no DosBoxConf entry.
        /// </summary>
        public string CreateBashScript(string filePath, string dosBoxExecutable)
        {
            // Mount base that, joined with appDataPathExt, forms the app data folder used for
            // libraries and saves.
            string pndBasePath = @"/mnt/utmp";
            StreamWriter writer = new StreamWriter(filePath);
            try
            {
                // Unix line endings, since bash would treat a trailing carriage return as part of
                // each command.
                writer.NewLine = "\n";
                writer.WriteLine(@"#!/bin/bash");
                // Library path is base/ext/bin; for ext mygame that is /mnt/utmp/mygame/bin.
                writer.WriteLine(@"export LD_LIBRARY_PATH=""{0}/{1}/{2}""", pndBasePath, appDataPathExt, "bin");
                // Save files are copied from the working folder into ext/game before DOSBox runs
                // and copied back after it exits. The extension is argument {0} even though it is
                // listed before the path parts.
                if (!string.IsNullOrEmpty(SaveFileExtension))
                    writer.WriteLine(@"cp -f ./*.{0} {1}/{2}/game", SaveFileExtension, pndBasePath, appDataPathExt);
                writer.WriteLine(@"./bin/" + dosBoxExecutable + " -conf ./" + Path.GetFileName(Files.Where(w=>w.Type == pndFileTypes.DosBoxConf).First().DestinationFilePath));
                if (!string.IsNullOrEmpty(SaveFileExtension))
                    writer.WriteLine(@"cp -f {1}/{2}/game/*.{0} .", SaveFileExtension, pndBasePath, appDataPathExt);
                writer.WriteLine();

                writer.Close();
            }
            finally
            {
                writer.Dispose();
            }
            return filePath;
        }
        /// <summary>
        /// Size of both the copy buffer and the FileStream buffers in ConcatenateFiles.
        /// </summary>
        const int BufferSize = 65536;
        /// <summary>
        /// Writes the bytes of each file one after another into outputFilePath, in list order,
        /// creating or truncating it first; an empty list leaves an empty file. A missing input
        /// throws and leaves the output partly written.
        /// </summary>
        private void ConcatenateFiles(List<string> filesToConcatenate, string outputFilePath)
        {
            // Create a buffer to hold the bytes 
            byte[] buffer = new byte[BufferSize];
            // Open the output stream for writing
            using (FileStream outputFileStream = new FileStream(outputFilePath, FileMode.Create, FileAccess.Write, FileShare.None, BufferSize))
            {
                int bytesRead;
                foreach (var item in filesToConcatenate)
                {
                    // Open the input file
                    using (FileStream inputFileStream = new FileStream(item, FileMode.Open, FileAccess.Read, FileShare.Read, BufferSize))
                    {
                        // Only bytesRead bytes are written because the last read of a file is
                        // usually short; a 70000-byte file goes out as 65536 and then 4464 bytes.
                        while ((bytesRead = inputFileStream.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            outputFileStream.Write(buffer, 0, bytesRead);

                        }
                    }
                }
            }
        }

        /// <summary>
        /// Create the pnd project
        /// </summary>
        public bool Create(PxmlDocument pxml)
        {
            // Returns false only when PndOutputPath is empty; any other failure throws after the
            // finally block has cleaned up.
            bool returnvalue = false;
            if (!string.IsNullOrEmpty(PndOutputPath))
            {
                #region create the fs
                SquashFileSystemBuilder builder = new SquashFileSystemBuilder();
                // Every packed file gets read, write and execute for owner, group and others, so
                // scripts and binaries stay runnable.
                builder.DefaultFilePermissions = UnixFilePermissions.OwnerAll | UnixFilePermissions.GroupAll | UnixFilePermissions.OthersAll;

                // The pxml goes to a temp file because both the builder and ConcatenateFiles take
                // file paths.
                string pxmlTempFilePath = Path.GetTempFileName();
                pxml.SaveToFile(pxmlTempFilePath);
                /* add pxml to the list of files */
                Files.Add(new projectFile() { SourceFilePath = pxmlTempFilePath, DestinationFilePath = "pxml.xml", Type = pndFileTypes.pmxlfile });

                // Files now includes the pxml entry, so pxml.xml also sits inside the image.
                foreach (projectFile file in Files)
                {
                    builder.AddFile(file.DestinationFilePath, file.SourceFilePath);
                }
                #endregion
                string pndTempFilePath = Path.GetTempFileName();
                try
                {
                    // The whole image must be written before it is read back for concatenation.
                    builder.Build(pndTempFilePath);
                    #region assemble the final pnd
                    // The output is the image, then the raw pxml, then the first icon entry's
                    // bytes, in that order.
                    List<string> concatenationFileList = new List<string>();
                    concatenationFileList.Add(pndTempFilePath);
                    /* put the pxml back */
                    if (!string.IsNullOrEmpty(pxmlTempFilePath))
                        concatenationFileList.Add(pxmlTempFilePath);
                    /* add the icon... */
                    if (Files.Count(c => c.Type == pndFileTypes.iconfile) > 0)
                        concatenationFileList.Add(Files.Where(w => w.Type == pndFileTypes.iconfile).First().SourceFilePath);



                    // PndOutputPath is overwritten if it already exists.
                    ConcatenateFiles(concatenationFileList, PndOutputPath);


                    #endregion
                }
                finally
                {
                    #region delete temp stuff
                    // Temp files are removed after concatenation has read them, or when a step fails,
                    // and the metadata entry leaves Files again.
                    if (File.Exists(pndTempFilePath))
                        File.Delete(pndTempFilePath);
                    if (File.Exists(pxmlTempFilePath))
                        File.Delete(pxmlTempFilePath);
                    // Matching on this call's temp path removes only the entry added above.
                    Files.RemoveAll(f => f.SourceFilePath == pxmlTempFilePath);
                    #endregion
                }
                #region remove temporary files
                // The DOSBox conf file is deleted only after a successful build; an exception
                // skips this step, and a missing file is ignored.
                if (File.Exists(DosboxConfPath))
                    File.Delete(DosboxConfPath);

                #endregion

                returnvalue = true;
            }
            return returnvalue;
        }

        #region Serialize and Deserialize

        /// <summary>
        /// Building an XmlSerializer for a type is costly, so one instance is made lazily and then
        /// reused.
        /// </summary>
        private static XmlSerializer Serializer
        {
            get
            {
                if (serializer == null)
                {
                    serializer = new XmlSerializer(typeof(PndProject));
                }
                return serializer;
            }
        }

        /// <summary>
        /// Serializes into memory with the given encoding, then decodes those bytes with the same
        /// encoding, so the XML declaration names that encoding.
        /// </summary>
        public virtual string Serialize(Encoding encoding)
        {
            StreamReader streamReader = null;
            MemoryStream memoryStream = null;
            try
            {
                memoryStream = new MemoryStream();
                var xmlWriterSettings = new XmlWriterSettings()
                {
                    Encoding = encoding
                };
                // The writer is never flushed or disposed here; the read relies on Serialize having
                // pushed all output.
                var xmlWriter = XmlWriter.Create(memoryStream, xmlWriterSettings);

                Serializer.Serialize(xmlWriter, this);

                // Rewinds so the reader starts at the first byte written.
                memoryStream.Seek(0, SeekOrigin.Begin);
                streamReader = new StreamReader(memoryStream, encoding);
                return streamReader.ReadToEnd();
            }
            finally
            {
                if (streamReader != null)
                {
                    streamReader.Dispose();
                }
                if (memoryStream != null)
                {
                    memoryStream.Dispose();
                }
            }
        }

        public virtual string Serialize()
        {
            return Serialize(Encoding.UTF8);
        }

        /// <summary>
        /// Never throws: returns true with the object, or false with the caught exception and obj
        /// left null.
        /// </summary>
        public static bool Deserialize(string xml, out PndProject obj, out System.Exception exception)
        {
            exception = null;
            obj = null;
            try
            {
                obj = (PndProject)Serializer.Deserialize(XmlReader.Create(new StringReader(xml)));
                return (true);
            }
            catch (System.Exception ex)
            {
                exception = ex;
                return false;
            }
        }

        /// <summary>
        /// Same result, with the exception discarded.
        /// </summary>
        public static bool Deserialize(string xml, out PndProject obj)
        {
            System.Exception exception = null;
            return Deserialize(xml, out obj, out exception);
        }

        /// <summary>
        /// Returns null on any parse error instead of throwing.
        /// </summary>
        public static PndProject Deserialize(string xml)
        {
            StringReader stringReader = null;
            try
            {
                stringReader = new StringReader(xml);
                return ((PndProject)(Serializer.Deserialize(XmlReader.Create(stringReader))));
            }
            catch {
                return null;
            }
            finally
            {
                if (stringReader != null)
                {
                    stringReader.Dispose();
                }
            }
        }


        /// <summary>
        /// Turns any exception from the plain SaveToFile into false plus the exception.
        /// </summary>
        public virtual bool SaveToFile(string fileName, Encoding encoding, out System.Exception exception)
        {
            exception = null;
            try
            {
                SaveToFile(fileName, encoding);
                return true;
            }
            catch (System.Exception ex)
            {
                exception = ex;
                return false;
            }
        }

        public virtual bool SaveToFile(string fileName, out System.Exception exception)
        {
            return SaveToFile(fileName, Encoding.UTF8, out exception);
        }

        /// <summary>
        /// Serializes current PndProject object into a file
        /// </summary>
        /// <param name="fileName">Name of the file where to save PndProject object. If the file exists it will be overwrited</param>
        public virtual void SaveToFile(string fileName)
        {
            SaveToFile(fileName, Encoding.UTF8);
        }

        /// <summary>
        /// Serializes current PndProject object into a file
        /// </summary>
        /// <param name="fileName">Name of the file where to save PndProject object. If the file exists it will be overwrited</param>
        /// <param name="encoding">The encoding to use</param>
        public virtual void SaveToFile(string fileName, Encoding encoding)
        {
            StreamWriter streamWriter = null;
            try
            {
                string xmlString = Serialize(encoding);
                // Written in the encoding that the XML declaration names.
                streamWriter = new StreamWriter(fileName, false, encoding);
                // WriteLine adds one line break after the XML text.
                streamWriter.WriteLine(xmlString);
                streamWriter.Close();
            }
            finally
            {
                if (streamWriter != null)
                {
                    streamWriter.Dispose();
                }
            }
        }

        /// <summary>
        /// Deserializes xml markup from file into an PndProject object
        /// </summary>
        /// <param name="fileName">Name of the file to deserialize</param>
        /// <param name="encoding">The encoding to use</param>
        /// <param name="obj">Output PndProject object</param>
        /// <param name="exception">output Exception value if deserialize failed</param>
        /// <returns>true if this XmlSerializer can deserialize the object; otherwise, false</returns>
        public static bool LoadFromFile(string fileName, Encoding encoding, out PndProject obj, out System.Exception exception)
        {
            // File read errors and parse errors both come back as false with the exception, and
            // obj stays null.
            exception = null;
            obj = null;
            try
            {
                return Deserialize(File.ReadAllText(fileName, encoding), out obj, out exception);
            }
            catch (System.Exception ex)
            {
                exception = ex;
                return false;
            }
        }

        public static bool LoadFromFile(string fileName, out PndProject obj, out System.Exception exception)
        {
            return LoadFromFile(fileName, Encoding.UTF8, out obj, out exception);
        }

        public static bool LoadFromFile(string fileName, out PndProject obj)
        {
            System.Exception exception = null;
            return LoadFromFile(fileName, out obj, out exception);
        }

        public static PndProject LoadFromFile(string fileName)
        {
            return LoadFromFile(fileName, Encoding.UTF8);
        }

        /// <summary>
        /// Unlike the bool overloads, a missing or unreadable file throws here, while malformed XML
        /// returns null through Deserialize(string).
        /// </summary>
        public static PndProject LoadFromFile(string fileName, Encoding encoding)
        {
            FileStream file = null;
            StreamReader sr = null;
            try
            {
                file = new FileStream(fileName, FileMode.Open, FileAccess.Read);
                sr = new StreamReader(file, encoding);
                string xmlString = sr.ReadToEnd();
                sr.Close();
                file.Close();

                return PndProject.Deserialize(xmlString);
            }
            finally
            {
                if (file != null)
                {
                    file.Dispose();
                }
                if (sr != null)
                {
                    sr.Dispose();
                }
            }
        }

        #endregion
    }


}
