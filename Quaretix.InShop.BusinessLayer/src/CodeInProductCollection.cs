/*
 * Collects CodeInProduct objects and adds a filter plus a code lookup on top of the basic
 * collection. On a client that exchanges data and uploads to the server, loading is limited to
 * rows that match the configured IsNewAndNotSend constraint. A case-insensitive index by code is
 * built on the first FindByCode call, and from then on AddEx keeps it current and drops items
 * whose code is already indexed. SelectAddedAfter copies the members added after a given time into
 * a new manually filled collection.
 */
using System;
using Quaretix.InShop.BusinessLayer.DynSql;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.MicroCore;
using Collections = System.Collections.Generic;
namespace Quaretix.InShop.BusinessLayer
{
  public class CodeInProductCollection : BasicCollection
  {
		public CodeInProductCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner) : base(inpBussinessCore,inpName,Owner) { }
		public CodeInProductCollection(BusinessCore inpBussinessCore, string inpName) : base(inpBussinessCore, inpName) { }
    public CodeInProductCollection(BasicCollection inParentCollection) : base(inParentCollection) { }
    public CodeInProductCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList) : base(inpBussinessCore,objAttrsList) { }
    
    /// <summary>
    /// The extra filter applies only when all three hold: ForExchange is set, ServerMode is off and
    /// UploadToServer is on.
    /// </summary>
    protected override void AddBasicConditions() {
      base.AddBasicConditions();
      //pokud jsme na klientovi a jsme v exchange modu, musime se omezit jen na ty produkty, co jsou journalem oznaceny jako new 
      //a jeste nesly odeslany pres XMLExchange
      if (_BusinessCore.ForExchange && !_BusinessCore.ServerMode && _BusinessCore.UploadToServer) {
        AddFilterForNewCodes();
      }
    }

    private void AddFilterForNewCodes() {
      BusinessConfig.ConstraintDef constrDef = this._BusinessCore.Config.GetConstraint("IsNewAndNotSend");
      // A missing constraint is a configuration error and stops the load rather than returning
      // unfiltered rows.
      if (constrDef == null) throw new BusinessConfig.EConstraintMissing("Chyba konfigurace, constraint IsNewAndNotSenD nenalezen");

      // The same condition, constraint equal to true, goes into both the dynamic SQL and the view
      // filter so that they agree.
      WhereFilterValue filterVal = _DynamicSql.FilterRoot.AddFilterValue(constrDef);
      filterVal.CompareOperator = EnumCompareOperator.IsEqual;
      filterVal.Value = true;

      filterVal = ViewFilter.FilterRoot.AddFilterValue(constrDef);
      filterVal.CompareOperator = EnumCompareOperator.IsEqual;
      filterVal.Value = true;
    }

    #region Vlasntosti
    public CodeInProduct this[int index] { get { return (CodeInProduct)GetObject(index); } }
    #endregion

    /// <summary>
    /// Stays null until the first FindByCode; until then AddEx adds items with no duplicate check.
    /// </summary>
    Collections.Dictionary<string, CodeInProduct> _tableByCode = null;
    protected override void AddEx(BaseBusinessObject bo) {
      CodeInProduct cip = (CodeInProduct)bo;
      // Once the index exists, an item whose code is already present is silently skipped; for
      // example, "ab12" is not added when "AB12" is indexed.
      if (_tableByCode != null && _tableByCode.ContainsKey(cip.Code))
        return;
      base.AddEx(bo);
      if (_tableByCode != null) {
        _tableByCode.Add(cip.Code,cip);
      }
    }

    internal CodeInProduct FindByCode(string aCode) {
      if (_tableByCode == null) {
        // Case-insensitive under the current culture, so "Code1" and "CODE1" are one key.
        _tableByCode = new Collections.Dictionary<string, CodeInProduct>(StringComparer.CurrentCultureIgnoreCase);
        loadTable();
      }
      CodeInProduct retVal;
      // Returns null when the code is not indexed.
      _tableByCode.TryGetValue(aCode, out retVal);
      return retVal;
    }

    void loadTable() {
      for (int i = 0; i < Count; i++) {
        CodeInProduct cip = this[i];
        // If several items share a code, the one with the lowest index is the one kept.
        if (!_tableByCode.ContainsKey(cip.Code)) {
          _tableByCode.Add(cip.Code, cip);
        }
      }
    }

    public CodeInProductCollection SelectAddedAfter(System.DateTime date)
    {
      CodeInProductCollection newCol = new CodeInProductCollection(this._BusinessCore, "UnsentCodes");
      newCol.ManuallyFilled = true;
      for (int i = 0; i < Count; i++) {
        CodeInProduct cip = this[i];
        // Strictly later only: a code whose AddedOn equals date is left out.
        if (cip.AddedOn > date) newCol.Add(cip);
      }
      return newCol;
    }
  }


  public class CodeInProductCollectionForProduct : CodeInProductCollection
  {
    public CodeInProductCollectionForProduct(BusinessCore core, string inpName,Product owner) : base(core,inpName,owner) { }
    public CodeInProductCollectionForProduct(BasicCollection inParentCollection) : base(inParentCollection) { }
    public CodeInProductCollectionForProduct(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList) : base(inpBussinessCore,objAttrsList) { }
  }
}
