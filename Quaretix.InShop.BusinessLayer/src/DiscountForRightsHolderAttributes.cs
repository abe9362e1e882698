/*
 * Row of three integer IDs, each starting at int.MinValue; IDRow is the primary key that
 * SetPrimaryKey writes and GetPrimaryKey reads.
 */
using Quaretix.InShop.MicroCore;

public class DiscountForRightsHolderAttributes : BaseAttributes
{
	public int IDRow = int.MinValue;
	public int IDRightsHolder = int.MinValue;
	public int IDDiscount = int.MinValue;

	public DiscountForRightsHolderAttributes()
		: base()
	{
	}
	public override void SetPrimaryKey(int Value)
	{
		IDRow = Value;
	}
	public override int GetPrimaryKey()
	{
		return IDRow;
	}
}
