/*
 * Reads the PXML file named on the command line and prints its package id. It then prints one line
 * per application, made of the application's text and its version. It returns 1 when the argument
 * is missing or the file cannot be loaded, and 0 otherwise.
 */
using System;
using pndBox.openpandora.pxml;

namespace ReadPxml
{
    /// <summary>
    /// Prints the package id and each application's title and version: mono ReadPxml.exe PXML.xml
    /// </summary>
    class Program
    {
        static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: mono ReadPxml.exe PXML.xml");
                return 1;
            }
            PxmlDocument pxml;
            Exception exception;
            // On failure this overload returns false and hands back the exception instead of
            // throwing, so exception is set here.
            if (!PxmlDocument.LoadFromFile(args[0], out pxml, out exception))
            {
                Console.Error.WriteLine("cannot read " + args[0] + ": " + exception.Message);
                return 1;
            }
            Console.WriteLine(pxml.Package.id);
            foreach (PxmlApplication application in pxml.Applications)
                Console.WriteLine(application + " " + application.version);
            return 0;
        }
    }
}
