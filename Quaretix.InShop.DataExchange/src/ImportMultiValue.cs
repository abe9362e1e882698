using System;

namespace Quaretix.InShop.DataExchange
{
  public class EUniqueIDMissing : System.Exception
  {
    public EUniqueIDMissing()
    { }
  }

  /// <summary>
  /// exception při načítání prázdné hodnoty
  /// </summary>
  public class ESkipEmptyValue : System.Exception
  {
    public ESkipEmptyValue()
    { }
  }

  /// <summary>
  /// Třída pro vazbu vazbu mezi hodnotou selektoru a XML prvkem importu a indexu defaultního CSV
  /// </summary>
  public class Bind
  {
    public System.Xml.XmlNode Node;
    public CSVNode ParentNode;
    public String XmlName;
    public int ListIndex;
    public bool IsRefer = false;

    public Bind(System.Xml.XmlNode node, int index)
    {
      Node = node;
      ListIndex = index;
    }

    /// <summary>
    /// Vrací index v listu Values selektoru.
    /// Pokud je selektor Normal je to přímo ListIndex, při CrossTab
    /// se dívá na CollectionIndex. Starý mechanismus je překladová
    /// tabulka v Selector.XMLIndexes = array(int32) . Toto řeší tahle metoda.
    /// </summary>
    /// <param name="collectionIndex"></param>
    /// <returns></returns>
    public virtual int getListIndex(int collectionIndex)
    {
      return ListIndex;
    }
  }

  /// <summary>
  /// Třída pro vazbu mezi hodnotou selektoru a guidem
  /// a XML prvkem importu a indexu defaultního CSV
  /// </summary>
  public class MultiBind : Bind
  {
    //Pro selektor ktery ma Number of Values > 1
    public int[] ListIndexes;

    /// <summary>
    /// The base ListIndex is the first index, or -1 when indexes is null or empty.
    /// </summary>
    public MultiBind(System.Xml.XmlNode node, int[] indexes) : base(node, (indexes!= null && indexes.Length > 0) ? indexes[0]:-1)
    {
      Node = node;
      ListIndexes = indexes;
    }

    public override int getListIndex(int collectionIndex)
    {
      // A null ListIndexes makes the Length check throw a NullReferenceException, not
      // IndexOutOfRange.
      if (collectionIndex >= 0 && collectionIndex < ListIndexes.Length)
      {
        return ListIndexes[collectionIndex];
      }
      else
        throw new IndexOutOfRangeException(); 
    }
  }
}
