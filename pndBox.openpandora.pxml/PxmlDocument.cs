/*
 * Serves as the root PXML element in its namespace: one package element followed by any number of
 * application elements. A single XmlSerializer is shared by all instances. Serialize writes the
 * object graph into memory and reads it back as a string, and SaveToFile writes that string to
 * disk. LoadFromFile reads a file's text and passes it to Deserialize. Most operations come in
 * three forms: one that throws, one that returns null, and one that returns a bool and passes out
 * the caught exception.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Text;
using System.IO;

namespace pndBox.openpandora.pxml
{
    [XmlType(AnonymousType = true, Namespace = "http://openpandora.org/namespaces/PXML")]
    [XmlRoot(Namespace = "http://openpandora.org/namespaces/PXML", ElementName = "PXML", IsNullable = false)]
    public class PxmlDocument
    {
        public PxmlDocument()
        {
            this.Applications = new List<PxmlApplication>();
            this.Package = new PxmlPackage();
        }

        [XmlElement("package", Order = 0)]
        public PxmlPackage Package { get; set; }

        [XmlElement("application", Order = 1)]
        public List<PxmlApplication> Applications { get; set; }

        /// <summary>
        /// Created on first use and reused afterwards, because building an XmlSerializer for a type
        /// generates its serialization code, which is costly.
        /// </summary>
        private static XmlSerializer serializer;
        private static XmlSerializer Serializer
        {
            get
            {
                if (serializer == null)
                {
                    serializer = new XmlSerializer(typeof(PxmlDocument));
                }
                return serializer;
            }
        }
        /// <summary>
        /// The encoding names the XML declaration; the returned string is decoded from the bytes
        /// with it, or with the encoding their byte order mark shows.
        /// </summary>
        public virtual string Serialize(Encoding encoding)
        {
            StreamReader reader = null;
            MemoryStream stream = null;

            try
            {
                stream = new MemoryStream();
                XmlWriterSettings settings = new XmlWriterSettings();
                settings.Encoding = encoding;
                XmlWriter writer = XmlWriter.Create(stream, settings);
                Serializer.Serialize(writer, this);
                // Rewinds the stream so the reader starts from the first byte written rather than
                // from the end.
                stream.Seek(0, SeekOrigin.Begin);
                reader = new StreamReader(stream, encoding);
                return reader.ReadToEnd();
            }
            finally
            {
                // Disposing the reader also disposes the stream, so the dispose call on the next
                // line does nothing more.
                if (reader != null) reader.Dispose();
                if (stream != null) stream.Dispose();
            }
        }

        public virtual string Serialize()
        {
            return this.Serialize(Encoding.UTF8);
        }
        /// <summary>
        /// On success, returns true and sets obj. On any failure, including a null string or
        /// malformed XML, returns false with obj left null and the caught exception passed out.
        /// </summary>
        public static bool Deserialize(string xml, out PxmlDocument obj, out System.Exception exception)
        {
            exception = null;
            obj = null;
            try
            {
                obj = (PxmlDocument)Serializer.Deserialize(XmlReader.Create(new StringReader(xml)));
                return true;
            }
            catch (Exception ex)
            {
                exception = ex;
                return false;
            }
        }

        /// <summary>
        /// Same as the overload above, except that the exception is dropped and only the bool and
        /// obj reach the caller.
        /// </summary>
        public static bool Deserialize(string xml, out PxmlDocument obj)
        {
            Exception exception = null;
            return Deserialize(xml, out obj, out exception);
        }

        /// <summary>
        /// Returns null for any failure, so a caller cannot tell an empty input from a parse error.
        /// </summary>
        public static PxmlDocument Deserialize(string xml)
        {
            StringReader sr = null;
            try
            {
                sr = new StringReader(xml);
                return (PxmlDocument)Serializer.Deserialize(XmlReader.Create(sr));
            }
            catch
            {
                return null;
            }
            finally
            {
                if (sr != null)
                    sr.Dispose();
            }
        }
        /// <summary>
        /// Any failure from serializing or writing the file becomes a false return, with the
        /// exception passed out instead of thrown.
        /// </summary>
        public virtual bool SaveToFile(string fileName, Encoding encoding, out Exception exception)
        {
            exception = null;
            try
            {
                SaveToFile(fileName, encoding);
                return true;
            }
            catch (Exception ex)
            {
                exception = ex;
                return false;
            }
        }

        public virtual bool SaveToFile(string fileName, out Exception exception)
        {
            return SaveToFile(fileName, Encoding.UTF8, out exception);
        }

        public virtual void SaveToFile(string fileName)
        {
            SaveToFile(fileName, Encoding.UTF8);
        }

        /// <summary>
        /// The file is written in the encoding that its declaration names.
        /// </summary>
        public virtual void SaveToFile(string fileName, Encoding encoding)
        {
            StreamWriter sw = null;
            try
            {
                // The string already begins with a declaration that names this encoding, so the
                // file and its declaration agree.
                string xml = Serialize(encoding);
                // Passing false overwrites an existing file instead of appending to it.
                sw = new StreamWriter(fileName, false, encoding);
                // WriteLine adds a line break after the closing tag of the root element.
                sw.WriteLine(xml);
                sw.Close();
            }
            finally
            {
                if (sw != null)
                    sw.Dispose();
            }
        }

        /// <summary>
        /// Both failure kinds come out through the exception parameter: errors reading the file are
        /// caught here, and parse errors are caught by Deserialize.
        /// </summary>
        public static bool LoadFromFile(string fileName, Encoding encoding, out PxmlDocument obj, out System.Exception exception)
        {
            exception = null;
            obj = null;
            try
            {
                // File.ReadAllText uses the encoding shown by a byte order mark, if the file has
                // one, in place of the encoding passed in.
                return Deserialize(File.ReadAllText(fileName, encoding), out obj, out exception);
            }
            catch (Exception ex)
            {
                exception = ex;
                return false;
            }
        }

        public static bool LoadFromFile(string fileName, out PxmlDocument obj, out System.Exception exception)
        {
            return LoadFromFile(fileName, Encoding.UTF8, out obj, out exception);
        }

        public static bool LoadFromFile(string fileName, out PxmlDocument obj)
        {
            Exception exception = null;
            return LoadFromFile(fileName, out obj, out exception);
        }

        /// <summary>
        /// A missing or unreadable file throws, while text that fails to parse returns null,
        /// because only the parse step catches exceptions.
        /// </summary>
        public static PxmlDocument LoadFromFile(string fileName)
        {
            return LoadFromFile(fileName, Encoding.UTF8);
        }


        public static PxmlDocument LoadFromFile(string fileName, Encoding encoding)
        {
            FileStream file = null;
            StreamReader sr = null;
            try
            {
                file = new FileStream(fileName, FileMode.Open, FileAccess.Read);
                sr = new StreamReader(file, encoding);
                string xml = sr.ReadToEnd();
                // The file is closed before parsing, so it is not held open while the XML is
                // processed; the finally block then disposes objects that are already closed.
                sr.Close();
                file.Close();

                return Deserialize(xml);
            }
            finally
            {
                if (file != null)
                    file.Dispose();
                if (sr != null)
                    sr.Dispose();
            }
        }

    }


}
