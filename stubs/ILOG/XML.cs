// Replacement of the ILOG.J2CsMapping.XML document builder, written for this project from its
// callers: parses a stream into a System.Xml document.
using System;
using System.IO;
using System.Xml;

namespace ILOG.J2CsMapping.XML
{
    public class XmlDocumentBuilderFactory
    {
        public static XmlDocumentBuilderFactory NewInstance()
        {
            return new XmlDocumentBuilderFactory();
        }

        public XmlDocumentBuilder NewDocumentBuilder()
        {
            return new XmlDocumentBuilder();
        }
    }

    public class XmlDocumentBuilder
    {
        /// <summary>
        /// Loads the document, fetching nothing external. Malformed XML gives a SAXException with
        /// the parse error inside.
        /// </summary>
        public XmlDocument Parse(Stream stream)
        {
            XmlDocument document = new XmlDocument();
            document.XmlResolver = null;
            try
            {
                document.Load(stream);
            }
            catch (XmlException e)
            {
                throw new SAX.SAXException(e.Message, e);
            }
            return document;
        }
    }

    /// <summary>A builder configuration error (the builder here has no configuration).</summary>
    public class XmlParserConfigurationException : Exception
    {
        public XmlParserConfigurationException(string message)
            : base(message)
        {
        }
    }
}

namespace ILOG.J2CsMapping.XML.SAX
{
    /// <summary>An XML parse error.</summary>
    public class SAXException : Exception
    {
        public SAXException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
