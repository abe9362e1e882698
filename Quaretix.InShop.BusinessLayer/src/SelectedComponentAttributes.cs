/*
 * Empty subclass that adds nothing to SelectedProductPartAttributes.
 */
namespace Quaretix.InShop.BusinessLayer
{
	public class SelectedComponentAttributes : SelectedProductPartAttributes
	{
		public SelectedComponentAttributes()
		{

		}
	}
}
