/*
 * Exposes calls that other modules make into the dashboard module. Suspend and Resume toggle a
 * static flag on InstanceInfo, and the other calls reach the current instance or the
 * infrastructure's SQL config.
 */
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.Modules.Actions;
using Quaretix.InShop.Designer.Modules.Menu;

namespace Quaretix.InShop.Designer.Modules.DashBoard
{
	/// <summary>
	/// Trida sluzici k volani metod modulu zvnejsku
	/// </summary>
	public class MethodInvoker:ModuleMethodInvoker
	{
		public void ContentTreeNodeSelected(TreeItemInfo treeItemInfo)
		{
			;
		}
		public void ActiveLanguageChanged(Language language)
		{
			if (InstanceInfo.Instance!=null)
			{
			}
		}
		public void CheckAgendsStatus()
		{
			// Unlike its neighbours, this call doesn't check Instance for null, so an instance
			// must already exist.
			InstanceInfo.Instance.CheckAgendsStatus();
		}
		public void Suspend()
		{
			InstanceInfo.Suspended=true;
		}
		public void Resume()
		{
			InstanceInfo.Suspended=false;
		}
		public void ReloadSQLConfig()
		{
			if(InstanceInfo.Infrastructure!=null)
				InstanceInfo.Infrastructure.SQLConfig.LoadConfig();		
		}
	}
}
