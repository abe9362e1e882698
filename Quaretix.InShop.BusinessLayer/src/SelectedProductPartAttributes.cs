using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Popisuje jednu verzi vybraného zboí.
    /// </summary>
    [System.Serializable]
    public class SelectedProductPartAttributes : BaseAttributes
    {	
		public override int GetPrimaryKey() { return IDSelectedItem;} 
		public override void SetPrimaryKey(int Value) { IDSelectedItem = Value;}

		// pojisteni, ze prvni idVersion bude hodnota kterou nestandardne neni mozne zadat
		public int		IDSelectedItem = Product.DEFAULT_NUMBER_VALUE;

		/// <summary>
		/// Ordered quantity; fractional values are possible.
		/// </summary>
		public double	Count = 1; 

    }
}
