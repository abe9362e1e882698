/*
 * Copies the downloaded XML file for each child node of the exchange configuration from the local
 * input directory to the configured copy directory. Load sizes the action by the number of child
 * nodes. ProcessAction opens one sub-step per node with RunNext, copies with overwrite, and closes
 * the sub-step with RunFinishSubAction. An empty destination setting ends with WARNING before
 * anything is copied. The first failed copy records Error with its details and ends with WARNING,
 * so later nodes are not copied.
 */
using Quaretix.InShop.DataConnectors;
using Quaretix.InShop.DataTransfer;
using Quaretix.InShop.Misc.General;
using Quaretix.InShop.Misc.Xml;
using System;
using System.Data.OleDb;
using System.IO;
using System.IO.Win32;
using System.Windows.Forms;
using System.Xml;

namespace Quaretix.InShop.DataExchange
{
  class CopyDownloadedFilesAction : BaseExchangeAction
  {
    protected UserData _UserData;
    private ExchangeConfig _ExchCfg;

    public CopyDownloadedFilesAction(UserData userData, ExchangeConfig exchCfg)
    {
      _UserData = userData;
      _ExchCfg = exchCfg;
    }

    protected override void Load()
    {
      _Count = _ExchCfg.Configuration.ChildNodes.Count;
      base.Load();
    }

    protected override EnumFinishState ProcessAction()
    {
      // Není třeba nic dělat
      if (string.IsNullOrEmpty(_UserData.CopyDownloadedXMLsDestDir))
      {
        RunFinishSubAction(EnumFinishState.WARNING);
        return EnumFinishState.WARNING;
      }

      if (!DirectoryFunctions.Exists(_UserData.CopyDownloadedXMLsDestDir, _UserData.AllowLongPathNames))
        DirectoryFunctions.CreateDirectory(_UserData.CopyDownloadedXMLsDestDir, _UserData.AllowLongPathNames);

      int nodeCounter = 0;
      foreach (XmlNode node in _ExchCfg.Configuration.ChildNodes)
      {
        nodeCounter++;
        // Takes the name from the IMPORTFile attribute, or the node name if it is absent, and
        // forces the extension to .xml; for example, Goods.csv becomes Goods.xml.
        string destXmlFile = (string)node.GetAttributeValue("IMPORTFile", typeof(string), node.Name);
        destXmlFile = Path.GetFileNameWithoutExtension(destXmlFile) + ".xml";

        string src = Path.Combine(_UserData.LocalInDir, destXmlFile);
        string dst = Path.Combine(_UserData.CopyDownloadedXMLsDestDir, destXmlFile);
        long fileSize = FileFunctions.FileSize(src, _UserData.AllowLongPathNames);
        // Sizes the sub-step by the source file's byte length, which matches the Progress call
        // made after the copy.
        RunNext(destXmlFile, fileSize, true, EnumFinishState.OK, out _Cancel);
        if (Cancel)
        {
          Progress(0, string.Empty, out _Cancel);
          return EnumFinishState.CANCEL;
        }

        try
        {
          FileFunctions.Copy(src, dst, true, _UserData.AllowLongPathNames);
        }
        catch (Exception ex)
        {
          Progress(100, string.Empty, out _Cancel);
          RunFinishSubAction(EnumFinishState.WARNING);
          Error = new Exception("File copy failed.", ex);
          Error.Data.Add("node.Name", node.Name);
          Error.Data.Add("Node.Count", _ExchCfg.Configuration.ChildNodes.Count.ToString());
          Error.Data.Add("NodeCounter", nodeCounter.ToString());
          Error.Data.Add("FileName", destXmlFile);
          Error.Data.Add("Source", src);
          Error.Data.Add("Destination", dst);
          Error.Data.Add("FileSize", fileSize.ToString());
          Error.Data.Add("AllowLongPathNames", _UserData.AllowLongPathNames);
          return EnumFinishState.WARNING;
        }
        Progress(fileSize, string.Empty, out _Cancel);

        RunFinishSubAction(EnumFinishState.OK);
      }

      // With no child nodes the loop never reports progress, so this reports 100 once.
      if (_ExchCfg.Configuration.ChildNodes.Count <= 0)
        Progress(100, String.Empty, out _Cancel);

      return EnumFinishState.OK;
    }
  }
}
