using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Xsl;
using Quaretix.InShop.DataTransfer;

namespace Quaretix.InShop.DataExchange
{
    /// <summary>
    /// Runs XSL transformations one after another: each reads its input file (relative names
    /// under XslInputDir), transforms it with its template (under XslTransformationTemplatesDir)
    /// and its parameters and extension objects, and writes its output file (under XslOutputDir).
    /// The templates also get the parameter DateFrom (the date the exported changes start at).
    /// BeforeTransformation may cancel the run before a transformation; AfterTransformation
    /// gives each one's result. The first failure stops the run with Error set.
    /// </summary>
    internal class XslTransformWorker
    {
        public event BeforeTransformationDelegate BeforeTransformation;
        public event AfterTransformationDelegate AfterTransformation;

        public bool AllowLongPathNames { get; set; }
        public string XslInputDir { get; set; }
        public string XslTransformationTemplatesDir { get; set; }
        public string XslOutputDir { get; set; }
        public DateTime DateFrom { get; set; } = DateTime.MinValue;
        public Exception Error { get; private set; }
        public List<string> Messages { get; } = new List<string>();

        public EnumFinishState ProcessTransformations(XslTransformationList transformations)
        {
            foreach (XslTransformationData transformation in transformations)
            {
                BeforeTransformationEventArgs before = new BeforeTransformationEventArgs();
                before.TransformationName = transformation.Name;
                if (BeforeTransformation != null)
                    BeforeTransformation(this, before);
                if (before.Cancel)
                    return EnumFinishState.CANCELLED;

                EnumFinishState state = Transform(transformation);

                AfterTransformationEventArgs after = new AfterTransformationEventArgs();
                after.Result = state;
                if (AfterTransformation != null)
                    AfterTransformation(this, after);
                if (state != EnumFinishState.SUCCESS)
                    return state;
            }
            return EnumFinishState.SUCCESS;
        }

        private EnumFinishState Transform(XslTransformationData transformation)
        {
            try
            {
                string input = Resolve(XslInputDir, transformation.InputFile);
                string template = Resolve(XslTransformationTemplatesDir, transformation.TransformationTemplate);
                string output = Resolve(XslOutputDir, transformation.OutputFile);

                XslCompiledTransform xslt = new XslCompiledTransform();
                xslt.Load(template, XsltSettings.TrustedXslt, new XmlUrlResolver());

                XsltArgumentList arguments = new XsltArgumentList();
                if (DateFrom != DateTime.MinValue)
                    arguments.AddParam("DateFrom", string.Empty, XmlConvert.ToString(DateFrom, XmlDateTimeSerializationMode.Unspecified));
                if (transformation.TemplateParams != null)
                {
                    foreach (XsltParam param in transformation.TemplateParams)
                    {
                        arguments.RemoveParam(param.Name, param.Namespace ?? string.Empty);
                        arguments.AddParam(param.Name, param.Namespace ?? string.Empty, param.Value);
                    }
                }
                if (transformation.ExtensionObjects != null)
                {
                    foreach (XsltExtensionObject extension in transformation.ExtensionObjects)
                        arguments.AddExtensionObject(extension.Namespace, extension.ExtensionObject);
                }

                string outputDir = Path.GetDirectoryName(Path.GetFullPath(output));
                if (!Directory.Exists(outputDir))
                    Directory.CreateDirectory(outputDir);
                // the input is read whole before the output is opened: both may be the one file
                // (the export wizard transforms LANGUAGE.xml into LANGUAGE.xml)
                XPathDocument document;
                using (XmlReader reader = XmlReader.Create(input))
                    document = new XPathDocument(reader);
                using (XmlWriter writer = XmlWriter.Create(output, xslt.OutputSettings))
                {
                    xslt.Transform(document, arguments, writer);
                }
                Messages.Add(string.Format("{0}: {1} -> {2}", transformation.Name, input, output));
                return EnumFinishState.SUCCESS;
            }
            catch (Exception ex)
            {
                Error = ex;
                Messages.Add(string.Format("{0}: {1}", transformation.Name, ex.Message));
                return EnumFinishState.ABORT;
            }
        }

        private static string Resolve(string dir, string file)
        {
            if (string.IsNullOrEmpty(dir) || Path.IsPathRooted(file))
                return file;
            return Path.Combine(dir, file);
        }
    }
}
