// Stand-in for the shop's web server (see ShopServer.cs): the base of its web services.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Xml;

namespace ShopServer
{
    /// <summary>
    /// One .asmx web service (SOAP 1.1, document/literal, wrapped): reads the request's method and
    /// parameters, lets the service answer (Answer writes the method's result element's content) and
    /// sends the response; an exception of the service goes back as a SOAP fault.
    /// </summary>
    public abstract class AsmxHandler
    {
        public const string SoapNamespace = "http://schemas.xmlsoap.org/soap/envelope/";

        protected AsmxHandler(ShopServer server, string serviceNamespace)
        {
            Server = server;
            ServiceNamespace = serviceNamespace;
        }

        protected ShopServer Server { get; private set; }

        /// <summary>
        /// The XML namespace of the service's messages (e.g. "http://tempuri.org/").
        /// </summary>
        protected string ServiceNamespace { get; private set; }

        /// <summary>
        /// Writes the content of the method's result element (&lt;methodResult&gt;) for the call.
        /// </summary>
        protected abstract void Answer(HttpListenerContext context, string method, XmlElement call, XmlWriter result);

        public void Handle(HttpListenerContext context)
        {
            XmlDocument request = new XmlDocument();
            request.Load(context.Request.InputStream);
            XmlNamespaceManager ns = new XmlNamespaceManager(request.NameTable);
            ns.AddNamespace("soap", SoapNamespace);
            XmlElement call = (XmlElement)request.SelectSingleNode("/soap:Envelope/soap:Body/*", ns);

            MemoryStream body = new MemoryStream();
            XmlWriterSettings settings = new XmlWriterSettings { Encoding = new UTF8Encoding(false) };
            try
            {
                using (XmlWriter writer = XmlWriter.Create(body, settings))
                {
                    StartEnvelope(writer);
                    writer.WriteStartElement(call.LocalName + "Response", ServiceNamespace);
                    writer.WriteStartElement(call.LocalName + "Result", ServiceNamespace);
                    Answer(context, call.LocalName, call, writer);
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                    EndEnvelope(writer);
                }
            }
            catch (Exception ex)
            {
                body = new MemoryStream();
                using (XmlWriter writer = XmlWriter.Create(body, settings))
                {
                    StartEnvelope(writer);
                    writer.WriteStartElement("soap", "Fault", SoapNamespace);
                    writer.WriteElementString("faultcode", "soap:Server");
                    writer.WriteElementString("faultstring", ex.Message);
                    writer.WriteEndElement();
                    EndEnvelope(writer);
                }
                context.Response.StatusCode = 500;
            }
            context.Response.ContentType = "text/xml; charset=utf-8";
            context.Response.ContentLength64 = body.Length;
            body.WriteTo(context.Response.OutputStream);
        }

        /// <summary>
        /// The call's parameter of that name; null when it has none.
        /// </summary>
        protected static string Parameter(XmlElement call, string name)
        {
            foreach (XmlNode node in call.ChildNodes)
                if (node is XmlElement && node.LocalName == name) return node.InnerText;
            return null;
        }

        protected void WriteValue(XmlWriter writer, string name, object value)
        {
            writer.WriteStartElement(name, ServiceNamespace);
            if (value is DateTime)
                writer.WriteString(XmlConvert.ToString((DateTime)value, XmlDateTimeSerializationMode.Unspecified));
            else if (value is bool)
                writer.WriteString(XmlConvert.ToString((bool)value));
            else if (value is double)
                writer.WriteString(XmlConvert.ToString((double)value));
            else
                writer.WriteString(Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture));
            writer.WriteEndElement();
        }

        private static void StartEnvelope(XmlWriter writer)
        {
            writer.WriteStartDocument();
            writer.WriteStartElement("soap", "Envelope", SoapNamespace);
            writer.WriteAttributeString("xmlns", "xsi", null, "http://www.w3.org/2001/XMLSchema-instance");
            writer.WriteAttributeString("xmlns", "xsd", null, "http://www.w3.org/2001/XMLSchema");
            writer.WriteStartElement("soap", "Body", SoapNamespace);
        }

        private static void EndEnvelope(XmlWriter writer)
        {
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.WriteEndDocument();
        }
    }
}
