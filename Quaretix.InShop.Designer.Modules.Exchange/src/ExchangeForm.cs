/*
 * Hosts an ExchangeClientControl that fills the window, starts its core with the designer config
 * path, session id, warehouse index and exchange method, and releases the core on Dispose. The
 * infrastructure comes from the constructor, or from InstanceInfo when none is given. The title is
 * a localized format string, and the shop's web address is added when a connection section exists
 * for the current warehouse. A user close while an action runs triggers the control's cancel and
 * keeps the window open unless finishState is Fail.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Text;
using Quaretix.InShop.Designer.Codebooks;
using Quaretix.InShop.Designer.GUI.Components;
using Quaretix.InShop.DataExchange;
using System.IO;

namespace Quaretix.InShop.Designer.Modules.Exchange {
  public class ExchangeForm : System.Windows.Forms.Form {
    ExchangeClientControl exchangeClientControl;
    private const string WWW_ADDRESS = "WWWAddress";

    /// <summary>
    /// Copied into the control on every close attempt; only Fail lets a user close go ahead while
    /// an action is still running.
    /// </summary>
    public EnumFinishState finishState;

    public ExchangeForm()
      : this(Quaretix.InShop.DataExchange.EnumExchangeMethod.UNKNOWN) {
    }


    private DesignerInfrastructure _Infrastructure = null;

    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// Relies on the Infrastructure fallback, since no instance is stored here.
    /// </summary>
    public ExchangeForm(Quaretix.InShop.DataExchange.EnumExchangeMethod exchMethod) {
      this.Text = String.Format(Infrastructure.LanguageManager.GetString(1196), 0);

      InitializeComponent();
      CreateClientControl(exchMethod);
      ThemeColorManager.ThemeForm(this);

      string key = "Shop.Connection." + Infrastructure.WarehouseIndex.ToString();
      if(Infrastructure.ConfigManager.SectionExists(key)) {
        this.Text = this.Text + " - " + Infrastructure.ConfigManager.ReadValue(key, WWW_ADDRESS);
      }
    }

    public ExchangeForm(DesignerInfrastructure infrastructure)
      : this(infrastructure, EnumExchangeMethod.UNKNOWN) {
    }

    public ExchangeForm(DesignerInfrastructure infrastructure, EnumExchangeMethod exchMethod) {
      // Must be stored first, because the title, CreateClientControl and the config lookup below
      // all read Infrastructure.
      Infrastructure = infrastructure;
      this.Text = String.Format(Infrastructure.LanguageManager.GetString(1196), 0);

      InitializeComponent();
      CreateClientControl(exchMethod);
      ThemeColorManager.ThemeForm(this);

      string key = "Shop.Connection." + Infrastructure.WarehouseIndex.ToString();
      if(Infrastructure.ConfigManager.SectionExists(key)) {
        this.Text = this.Text + " - " + Infrastructure.ConfigManager.ReadValue(key, WWW_ADDRESS);
      }
    }

    public DesignerInfrastructure Infrastructure {
      get {
        // An explicitly set instance wins; setting null falls back to the shared InstanceInfo one.
        return ((_Infrastructure != null) ? _Infrastructure : InstanceInfo.Infrastructure);
      }
      set {
        _Infrastructure = value;
      }
    }

    private void CreateClientControl(EnumExchangeMethod exchMethod) {
      this.exchangeClientControl = new Quaretix.InShop.DataExchange.ExchangeClientControl();
      this.exchangeClientControl.Dock = DockStyle.Fill;
      this.Controls.Add(this.exchangeClientControl);
      // The control is in Controls before InitCore runs; the last InitCore argument is a caller
      // tag, in the same style as the one DeInitCore receives.
      string resourceFilePath = Path.Combine(Infrastructure.DesignerPaths.Config, "Config\\config.xml");
      this.exchangeClientControl.InitCore(resourceFilePath, Infrastructure.BusinessCore.UserSession.IDSession, Infrastructure.WarehouseIndex.ToString(), exchMethod, "ExchangeForm.CreateClientControl");
    }

    public Quaretix.InShop.DataExchange.ExchangeClientControl ExchangeClientControl {
      get {
        return this.exchangeClientControl;
      }
    }


    private void ExchangeForm_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e) {
      try {
        exchangeClientControl.finishState = this.finishState;


        if (e.CloseReason == System.Windows.Forms.CloseReason.UserClosing) {
          if(exchangeClientControl.ActionRunning) {
            exchangeClientControl.btnCancel_Click(EventArgs.Empty);
            // Cancel was requested above; unless the finish state is Fail the close is vetoed so
            // the running action can wind down.
            if(finishState != EnumFinishState.Fail) e.Cancel = true;
          }
        }
      } catch(Exception ex) {
        // Errors are logged and swallowed, so this handler then does not veto the close.
        ProtocolSender.Instance.LogException(ex, Infrastructure);
      }
    }

    protected override void Dispose(bool disposing) {
      // Runs whether or not disposing is true, so the client core is released on either path.
      if(exchangeClientControl != null) {
        exchangeClientControl.DeInitCore("ExchangeForm.Dispose");
      }
      if(disposing && components != null) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent() {
      this.SuspendLayout();
      // 
      // ExchangeForm
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(406, 361);
      this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
      this.Name = "ExchangeForm";
      this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
      this.WindowState = System.Windows.Forms.FormWindowState.Minimized;
      this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ExchangeForm_FormClosing);
      this.ResumeLayout(false);

    }
  }
}
