using System;
using System.Xml;
using System.Xml.Serialization;

namespace pndBox.openpandora.pxml
{
    [Serializable]
    [System.CodeDom.Compiler.GeneratedCode("System.Xml", "4.0.30319.233")]
    [XmlType(Namespace = "http://openpandora.org/namespaces/PXML")]
    public enum DocumentationTypes
    {
        [XmlEnum("text/html")]
        texthtml,

        [XmlEnum("text/plain")]
        textplain
    }

    public enum PxmlReleaseTypes
    {
        none,
        alpha,
        beta,
        release,
        Internal
    }

    /// <summary>
    ///  Each pnd can be in three states when it comes to X11 use:
    /// 
    ///	    -  Runtime optionally uses an X11 instance, if it is available
    ///	    -  Runtime requires X11, if there is no existing instance it will be started
    ///     -  Runtime doesn't use X11; if X11 is running it will be stopped
    /// </summary>
    [Serializable]
    [System.CodeDom.Compiler.GeneratedCode("System.Xml", "4.0.30319.233")]
    [XmlType(Namespace = "http://openpandora.org/namespaces/PXML")]
    public enum x11Parameter
    {
        ignore,
        req,
        stop
    }
}
