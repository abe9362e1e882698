// Stand-in for the shop's web server (see ShopServer.cs): the parameters and results of its SOAP
// calls in the shapes of the client proxies' own types.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace ShopServer
{
    /// <summary>
    /// Reads a call's structured parameters and writes a result object through the XmlSerializer of
    /// its type (the proxies' classes: RequestResult, AsyncActionState ...), so the answer has the
    /// shape the proxy reads back.
    /// </summary>
    public static class SoapValues
    {
        private static readonly Dictionary<Type, XmlSerializer> Serializers = new Dictionary<Type, XmlSerializer>();

        /// <summary>
        /// Writes the members of value as the content of the result element (the element's own
        /// name is the caller's).
        /// </summary>
        public static void Write(XmlWriter result, object value, string serviceNamespace)
        {
            XmlSerializer serializer;
            lock (Serializers)
            {
                if (!Serializers.TryGetValue(value.GetType(), out serializer))
                    Serializers[value.GetType()] = serializer = new XmlSerializer(value.GetType(), new XmlRootAttribute("Result") { Namespace = serviceNamespace });
            }
            XmlDocument document = new XmlDocument();
            using (StringWriter text = new StringWriter())
            {
                serializer.Serialize(text, value);
                document.LoadXml(text.ToString());
            }
            foreach (XmlNode node in document.DocumentElement.ChildNodes)
                node.WriteTo(result);
        }

        /// <summary>
        /// The element a parameter of type XmlNode carries; null when the call has none.
        /// </summary>
        public static XmlElement Node(XmlElement call, string name)
        {
            XmlElement parameter = call[name, call.NamespaceURI];
            if (parameter == null)
                return null;
            foreach (XmlNode node in parameter.ChildNodes)
                if (node is XmlElement)
                    return (XmlElement)node;
            return null;
        }

        /// <summary>
        /// The items of an array parameter (string[]: &lt;name&gt;&lt;string&gt;…&lt;/string&gt;…&lt;/name&gt;).
        /// </summary>
        public static List<string> Strings(XmlElement call, string name)
        {
            List<string> items = new List<string>();
            XmlElement parameter = call[name, call.NamespaceURI];
            if (parameter != null)
                foreach (XmlNode node in parameter.ChildNodes)
                    if (node is XmlElement)
                        items.Add(node.InnerText);
            return items;
        }
    }
}
