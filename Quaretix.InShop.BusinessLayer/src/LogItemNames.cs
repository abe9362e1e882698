namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// Kinds of error log items (the severity number passed to BusinessCore.LogError).
	/// </summary>
	public enum LogItemNames
	{
		UTASK = 1
	}
}
