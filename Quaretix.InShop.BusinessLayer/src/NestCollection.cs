/*
 * A collection of nests created under the fixed name "NestCollection".
 */
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.BusinessLayer.BusinessConfig;

namespace Quaretix.InShop.BusinessLayer
{
	public class NestCollection:BasicCollection
	{
		public NestCollection(BusinessCore core):base(core,"NestCollection")
		{
		}
    }
}
