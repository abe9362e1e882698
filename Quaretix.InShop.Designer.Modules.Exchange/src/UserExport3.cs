/*
 * Runs the last page of an export wizard. It writes the export schema from the collected settings
 * into the local user folder, configures an embedded exchange client control and starts the export
 * asynchronously. When the client reports completion, the page swaps the client for a finish view
 * that shows the protocol and a result message, and resets the wizard buttons. IsFinished feeds
 * CanContinue and raises StateChanged. LoadConfig needs the control to sit on a WizzForm already,
 * because it casts ParentForm.
 */
using System;
using System.IO;
using System.Xml;
using System.Windows.Forms;

using Quaretix.InShop.DataExchange;
using Quaretix.InShop.DataTransfer;
using Quaretix.InShop.UserFilters;
using Quaretix.InShop.Designer;
using System.Collections.Generic;

namespace Quaretix.InShop.Designer.Modules.Exchange
{
  public class UserExport3 : System.Windows.Forms.UserControl, IWizzardItem
  {
    private ExportData wData = null;

    private Quaretix.InShop.DataExchange.ExchangeClientControl clientControl = new Quaretix.InShop.DataExchange.ExchangeClientControl();
    private ExportFinished finishControl = null;

    private bool _IsFinished = false;
    internal bool IsFinished
    {
      get { return _IsFinished; }
      // The event fires only on a real change, so setting true twice notifies listeners once.
      set
      {
        if (_IsFinished != value)
        {
          _IsFinished = value;
          if (StateChanged != null)
            StateChanged(this, EventArgs.Empty);
        }
      }
    }

    private System.ComponentModel.IContainer components = null;

    public UserExport3()
    {
      this.InitializeComponent();
      // The client fills the page, and its own cancel button is hidden because cancelling goes
      // through CancelAction.
      this.Controls.Add(clientControl);
      clientControl.VisibleCancelButton = false;
      clientControl.Dock = DockStyle.Fill;
    }

    #region IWizzardItem Members

    public event System.EventHandler StateChanged;

    public bool ValidateForm()
    {
      // The page has no inputs, so there is nothing to check.
      return true;
    }

    public bool CanContinue
    {
      get { return this.IsFinished; }
    }

    public void FillData()
    {
      return;
    }

    public WizardPagesList Pages {get; set;}

    #endregion

    public void LoadConfig(IExchangeData ExchangeData)
    {
      // Throws InvalidCastException if the data object is not ExportData.
      this.wData = (ExportData)ExchangeData;

      ((WizzForm)this.ParentForm).BackButton.Enabled = false;

      // získání adresáře, kde se budou ukládat dočasné soubory
      string localUserPath = InstanceInfo.Infrastructure.DesignerPaths.LocalUser;
      string xmlFile = System.IO.Path.Combine(localUserPath, "activeexport.xml");
      // The file is overwritten on every run. The same path is passed to the client as
      // ExportXmlSchema and reread below for the XSLT step.
      wData.ExportXmlSchema.Save(xmlFile);

      // nasetovani exportniho modulu
      this.clientControl.InitCore(System.IO.Path.Combine(InstanceInfo.Infrastructure.DesignerPaths.Config, @"Config\config.xml"), InstanceInfo.Infrastructure.BusinessCore.UserSession.IDSession, InstanceInfo.Infrastructure.WarehouseIndex.ToString(), "UserExport3.LoadConfig");
      this.clientControl.ExchangeMethod = EnumExchangeMethod.ONLYEXPORT;
      this.clientControl.ExchangeMode = (int)EnumExchangeMode.ALL;
      this.clientControl.ProtocolPath = Path.Combine(InstanceInfo.Infrastructure.DesignerPaths.LocalUser, "ExportProtocol.xml");
      this.clientControl.ExportXmlSchema = xmlFile;
      this.clientControl.ExchangeType = wData.ExportName;
      this.clientControl.DestDir = wData.DestDir;
      this.clientControl.WithFiles = wData.WithFiles;

      // The chosen language ID is used if one was selected; otherwise the business core's default
      // language is used.
      if (wData.SelectedLang)
      {
        this.clientControl.IDSelectedlanguage = wData.SelectedLangID;
      }
      else
      {
        this.clientControl.IDSelectedlanguage = InstanceInfo.Infrastructure.BusinessCore.GetDefaultLanguage().IDLanguage;
      }

      this.clientControl.Filter = wData.ExportFilter;
      this.clientControl.TxtExportAttrs.IdiomSeparator = wData.IdiomSeparator;
      this.clientControl.TxtExportAttrs.ColumnSeparator = wData.ColumnSeparator;
      // A null encoding leaves the client's existing encoding in place.
      if (wData.OutputEncoding != null) this.clientControl.TxtExportAttrs.OutputEncoding = wData.OutputEncoding;
      this.clientControl.TxtExportAttrs.ColumnLabelsEnabled = wData.ColumnLabelsEnabled;
      this.clientControl.ExportTypeFile = wData.ExportFile;
      this.clientControl.ExchangeMode = (int)EnumExchangeMode.ALL;

      // načítání a nastavení transformací
      if (wData.UseXsltTransform && !string.IsNullOrEmpty(wData.XsltTemplate))
      {
        string inputFileName = string.Empty;
        XmlDocument xml = new XmlDocument();

        xml.Load(xmlFile);
        XmlNode exchConfig = xml.SelectSingleNode("/*/*");

        if (exchConfig != null) inputFileName = exchConfig.Name + ".xml";

        // With no such child element, no transformation is added and the export runs
        // untransformed.
        if (!string.IsNullOrEmpty(inputFileName))
        {
          List<XsltExtensionObject> extObjs = new List<XsltExtensionObject>();
          XsltExtensionObject extObj;
          extObj = new XsltExtensionObject();
          extObj.ExtensionObject = new BaseXslExtension();
          // BaseXslExtension is registered under the "utils" namespace, so the template can call
          // it through that prefix.
          extObj.Namespace = @"utils";

          extObjs.Add(extObj);

          this.clientControl.XslTransformations.Add(
            new XslTransformationData("Transformace", "Transformace vyexportovaných dat", inputFileName, wData.XsltTemplate, inputFileName, null, extObjs.ToArray()));
        }
      }


      // The handler is attached before the run starts so completion is not missed. It is attached
      // again on every LoadConfig call.
      this.clientControl.OnCompletedAction += new ExchangeClientControl.CompletedAction(clientControl_OnCompletedAction);

      // zavolani exportniho nastaveni, keretmu nasetujeme vnejsi xml soubor.
      this.clientControl.RunActionAsync();
    }
    
