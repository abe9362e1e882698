/*
 * Bundles attributes with an ObjectData; the parameterless constructor passes a capacity of zero.
 */
namespace Quaretix.InShop.MicroCore
{
	public class BaseData
	{
		public BaseAttributes Attributes;
		public ObjectData Data;

		public BaseData()
			: this(0)
		{
		}

		public bool IsChangeObject = true;

		public int IDLanguage = -1;

		public BaseData(int Capacty)
		{
			Data = new ObjectData(Capacty);
		}
	}
}
