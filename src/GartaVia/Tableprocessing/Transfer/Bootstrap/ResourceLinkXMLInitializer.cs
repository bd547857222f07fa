/*
 * Builds one resource link from an XML description and registers it with the transfer manager.
 * Initialize parses the stream into a DOM and reads the link name and implementation class from
 * the root element. It then creates that class by reflection and collects the parameter elements
 * into an options map. That map goes to the link's TransferOptions setter before the link is
 * registered under its name. Each failure along the way surfaces as a SystemException that carries
 * the underlying cause.
 */
using System;
using System.IO;
using System.Reflection;
using ILOG.J2CsMapping.XML;
using ILOG.J2CsMapping.XML.SAX;
using GartaVia.Tableprocessing.Transfer.Link;
using C5;
using Soldemex.Util;
using System.Xml;


namespace GartaVia.Tableprocessing.Transfer.Bootstrap
{
    public class ResourceLinkXMLInitializer : XMLInitializerBase
    {
        private const String NAME_ATTR = "name";
        private const String CLASS_NAME_ATTR = "implementation-class";

        public ResourceLinkXMLInitializer(TransferManager manager)
            : base(manager)
        {
        }

        /// <summary>
        /// Consumes the stream: the finally block closes it whether or not parsing succeeds, and
        /// any error while closing is swallowed so it cannot replace the parse outcome.
        /// </summary>
        public override void Initialize(Stream stream)
        {
            var f = XmlDocumentBuilderFactory.NewInstance();
            XmlDocumentBuilder df;
            XmlDocument doc;
            try
            {
                df = f.NewDocumentBuilder();
                doc = df.Parse(stream);
            }
            catch (XmlParserConfigurationException ex)
            {
                throw new SystemException("Problem with parser configuration - should not happen", ex);
            }
            catch (SAXException ex)
            {
                throw new SystemException("Malformed link description xml", ex);
            }
            catch (IOException ex)
            {
                throw new SystemException("Could not read the xml document", ex);
            }
            finally
            {
                try
                {
                    stream.Close();
                }
                catch (Exception)
                {
                }
            }

            // The root element itself is the link description. Both attributes are required, and
            // neither may be blank after trimming, so name="  " passes the first check but is
            // rejected by the second.
            XmlElement linkDescription = doc.DocumentElement;
            if (!linkDescription.HasAttribute(NAME_ATTR) || !linkDescription.HasAttribute(CLASS_NAME_ATTR))
                throw new SystemException("Link name and implementation class name have to be provided");

            String linkName = linkDescription.GetAttribute(NAME_ATTR).Trim();
            String className = linkDescription.GetAttribute(CLASS_NAME_ATTR).Trim();
            if ("".Equals(linkName) || "".Equals(className))
                throw new SystemException("Link implementation class names have to be provided");

            IResourceLink link;
            Type linkImplClass;
            try
            {
                // The true argument makes a missing type throw instead of returning null.
                // CreateInstance then needs a public parameterless constructor, and the cast
                // requires the type to implement IResourceLink.
                linkImplClass = Type.GetType(className, true);
                link = (IResourceLink)Activator.CreateInstance(linkImplClass);
            }
            catch (TypeLoadException ex)
            {
                throw new SystemException("Link class could not be found", ex);
            }
            catch (TargetException ex)
            {
                throw new SystemException("Problem instantiating link class", ex);
            }
            catch (MemberAccessException ex)
            {
                throw new SystemException("Could not access link constructor (visibility must be public)", ex);
            }

            // GetElementsByTagName matches parameter elements at any depth below the root, in
            // document order.
            var parameters = linkDescription.GetElementsByTagName(PARAM_TAG_NAME);
            int nParameters = parameters.Count;
            IDictionary<String, Object> paramMap = new HashDictionary<String, Object>();
            for (int i = 0; i < nParameters; i++)
            {
                var paramNode = parameters.Item(i);
                if (paramNode.NodeType != XmlNodeType.Element)
                    throw new SystemException("Malformed link description xml");

                XmlElement param = (XmlElement)paramNode;

                String pname = param.GetAttribute(NAME_ATTR);
                String value_;

                // A value attribute takes precedence over the element body. For example, <param
                // name="n">  42 </param> yields the trimmed text "42", which Converter.Convert
                // turns into the stored option value.
                if (param.HasAttribute(PARAM_VALUE))
                {
                    value_ = param.GetAttribute(PARAM_VALUE).Trim();
                }
                else
                {
                    XmlNode child = param.FirstChild;
                    if (child != null && child.NodeType == XmlNodeType.Text)
                    {
                        value_ = ((XmlText)child).Data;
                        if (value_ == null || value_.Trim().Equals(""))
                            throw new SystemException("Malformed link description xml - a parameter must be given a value");
                        value_ = value_.Trim();
                    }
                    else
                    {
                        throw new SystemException(
                            "Malformed link description xml - a parameter must have either value attribute or a body");
                    }
                }

                paramMap.Add(pname, Converter.Convert(value_));
            }
            // Options are assigned before registration, so a link is registered already
            // configured; a link whose setter rejects the options aborts here and is never
            // registered.
            link.TransferOptions = paramMap;
            TargetManager.RegisterResourceLink(linkName, link);
        }
    }
}
