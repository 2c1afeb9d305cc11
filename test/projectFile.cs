/*
 * Describes one file of a package project: where it is read from on disk, where it lands inside
 * the package, and its role, by which PndProject finds the launch script, DOSBox conf, pxml and
 * icon.
 */
using System;

namespace test
{
    public enum pndFileTypes
    {

        none,
        DosBoxConf,
        Executable,
        ExecutableScript,
        SetupExecutable,
        SetupExecutableScript,
        gamefile,
        binfile,
        pmxlfile,
        iconfile,
        Screenshot
    }

    public class projectFile
    {
        /* file paths and destination paths */
        private string sourceFilePathValue;
        public string SourceFilePath { get => sourceFilePathValue; set => sourceFilePathValue = value; }

        private string destinationFilePathValue;
        public string DestinationFilePath { get => destinationFilePathValue; set => destinationFilePathValue = value; }

        private pndFileTypes typeValue;
        public pndFileTypes Type { get => typeValue; set => typeValue = value; }

    }
}
