/*
 * Tests reading and writing PXML documents. TwoApplications builds a document with a package id
 * and two applications, game and setup, each with one en_US title. The tests check the XML shape,
 * round trip the document through a temporary file in UTF-8 and Latin-1, and check the null, false
 * and exception results for malformed and missing input. They also check the ToString forms of an
 * application and a version.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using pndBox.openpandora.pxml;
using Xunit;

namespace Tests
{
    public class PxmlDocumentTests
    {
        private static PxmlDocument TwoApplications()
        {
            PxmlDocument pxml = new PxmlDocument();
            pxml.Package.id = "pkg";
            foreach (string id in new[] { "game", "setup" })
            {
                PxmlApplication app = new PxmlApplication() { Id = id };
                app.titles.Add(new PxmlTextElement() { Value = id + " title", Language = "en_US" });
                pxml.Applications.Add(app);
            }
            return pxml;
        }

        [Fact]
        public void Write_PutsThePackageAheadOfTheApplicationsAndReadsBackFromAFile()
        {
            // Every element, the root included, must be in this namespace, and the package must
            // come before the applications.
            XNamespace ns = "http://openpandora.org/namespaces/PXML";
            XElement root = XDocument.Parse(TwoApplications().Serialize()).Root;
            Assert.Equal(ns + "PXML", root.Name);
            Assert.Equal(new[] { "package", "application", "application" }, root.Elements().Select(e => e.Name.LocalName));
            Assert.All(root.Elements(), e => Assert.Equal(ns, e.Name.Namespace));

            string path = Path.GetTempFileName();
            Exception exception;
            // This overload takes an encoding and reports failure through an out exception.
            Assert.True(TwoApplications().SaveToFile(path, Encoding.UTF8, out exception));
            PxmlDocument loaded;
            Assert.True(PxmlDocument.LoadFromFile(path, out loaded));
            File.Delete(path);
            Assert.Equal("pkg", loaded.Package.id);
            Assert.Equal(new[] { "game", "setup" }, loaded.Applications.Select(a => a.Id));

            // Saving and loading with the same Latin-1 encoding must bring é back unchanged.
            Encoding latin1 = Encoding.GetEncoding("iso-8859-1");
            loaded.Package.id = "Café";
            loaded.SaveToFile(path, latin1);
            Assert.Equal("Café", PxmlDocument.LoadFromFile(path, latin1).Package.id);
            File.Delete(path);
        }

        [Fact]
        public void Read_MalformedXmlGivesNullOrFalseWithTheException()
        {
            Assert.Null(PxmlDocument.Deserialize("<PXML"));

            PxmlDocument obj;
            Exception exception;
            Assert.False(PxmlDocument.Deserialize("<PXML", out obj, out exception));
            Assert.Null(obj);
            Assert.NotNull(exception);

            string path = Path.GetTempFileName();
            File.WriteAllText(path, "<PXML");
            // For malformed content the plain LoadFromFile returns null, whereas for a missing
            // file it throws.
            Assert.Null(PxmlDocument.LoadFromFile(path));
            Assert.False(PxmlDocument.LoadFromFile(path, out obj, out exception));
            File.Delete(path);
            Assert.Null(obj);
            Assert.NotNull(exception);
        }

        [Fact]
        public void Read_MissingFileThrowsOrGivesFalseWithTheException()
        {
            // A GUID file name gives a path that does not exist.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
            Assert.Throws<FileNotFoundException>(() => PxmlDocument.LoadFromFile(path));

            PxmlDocument obj;
            Exception exception;
            Assert.False(PxmlDocument.LoadFromFile(path, out obj, out exception));
            Assert.Null(obj);
            Assert.IsType<FileNotFoundException>(exception);
        }

        [Fact]
        public void ToString_ShowsTheFirstTitleAndTheVersionParts()
        {
            PxmlApplication app = TwoApplications().Applications[0];
            app.titles.Add(new PxmlTextElement() { Value = "second" });
            // Only the first title is shown, and an application with no titles gives an empty
            // string.
            Assert.Equal("game title", app.ToString());
            Assert.Equal(string.Empty, new PxmlApplication().ToString());

            PxmlVersion v = new PxmlVersion() { Major = "1", Minor = "2", Release = "0", Build = "5", Type = PxmlReleaseTypes.Internal };
            // The four parts and the release type are joined with underscores.
            Assert.Equal("1_2_0_5_Internal", v.ToString());
        }
    }
}
