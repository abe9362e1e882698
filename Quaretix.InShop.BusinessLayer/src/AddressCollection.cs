using Quaretix.InShop.MicroCore;
using Quaretix.InShop.MicroCore.Catalogue.Prices;


namespace Quaretix.InShop.BusinessLayer
{
  /**
	* <summary>
	* Kolekce adres definovanych v obchode
	* </summary>
	*/
  public class AddressCollection : BasicCollection
  {

    public AddressCollection(BusinessCore inpBussinessCore, string inpName)
      : base(inpBussinessCore, inpName)
    {
    }

    /// <summary>
    /// Returns the currency module, not an address module.
    /// </summary>
    internal override BaseModule Get_Module()
    {
      return _BusinessCore.MicroCore.Catalogue.Prices.Currency;
    }

    public Address this[int index]
    {
      get
      {
        return (Address)GetObject(index);
      }
    }

  }
}