    public bool CancelAction()
    {
      // After completion the client is removed from Controls, so cancelling then simply returns
      // true.
      if (this.Controls.Contains(clientControl))
      {
        clientControl.btnCancel_Click(EventArgs.Empty);
        // Returns whether the client has a cancel pending after the click.
        return clientControl.CancelPending;
      }
      else return true;
    }

    public void clientControl_OnCompletedAction(Quaretix.InShop.DataExchange.ResultData Args)
    {
      // The core is released first, then the finish view replaces the client, and IsFinished turns
      // CanContinue true.
      this.clientControl.DeInitCore("Exchange.UserExport3.clinetControl_OnCompletedAction");

      finishControl = new ExportFinished();
      this.Controls.Clear();
      this.Controls.Add(finishControl);
      finishControl.Dock = DockStyle.Fill;
      IsFinished = true;
      this.Refresh();

      finishControl.SetProtocol(Path.Combine(InstanceInfo.Infrastructure.DesignerPaths.LocalUser, "ExportProtocol.xml"));
      ((WizzForm)this.ParentForm).BackButton.Enabled = true;
      ((WizzForm)this.ParentForm).BackButton.Visible = true;

      ((WizzForm)this.ParentForm).NextButton.Visible = true;
      ((WizzForm)this.ParentForm).NextButton.Enabled = false;

      // Cancelled and Error show the same string 1727 plus the protocol. Any other state leaves
      // the result text unset.
      switch (Args.Result)
      {
        case EnumFinishState.Cancelled:
          finishControl.Result = InstanceInfo.Infrastructure.LanguageManager.GetString(1727);
          finishControl.ShowProtocol();
          break;

        case EnumFinishState.CompletedToLocalFile:
          // For example, DestDir "C:\out", ExchangeType "Prices" and an ExportTypeFile printing as
          // "CSV" give "C:\out\Prices.csv".
          this.FilePath = Path.Combine(this.clientControl.DestDir, this.clientControl.ExchangeType + "." + this.clientControl.ExportTypeFile.ToString().ToLower());
          finishControl.Result = string.Format(InstanceInfo.Infrastructure.LanguageManager.GetString(1725), this.FilePath);

          ((WizzForm)this.ParentForm).OpenFileLocButton.Visible = true;

          ((WizzForm)this.ParentForm).BackButton.Visible = false;
          ((WizzForm)this.ParentForm).NextButton.Visible = false;
          break;

        case EnumFinishState.Error:
          finishControl.Result = InstanceInfo.Infrastructure.LanguageManager.GetString(1727);
          finishControl.ShowProtocol();
          break;
      }
    }

    /// <summary>
    /// Set only when the export completed to a local file.
    /// </summary>
    public string FilePath { get; set; }

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
      if( disposing && this.components != null )
      {
        this.components.Dispose();
      }
      base.Dispose( disposing );
    }

    private void InitializeComponent()
    {
      this.SuspendLayout();
      // 
      // UserExport3
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Name = "UserExport3";
      this.Size = new System.Drawing.Size(336, 274);
      this.ResumeLayout(false);

    }
  }
}
