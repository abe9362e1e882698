/*
 * Holds the fields of one delivery method attached to an order: postage and packing prices and VAT
 * rates, delivery state, point details, and links to the order and the delivery method. The
 * primary-key overrides read and write IDOrderDeliveryMethod.
 */
using System;

using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
  public class OrderDeliveryMethodAttributes : ISObjectBaseAttributes
  {
    public override void SetPrimaryKey( Int32 Value) { IDOrderDeliveryMethod = Value; } 
    public override Int32 GetPrimaryKey() { return IDOrderDeliveryMethod;} 

    /// <summary>
    /// Int32.MinValue marks a number that is not yet set.
    /// </summary>
    public Int32 IDOrderDeliveryMethod = Int32.MinValue;
    public String NameForCust = String.Empty;
    public String NameForMerch = String.Empty;
    /// <summary>
    /// The Double fields use the same marker, Int32.MinValue converted to -2147483648.0, so an
    /// unset value must be checked against that rather than 0.
    /// </summary>
    public Double PostageVATRate = Int32.MinValue;
    public Double PackingVATRate = Int32.MinValue;
    public Double PostagePrice = Int32.MinValue;
    public Double PostagePriceWithVAT = Int32.MinValue;
    public Double PackingPrice = Int32.MinValue;
    public Double PackingPriceWithVAT = Int32.MinValue;
    public Double SumPrice = Int32.MinValue;
    public Double SumPriceWithVAT = Int32.MinValue;
    public Int16 DeliveryState = 1;
    public String PackagesInfo = String.Empty;
    public Boolean OriginallyConfirmedByCustomer = true;
    public Boolean DeliveryCancelled = false;
    public Int32 IDOrder = Int32.MinValue;
    public Int32 IDDeliveryMethod = Int32.MinValue;
    public String ShippingCode = String.Empty;
    public String IDDeliveryPoint = String.Empty;
    public String DeliveryPointName = String.Empty;
    public String DeliveryDetails = String.Empty;
    public String DeliveryOption = String.Empty;

    public OrderDeliveryMethodAttributes() : base() 
    { }
  }
}
