/*
 * Hosts one settings tab at a time inside the client panel and lets the user save it.
 * ShowSettingsTab finds the tab class by reflection, creates it and wires its change and save
 * events. It then fills the header, info panel and sync strip from the tab and language texts,
 * loads the tab's data and docks it. Change events enable the Save button, and saving goes through
 * the tab's own SaveSettings followed by a cache clear. The data exchange strip in the toolbar
 * saves pending edits before certain sync and upload actions. activeSettingsTab,
 * activeSettingsTabID, ReadOnly and _settingChangeGranted are shared by all of these paths.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Reflection;

using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.Languages;
using Quaretix.InShop.Designer.Codebooks;
using Quaretix.InShop.Designer.GUI.Components;
using Quaretix.InShop.Designer.GUI.Dialogs;
using Quaretix.InShop.Designer.Modules.Settings.SettingsControls;

namespace Quaretix.InShop.Designer.Modules.Settings
{
	[LocalisationAttribute(ControlName = "SettingsModuleControl")]
	public partial class ModuleControl : System.Windows.Forms.UserControl 
	{
		/// <summary>
		/// The tab currently shown; null before the first ShowSettingsTab. Several methods cast it
		/// straight to ISettingsInterface, so every tab placed here must implement that interface.
		/// </summary>
		private UserControl activeSettingsTab;
    private DataExchangeStrip strip;
    /// <summary>
    /// "infoPanel.Visible".Split(';') yields a one-element array; more property names can be added,
    /// separated by semicolons.
    /// </summary>
    string[] PropertiesToLoad;

    public ModuleControl() {      
      InitializeComponent();
      PropertiesToLoad = "infoPanel.Visible".Split(new char[] { ';' });

      // Runs while no tab is active, so the header subtitle starts empty; it also sets ReadOnly
      // from the access check.
      UpdateGUI();   
      strip = new DataExchangeStrip();
      toolStrip1.Items.Add(strip);
      DataExchangeStrip.SyncStructure ss = new DataExchangeStrip.SyncStructure();
      // Hooked before LoadStrips so pending edits can be saved before strip actions run.
      strip.BeforeAction += new EventHandler(BeforeAction);

      // Default sync setup for the "SETTINGS" type; ShowSettingsTab reloads the strip with the
      // same flags when a tab supplies its own sync type.
      ss.DownloadAll = true;
      ss.SyncType = "SETTINGS";
      ss.UploadAll = true;
      ss.UploadChanges = true;
      ss.DownloadChanges = false;
      ss.SyncEnabled = false;
      strip.Infrastructure = InstanceInfo.Infrastructure;
      strip.LoadStrips(ss);

      //infopanel
      infoPanel1.AutoHide = true;

      // When Infrastructure is null this flag stays false, and BeforeAction, SaveSettings and the
      // Save button handler all return early.
      if (InstanceInfo.Infrastructure != null) _settingChangeGranted = InstanceInfo.Infrastructure.IsAccessGranted("MANAGER.SETTING.CHANGE");
    }
    /// <summary>
    /// Saves first only when the sender is one of the three named strip buttons and Save is
    /// enabled, which means the tab reported unsaved changes.
    /// </summary>
    private void BeforeAction(object sender, EventArgs e) {
      if (!_settingChangeGranted) return;
      if (sender != null && sender is ToolStripButton && btnSaveChanges.Enabled)
        if (((sender as ToolStripButton).Name == "tsSync") || (sender as ToolStripButton).Name == "tsUploadAll" || (sender as ToolStripButton).Name == "tsUploadChanges")
          btnSaveChanges_Click(sender, e);
    }

    /// <summary>
    /// -1 means no tab is shown; ShowSettingsTab returns at once when asked for the ID already
    /// stored here.
    /// </summary>
    private int activeSettingsTabID = -1;

    /// <summary>
    /// Reloads the active tab's data, then restores its stored placement properties; any exception
    /// is logged rather than shown.
    /// </summary>
    public void LoadSettings() {
      try {
        if (activeSettingsTab != null && activeSettingsTab is ISettingsInterface) {
          ((ISettingsInterface)activeSettingsTab).LoadSettings();
          InstanceInfo.Infrastructure.FormPlacementManager.LoadProperties(activeSettingsTab, null, PropertiesToLoad);
        }
      } catch (Exception ex) {
        ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure);
      }
    }

    /// <summary>
    /// Saves only when permission is granted and the tab reports DataChanged, showing an error
    /// dialog if the save returns false. The button is disabled afterwards either way.
    /// </summary>
    public void SaveSettings() {
      if (!_settingChangeGranted) return;
      if (activeSettingsTab != null && ((ISettingsInterface)activeSettingsTab).DataChanged) {//uloz, jen pokud se data zmenila
        if (!((ISettingsInterface)activeSettingsTab).SaveSettings()) {//ulozeni dat neprojelo?
          StandardHTMLDialog.Show(InstanceInfo.Infrastructure.LanguageManager.GetString(1169), InstanceInfo.Infrastructure.LanguageManager.GetString(1168), MessageBoxButtons.OK);
        }
      }
      btnSaveChanges.Enabled = false;
    }    

    /// <summary>
    /// Stores the active tab's placement properties; called whenever the info panel's visibility
    /// changes.
    /// </summary>
    public void SaveUserSettings() {
      if (activeSettingsTab != null) InstanceInfo.Infrastructure.FormPlacementManager.SaveProperties(activeSettingsTab, null);
    }

		/// <summary>
    /// Updates texts and state of the GUI.
		/// </summary>
		private void UpdateGUI() {
			tpMain.Text         = InstanceInfo.Infrastructure.LanguageManager.GetString(1163);
			btnSaveChanges.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(1174);
			if (activeSettingsTab != null) 
        lblHeaderSubtitle.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(activeSettingsTab.Name + ".HeaderSubtitle");
			else
				lblHeaderSubtitle.Text = string.Empty;
			// Places the subtitle 25 px after the header caption; a caption 200 px wide puts it at
			// Left 225.
			lblHeaderSubtitle.Left = tpMain.TextWidth + 25;
			// Uses the same permission as _settingChangeGranted, but it is read again here on
			// every call.
			ReadOnly = !InstanceInfo.Infrastructure.IsAccessGranted("MANAGER.SETTING.CHANGE");
			if (ReadOnly) 
      btnSaveChanges.Enabled = false;
      ThemeColorManager.ThemeForm(this);
      toolTip1.SetToolTip(this.pbHistory, getText("pbHistory.ToolTip"));
      changeLogControl1.Infrastructure = InstanceInfo.Infrastructure; 
    }

    private string getText(string key) {
      return InstanceInfo.Infrastructure.LanguageManager.GetString(this, key);
    }

    /// <summary>
    /// Passed to each new tab. It also stops change events from enabling Save and skips the save
    /// prompt when switching tabs.
    /// </summary>
    public bool ReadOnly { get; set; }

		/// <summary>
    /// Shows the settings tab with the given identifier.
		/// </summary>
    public void ShowSettingsTab(int tabID) {
      if (activeSettingsTabID == tabID) return;
      Cursor.Current = Cursors.WaitCursor;

      try {
        Type type;

        #region ulozeni aktualniho user controlu
        // Before switching, a changed, writable tab triggers a Yes/No save prompt. The old tab is
        // disposed and the state reset whatever the answer, so No discards the edits.
        if (activeSettingsTab != null) {
          ISettingsInterface iSet = (ISettingsInterface)activeSettingsTab;
          if (iSet.DataChanged && !ReadOnly) {//ulozit nastaveni?
            if (StandardHTMLDialog.Show(InstanceInfo.Infrastructure.LanguageManager.GetString(1166), string.Format(InstanceInfo.Infrastructure.LanguageManager.GetString(1167), ((ISettingsInterface)activeSettingsTab).Description), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes) {
              if (!iSet.SaveSettings()) {//ulozeni dat neprojelo?
                StandardHTMLDialog.Show(InstanceInfo.Infrastructure.LanguageManager.GetString(1169), InstanceInfo.Infrastructure.LanguageManager.GetString(1168), MessageBoxButtons.OK);
              }
            }
          }

          activeSettingsTab.Dispose();
          activeSettingsTab = null;
          activeSettingsTabID = -1;
        }
        #endregion

        // An unknown ID throws into the catch below, leaving no tab active because the previous
        // one is already disposed.
        type = GetSettingsTabType(tabID);
        if (type == null) throw new Exception("Unknown SettingsTab identifier: " + tabID);
        // Needs a public parameterless constructor on the tab type.
        activeSettingsTab = (UserControl)Activator.CreateInstance(type);
        ISettingsInterface iSetting = (ISettingsInterface)activeSettingsTab;
        iSetting.ReadOnly = ReadOnly;

        // Hidden for every new tab; the tab receives pbHistory at the end through
        // StartGetIsHistory.
        pbHistory.Visible = false;
        #region speciality

        // The PayRules and Reservations IDs both map to GlobalSetSectionSettings, and this
        // property picks the inner section to show.
        if (tabID == (int)ESettingsTab.GlobalSetSectionSettings_PayRules && activeSettingsTab is Quaretix.InShop.Designer.Modules.Settings.SettingsControls.GlobalSetSectionSettings) {
          (activeSettingsTab as Quaretix.InShop.Designer.Modules.Settings.SettingsControls.GlobalSetSectionSettings).ShowSettingTab = Quaretix.InShop.Designer.Modules.Settings.SettingsControls.GlobalSetSectionSettings.EnumSettingTab.PayRules;
        } else if (tabID == (int)ESettingsTab.GlobalSetSectionSettings_Reservations && activeSettingsTab is Quaretix.InShop.Designer.Modules.Settings.SettingsControls.GlobalSetSectionSettings) {
          (activeSettingsTab as Quaretix.InShop.Designer.Modules.Settings.SettingsControls.GlobalSetSectionSettings).ShowSettingTab = Quaretix.InShop.Designer.Modules.Settings.SettingsControls.GlobalSetSectionSettings.EnumSettingTab.Reservations;
        }
        #endregion

        // Removing before adding keeps at most one subscription of this handler on the tab.
        if (activeSettingsTab is IReportsChanges) {
          ((IReportsChanges)activeSettingsTab).DataChangedEvent -= new DataChangedEventHandler(ModuleControl_DataChangedEvent);
          ((IReportsChanges)activeSettingsTab).DataChangedEvent += new DataChangedEventHandler(ModuleControl_DataChangedEvent);
        }

        // SaveTextEvent is wired only for SeoSettings, GlobalSetSectionSettings and its PayRules
        // ID, not for the Reservations ID.
        if (tabID == (int)ESettingsTab.SeoSettings && activeSettingsTab is Quaretix.InShop.Designer.Modules.Settings.SettingsControls.SeoSettings) {
          (activeSettingsTab as Quaretix.InShop.Designer.Modules.Settings.SettingsControls.SeoSettings).SaveTextEvent += new Quaretix.InShop.Designer.Modules.Settings.SettingsControls.SeoSettings.SaveTextEventHandler(ModuleControl_SaveTextEvent);
        }

        if (tabID == (int)ESettingsTab.GlobalSetSectionSettings && activeSettingsTab is Quaretix.InShop.Designer.Modules.Settings.SettingsControls.GlobalSetSectionSettings) {
          (activeSettingsTab as Quaretix.InShop.Designer.Modules.Settings.SettingsControls.GlobalSetSectionSettings).SaveTextEvent += new Quaretix.InShop.Designer.Modules.Settings.SettingsControls.GlobalSetSectionSettings.SaveTextEventHandler(ModuleControl_SaveTextEvent);
        }

        if (tabID == (int)ESettingsTab.GlobalSetSectionSettings_PayRules && activeSettingsTab is Quaretix.InShop.Designer.Modules.Settings.SettingsControls.GlobalSetSectionSettings) {
          (activeSettingsTab as Quaretix.InShop.Designer.Modules.Settings.SettingsControls.GlobalSetSectionSettings).SaveTextEvent += new Quaretix.InShop.Designer.Modules.Settings.SettingsControls.GlobalSetSectionSettings.SaveTextEventHandler(ModuleControl_SaveTextEvent);
        }

        #region toolstrip
        // The exchange strip is hidden only for the T2InfoSettings tab.
        strip.Visible = tabID != (int)ESettingsTab.T2InfoSettings;
        #endregion
        lblTabDesc.Text = iSetting.Description;
        pbImage.Image = iSetting.Image;
        string syncType = iSetting.SyncType;
        // With no sync type, the strip keeps the configuration from the previous tab or the
        // constructor.
        if (!string.IsNullOrEmpty(syncType)) {
          DataExchangeStrip.SyncStructure ss = new DataExchangeStrip.SyncStructure();
          ss.DownloadAll = true;
          ss.SyncType = syncType;
          ss.UploadAll = true;
          ss.UploadChanges = true;
          ss.DownloadChanges = false;
          ss.SyncEnabled = false;
          strip.Infrastructure = InstanceInfo.Infrastructure;
          strip.LoadStrips(ss);
        }

        activeSettingsTabID = tabID;
        activeSettingsTab.BackColor = Color.Transparent;
        activeSettingsTab.Dock = DockStyle.Fill;
        // The language key starts from the control's Name. For GlobalSetSectionSettings the inner
        // section is appended: a tab named "X" showing PayRules gives "X.PayRules.HeaderSubtitle"
        // and "X.PayRules.InfoText".
        string textKey = activeSettingsTab.Name;
        if (activeSettingsTab is Quaretix.InShop.Designer.Modules.Settings.SettingsControls.GlobalSetSectionSettings) {
          textKey += "." + ((activeSettingsTab as Quaretix.InShop.Designer.Modules.Settings.SettingsControls.GlobalSetSectionSettings).ShowSettingTab.ToString());
        }
        lblHeaderSubtitle.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(textKey + ".HeaderSubtitle");
        infoPanel1.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(textKey + ".InfoText");
        // The info panel is shown only when the language manager returns non-empty text for the
        // key.
        infoPanel1.Visible = (!string.IsNullOrEmpty(infoPanel1.Text));
        // Throws before the tab is added to the panel, so a failed load never becomes visible.
        if (!iSetting.LoadSettings()) throw new Exception("Unable to load settings for tab id: " + tabID);
        pnlClientArea.Controls.Add(activeSettingsTab);
        // Fill docking runs after the Top-docked description and spacer only when the tab is at
        // the front of the z-order, so it takes the space left below them.
        activeSettingsTab.BringToFront();
        activeSettingsTab.Visible = true;

        iSetting.StartGetIsHistory(pbHistory);
      } catch (Exception ex) {
          // Any failure while switching is shown as the full exception text.
          MessageBox.Show(ex.ToString());
      } finally {
        Cursor.Current = Cursors.Default;
        // Runs even after success, since a freshly loaded tab has no unsaved changes.
        btnSaveChanges.Enabled = false;
      }
    }

    /// <summary>
    /// Raised by tabs that save text themselves: saves the active tab, then clears the cache,
    /// logging any cache failure.
    /// </summary>
    private void ModuleControl_SaveTextEvent(object sender) {
      SaveSettings();
      try {
        InstanceInfo.Infrastructure.CacheManager.Clear();
      } catch (Exception ex) {
        ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure);
      }
    }

    /// <summary>
    /// Enabling Save is the only reaction to a change; nothing is saved here.
    /// </summary>
    private void ModuleControl_DataChangedEvent(object sender) {
      if (!ReadOnly)
        btnSaveChanges.Enabled = true;
    }

    /// <summary>
    /// Finds the class type by its tabId
    /// </summary>
    /// <param name="tabID">TabID to look for</param>
    /// <returns>Found type or null</returns>
    private Type GetSettingsTabType(int tabID) {
      // Scans the public, non-abstract types of this assembly that implement ISettingsInterface.
      // The PayRules and Reservations IDs return GlobalSetSectionSettings at once. Any other ID
      // returns the first type whose TabIDAttribute matches, or null when no type does.
      Type result = null;
      Type[] types = this.GetType().Assembly.GetTypes();
      foreach (Type type in types)
        if (type.IsPublic && !type.IsAbstract)
          if (type.GetInterface(typeof(ISettingsInterface).FullName) != null) {
            if (tabID == (int)ESettingsTab.GlobalSetSectionSettings_PayRules && type == typeof(Quaretix.InShop.Designer.Modules.Settings.SettingsControls.GlobalSetSectionSettings)) {
              return type;
            } else if (tabID == (int)ESettingsTab.GlobalSetSectionSettings_Reservations && type == typeof(Quaretix.InShop.Designer.Modules.Settings.SettingsControls.GlobalSetSectionSettings)) {
              return type;
            }
            object[] customattributes = type.GetCustomAttributes(typeof(TabIDAttribute), false);
            foreach (TabIDAttribute tabattribute in customattributes)
              if (tabattribute.TabID.CompareTo(tabID) == 0) return type;
          }
      return result;
    }

    /// <summary>
    /// Public counterparts of the change event, letting callers enable Save unless the control is
    /// read-only.
    /// </summary>
    public void SettingsOnTabChanged() {
      if (!ReadOnly)
        btnSaveChanges.Enabled = true;
		}

    public void SettingsOnTabNotChanged() {
      btnSaveChanges.Enabled = false;
		}

    #region pnlClientArea events

		#region Paint
		/// <summary>
		/// Fills the client area with a linear gradient whose colors and angle come from the
		/// theme's SectionClient element.
		/// </summary>
		private void pnlClientArea_Paint(object sender, System.Windows.Forms.PaintEventArgs e) {
			//Vytvar pozadi ramecku nastaveni
			ColorElementData colorData = GUI.Components.ThemeColorManager.GetColorElementData(GUI.Components.ColorElement.SectionClient);
			using (LinearGradientBrush brush = new LinearGradientBrush(pnlClientArea.ClientRectangle, colorData.FirstColor, colorData.SecondColor, colorData.GradientAngle))
				e.Graphics.FillRectangle(brush, pnlClientArea.ClientRectangle);
		}
		#endregion

		/// <summary>
		/// Needs an active tab and permission. If the tab refuses to save, the method returns with
		/// Save still enabled, and the tab shows its own message.
		/// </summary>
		private void btnSaveChanges_Click(object sender, System.EventArgs e) {
      if (activeSettingsTab == null) return;
      if (!_settingChangeGranted) return;
      Cursor.Current = Cursors.WaitCursor;      
      try {
        #region The save current settings
        ISettingsInterface iSet = (ISettingsInterface)activeSettingsTab;
        if (!iSet.SaveSettings()) {//tab odmitl ulozit
          //tab si vyvolal metodu StandardHTMLDialog.Show s informaci o ulozeni
          return;
        }
        #endregion

        // Disabled only after a successful save; a cache clear failure is logged but does not undo
        // the save.
        btnSaveChanges.Enabled = false;
        try {
          InstanceInfo.Infrastructure.CacheManager.Clear();
        } catch (Exception ex) {
          ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure);
        }
      } catch (UnauthorizedAccessException ex) {
        // When already running as admin or elevation is not allowed, only a warning is shown.
        // Otherwise the user may restart the application elevated, and this thread exits if the
        // restart succeeds.
        if (OSSecurity.IsAdmin() || !OSSecurity.RightsElevationAllowed) {
          StandardHTMLDialog.Show(InstanceInfo.Infrastructure.LanguageManager.GetString(EMessage.MC_Error), InstanceInfo.Infrastructure.LanguageManager.GetString(66) + "<BR><BR><BR>" + ex.Message, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        } else {
          DialogResult r = StandardHTMLDialog.Show(InstanceInfo.Infrastructure.LanguageManager.GetString(EMessage.MC_Error),
            InstanceInfo.Infrastructure.LanguageManager.GetString(3523) + "\n\n" +
            ex.Source + "\n" +ex.Message, MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
          if (r == DialogResult.Yes) {
            if (OSSecurity.RestartElevated(false, false)) {
              System.Windows.Forms.Application.ExitThread();
            }
          }
        }

      } catch (Exception ex) {
        // Any other save error is both shown and logged.
        StandardHTMLDialog.Show(InstanceInfo.Infrastructure.LanguageManager.GetString(EMessage.MC_Error), ex.Message, MessageBoxButtons.OK, MessageBoxIcon.Stop);
        ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure);
      } finally {
        Cursor.Current = Cursors.Default;
      }
    }

    #region panel image
    /// <summary>
    /// Horizontal gradient (angle 0) from a very light control color to transparent.
    /// </summary>
    private void pnlDescription_Paint(object sender, PaintEventArgs e) {
      //body
      using (LinearGradientBrush brush = new LinearGradientBrush(pnlDescription.ClientRectangle, ControlPaint.LightLight(SystemColors.ControlLight), Color.Transparent, 0F))
        e.Graphics.FillRectangle(brush, pnlDescription.ClientRectangle);
    }
    #endregion
    #endregion

    private void infoPanel1_VisibleChanged(object sender, EventArgs e) {
      SaveUserSettings();
    }

    private void pnlClientArea_SizeChanged(object sender, EventArgs e) {
    }

    /// <summary>
    /// Clicks arriving within 200 ms of the popup closing are ignored: a close at time t and a
    /// click at t+150 ms open nothing. A null log means no popup is shown.
    /// </summary>
    private async void pbHistory_Click(object sender, EventArgs e) {
      if (activeSettingsTab != null) {
        TimeSpan sinceClose = DateTime.Now - _changeLogClosed;
        if (sinceClose.TotalMilliseconds < 200) return;
        List<IChangeLogItem> log = await ((ISettingsInterface)activeSettingsTab).GetChangesLogAsync();
        if (log != null) {
          // The popup wraps the single designer-created changeLogControl1, whose Log is replaced
          // on each opening.
          GUI.Components.PKPopup popup = new GUI.Components.PKPopup(changeLogControl1);
          popup.Resizable = true;
          popup.Closed += new ToolStripDropDownClosedEventHandler(ChangeLogPopup_Closed);
          changeLogControl1.Log = log;
          popup.Show(pnlDescription);
        }
      }
    }


    /// <summary>
    /// Starts at MinValue so the first click always passes the 200 ms check.
    /// </summary>
    private DateTime _changeLogClosed = DateTime.MinValue;
    private void ChangeLogPopup_Closed(object sender, ToolStripDropDownClosedEventArgs e) {
      _changeLogClosed = DateTime.Now;
    }

    /// <summary>
    /// Set once in the constructor; guards every save path and the pre-action save.
    /// </summary>
    private bool _settingChangeGranted = false;
	}
}
