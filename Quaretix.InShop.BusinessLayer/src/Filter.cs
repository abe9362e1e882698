/*
 * Holds a reusable set of query conditions: main, parameter and optional inner filter roots,
 * ordering and selected fields. Copy fills it from a DynSql, and ApplyFilter later merges its
 * conditions into a collection's query. ClearConditions empties everything in place so the same
 * instance can be filled again.
 */
using Quaretix.InShop.BusinessLayer.DynSql;

namespace Quaretix.InShop.BusinessLayer
{
  public class Filter
  {
    private bool _ForCurrentLang;
    private OrderingSet _Ordering;
    private FilterRoot _FilterRoot;
    private FilterRoot _InnerFilterRoot;
    private FilterRoot _ParamFilterRoot;
    private SelectedFields _SelectedFields;
    private int _RandomCount = 0;

    /// <summary>
    /// This form starts with an empty parameter root, so ApplyFilter finds no parameter conditions
    /// until some are added.
    /// </summary>
    internal Filter(OrderingSet Ordering, FilterRoot inFilterRoot, SelectedFields inSelectedFields)
    {
      _Ordering = Ordering;
      _FilterRoot = inFilterRoot;
      _ParamFilterRoot = new FilterRoot();
      _SelectedFields = inSelectedFields;
    }

    /// <summary>
    /// The parameter root is taken as given, and ApplyFilter skips it when it is null.
    /// </summary>
    internal Filter(OrderingSet Ordering, FilterRoot inFilterRoot, FilterRoot inParamFilterRoot, SelectedFields inSelectedFields)
    {
      _Ordering = Ordering;
      _FilterRoot = inFilterRoot;
      _ParamFilterRoot = inParamFilterRoot;
      _SelectedFields = inSelectedFields;
    }

    /// <summary>
    /// InnerFilterRoot is optional.
    /// </summary>
    public void ClearConditions()
    {
      FilterRoot.ChildItems.Clear();
      // The main root also loses its Parametres, and each root's operator goes back to None.
      FilterRoot.Parametres = null;
      FilterRoot.EnumOperator = EnumBindOperator.None;
      ParamFilterRoot.ChildItems.Clear();
      ParamFilterRoot.EnumOperator = EnumBindOperator.None;
      if (InnerFilterRoot != null)
      {
        InnerFilterRoot.ChildItems.Clear();
        InnerFilterRoot.EnumOperator = EnumBindOperator.None;
      }
      Ordering.Clear();
      SelectedFields.Clear();
      ForCurrentLang = false;
    }

    /// <summary>
    /// Restricts the collection's query by this filter: its conditions and parameter conditions
    /// are added as one more group of each root (so both the collection's own and these hold).
    /// </summary>
    public void ApplyFilter(BasicCollection collection, BusinessCore core)
    {
      DynSql.DynSql sql = collection.DynamicSql;
      // Empty roots are skipped, so applying a cleared filter adds no empty And group to the
      // collection's query.
      if (_FilterRoot != null && _FilterRoot.ChildItems.Count > 0)
        _FilterRoot.CopyChildrenTo(sql.FilterRoot.AddFilterOperator(EnumBindOperator.And));
      if (_ParamFilterRoot != null && _ParamFilterRoot.ChildItems.Count > 0)
        _ParamFilterRoot.CopyChildrenTo(sql.ParamsFilterRoot.AddFilterOperator(EnumBindOperator.And));
    }

    /// <summary>
    /// Replaces each part with the result of the matching query part's Copy, and an absent inner
    /// root stays null. RandomCount and SqlParameters keep their current values.
    /// </summary>
    public void Copy(DynSql.DynSql DynamicSql)
    {
      _Ordering = DynamicSql.Ordering.Copy();
      _FilterRoot = DynamicSql.FilterRoot.Copy();
      _InnerFilterRoot = DynamicSql.InnerFilterRoot?.Copy();
      _ParamFilterRoot = DynamicSql.ParamsFilterRoot.Copy();
      _SelectedFields = DynamicSql.SelectedFields.Copy();
      _ForCurrentLang = DynamicSql.ForCurrentLang;
    }

    public bool ForCurrentLang
    {
      get
      {
        return _ForCurrentLang;
      }
      set
      {
        _ForCurrentLang = value;
      }
    }

    public OrderingSet Ordering
    {
      get
      {
        return _Ordering;
      }
    }

    public FilterRoot FilterRoot
    {
      get
      {
        return _FilterRoot;
      }
    }

    public FilterRoot InnerFilterRoot
    {
			get
			{
        return _InnerFilterRoot;
      }
		}

    /// <summary>
    /// Creates the inner root on demand. Until then it is null, which ClearConditions and Copy both
    /// allow for.
    /// </summary>
    public void EnsureInnerFilterRoot()
    {
      if (_InnerFilterRoot == null)
				_InnerFilterRoot = new FilterRoot();
    }

    public FilterRoot ParamFilterRoot
    {
      get
      {
        return _ParamFilterRoot;
      }
    }

    public int RandomCount
    {
      get
      {
        return _RandomCount;
      }
      set
      {
        _RandomCount = value;
      }
    }

    public SelectedFields SelectedFields
    {
      get
      {
        return _SelectedFields;
      }
    }

    public SqlParameters SqlParameters
		{
			get;
			set;
		}
  }
}
