/*
 * Describes an orders widget to the dashboard through IDashBoardWidgetEx: the name, position and
 * icons are fixed values or resources, while data loading, title clicks, right-icon clicks and the
 * right icon's enabled state go to one lazily created OrdersWidgetControl.
 */
using System.Drawing;
using System.Windows.Forms;
using Quaretix.InShop.Designer.Modules.DashBoard.Properties;

namespace Quaretix.InShop.Designer.Modules.DashBoard {
  internal class OrdersWidgetInfo : IDashBoardWidgetEx {
    /// <summary>
    /// Created on first access through WidgetInstance and replaced once disposed; it is read
    /// directly only where creating it must be avoided.
    /// </summary>
    private OrdersWidgetControl _WidgetInstance;

    public Control WidgetInstance {
      get {
        if (_WidgetInstance == null || _WidgetInstance.IsDisposed)
          _WidgetInstance = new OrdersWidgetControl();
        return _WidgetInstance;
      }
    }

    public Image MainIcon {
      get {
        return Resources.cart_on_globe_48x48;
      }
    }

    public WidgetPosition Position {
      get {
        return WidgetPosition.Right;
      }
    }

    public void Refresh() {
    }

    public string Name {
      get {
        return "OrdersWidget";
      }
    }

    public void LoadData() {
      (this.WidgetInstance as OrdersWidgetControl).LoadData();
    }

    public bool CaptionBarEnabled {
      get {
        return true;
      }
    }

    public void TitleClicked() {
      (this.WidgetInstance as OrdersWidgetControl).TitleClicked();
    }

    public void DashboardVisibilityChanged(bool value) {
      // Checks the field rather than the property so that a visibility change never creates a
      // control; the change reaches only a live instance.
      if (_WidgetInstance != null && !_WidgetInstance.IsDisposed)
        (this.WidgetInstance as BasicWidgetControl).DashboardVisibilityChanged(value);
    }

    public Image RightIcon {
      get {
        return Resources.globe_search_24x24;
      }
    }

    public bool RightIconEnabled {
      get {
        // Reading this through WidgetInstance creates the control if none is alive.
        return (this.WidgetInstance as OrdersWidgetControl).getTitleRightIconEnabled();
      }
    }

    public void RightIconClicked() {
      (this.WidgetInstance as OrdersWidgetControl).TitleRightIconClicked();
    }

    public string RightIconToolTip {
      get {
        return InstanceInfo.Infrastructure.LanguageManager.GetString("OrdersWidget.RightIcon.ToolTip");
      }
    }

    public bool SettingEnabled {
      get {
        return false;
      }
    }

    public void SettingClicked() {
    }

    public void SettingChanged() {
    }
  }
}
