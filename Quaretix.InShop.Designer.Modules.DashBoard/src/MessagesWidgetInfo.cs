/*
 * Supplies the messages widget for the dashboard, placed top right, with no icon and no caption
 * bar. The widget control is created on first access and rebuilt if it has been disposed. Data
 * loading and dashboard visibility changes are handed on to that control.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Quaretix.InShop.Designer.Modules.DashBoard 
{
	internal class MessagesWidgetInfo : IDashBoardWidget
	{
		#region Private members

		private MessagesWidgetControl		_widgetInstance; 

		#endregion

		public Control WidgetInstance
		{
			get
			{
				// A disposed control can't be shown again, so a fresh control replaces it on the
				// next access.
				if ((_widgetInstance == null)||(_widgetInstance.IsDisposed)) 
					_widgetInstance=new MessagesWidgetControl();
				return _widgetInstance;
			}
		}

		public WidgetPosition Position
		{
			get 
			{
				return WidgetPosition.TopRight;
			}
		}

		public Image MainIcon
		{
			get 
			{
		    	return null;
			}
		}

		public void Refresh()
		{
			;
		}

		#region IWidgetControl Members

		public string Name
		{
			get
			{
				return "MessagesWidget";
			}
		}

		public void LoadData()
		{
			(WidgetInstance as IDashBoardWidgetControl).LoadData();
		}

		#endregion

		public bool CaptionBarEnabled
		{
			get
			{
				return false;
			}
		}

		public void TitleClicked()
		{
			;
		}

		public void DashboardVisibilityChanged(bool value)
		{
			// Tests the field rather than the property, so a visibility change never creates a
			// control that doesn't exist yet.
			if ((_widgetInstance != null) && !_widgetInstance.IsDisposed)
				(WidgetInstance as MessagesWidgetControl).DashboardVisibilityChanged(value);
		}
	}
}
