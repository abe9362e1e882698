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
    /// Returns the address module, the one Address uses.
    /// </summary>
    internal override BaseModule Get_Module()
    {
      return _BusinessCore.MicroCore.Users.Subjects.Address;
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
