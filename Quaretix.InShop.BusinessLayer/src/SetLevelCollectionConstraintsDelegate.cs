namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// Lets a caller of Level.GetChildLevels add its own constraints to the child level collection;
	/// returns the collection to use.
	/// </summary>
	public delegate LevelCollection SetLevelCollectionConstraintsDelegate(LevelCollection levels, bool showhidden, bool showempty, string wherecond, string levelordering);
}
