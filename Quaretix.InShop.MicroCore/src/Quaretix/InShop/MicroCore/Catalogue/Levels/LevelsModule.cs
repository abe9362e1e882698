/*
 * Groups the level modules, building LevelModule from the MicroCoreModule it is given.
 */
namespace Quaretix.InShop.MicroCore.Catalogue.Levels
{
	public class LevelsModule
	{
		public LevelsModule(MicroCoreModule inMicroCoreModule)
		{
			Level = new LevelModule(inMicroCoreModule);
		}

		public LevelModule Level { get; private set; }
	}
}
