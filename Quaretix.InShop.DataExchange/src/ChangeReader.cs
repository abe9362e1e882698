/*
 * Reads the business objects of one IS object type that changed since a given time, building the
 * filtered collection lazily on first access. The first constructor sets up a plain read, where
 * DefaultProps entries become filters or sort orders. The second constructor takes an ExchConfig
 * and switches to bind mode, where the business core builds the collection from that config. Both
 * constructors put the shared BusinessCore into public-properties export mode. Collection, Count,
 * GetObject and their async counterparts all trigger the same one-time preparation.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Misc;
using Quaretix.InShop.BusinessLayer.DataExchangeConfig;
using System.Web.UI.WebControls;
using Quaretix.InShop.DatabaseLayer;

namespace Quaretix.InShop.DataExchange
{
	public class ChangeReader : IObjectReader
	{
		
		/// <summary>
		/// Lower time bound of the read; it is copied into DynamicSql.ExportFrom and, for filters
		/// with the 'usedatefromasvalue' instruction, used as the filter value.
		/// </summary>
		DateTime _ChangeFrom = DBEngine.DATETIME_NULL_VALUE;
		/// <summary>
		/// Set by the constructor: false for the plain filter path, true when an ExchConfig is
		/// given.
		/// </summary>
		protected bool _ForBind = false;
		/// <summary>
		/// Set once preparation has run, so later calls skip rebuilding; the getters also test
		/// _Objects for null before calling it.
		/// </summary>
		protected bool _ObjectsPrepared = false;


		public List<ChangeRecord> _Records;

		private BusinessCore _BusinessCore;
		private BasicCollection _Objects;
		protected ExchConfig _ExchConfig;

		private int _ISObjectType;

		public class ChangeRecord
		{
			public int intIDRow;
			public int IDObject;
			public int IDISObject;
			public int ISObjectType;
			public string Props;
			public string States;
			public int SaveState;
			public string ExternalID;
			public string ConfigName;
		}

		/// <summary>
		/// Needs the collection to be prepared first, because _Objects stays null until a getter
		/// has run.
		/// </summary>
		public void ClearItemFromMemory( int index )
		{
			_Objects.ClearItemFromMemory( index );
		}

		public async Task<BasicCollection> GetCollectionAsync()
		{
			if ( _Objects == null ) await PrepareObjectsAsync();
			return _Objects;
		}

		public BasicCollection Collection
		{
			get
			{
				if ( _Objects == null ) PrepareObjects();
				return _Objects;
			}
		}

        /// <summary>
        /// Entries with IsSort true become orderings; the others become filters only when their
        /// Constraint is not empty.
        /// </summary>
        private List<DefaultProps> _DefaultProps = null;
        public List<DefaultProps> DefaultProps { get { return _DefaultProps; } set { _DefaultProps = value; } }
        /// <summary>
        /// Plain-mode constructor: the collection will come from GetCollectionByISObjectType plus
        /// the DefaultProps filters.
        /// </summary>
        public ChangeReader(BusinessCore inBusinessCore,DateTime From, int inISObjectType, List<DefaultProps> defProps)
		{
			_BusinessCore = inBusinessCore;
			// This changes the mode on the shared core, so it also affects anything else that
			// exports through the same BusinessCore.
			_BusinessCore.ExportMode = BusinessLayer.BusinessConfig.EnumExportMode.OnlyPublicProperties;
			_ChangeFrom = From;
			_ISObjectType = inISObjectType;
            DefaultProps = defProps;
		}


		/// <summary>
		/// Picks the build path from _ForBind and marks it done, so it runs at most once per
		/// reader.
		/// </summary>
		private void PrepareObjects()
		{
			if ( _ObjectsPrepared ) return;
			if ( !_ForBind ) PrepareObjectsFrom();
			else PrepareObjectsForBind();

			_ObjectsPrepared = true;
		}

		private async Task PrepareObjectsAsync()
		{
			if ( _ObjectsPrepared ) return;
			if ( !_ForBind ) await PrepareObjectsFromAsync();
			else await PrepareObjectsForBindAsync();

			_ObjectsPrepared = true;
		}

		/// <summary>
		/// Async entry for the plain path; the work still runs synchronously on the caller's
		/// thread.
		/// </summary>
		private async Task PrepareObjectsFromAsync()
		{
			PrepareObjectsFrom();
		}

		private void PrepareObjectsFrom()
		{
			// A fresh collection for the type, limited by ExportFrom to changes from _ChangeFrom
			// onward.
			_Objects = _BusinessCore.GetCollectionByISObjectType( _ISObjectType );
			_Objects.DynamicSql.ExportFrom = _ChangeFrom;
			if ( _Objects is AccountCollection && !_BusinessCore.ExportIncludingAnonymizedAccounts )
			{
				//exclude erased personal data
				_Objects.setBoolFilterConditionNullable( "PersonalDataHolderIsErased", false );
			}
            if(this.DefaultProps!=null)
            {
                for(int i=0; i< DefaultProps.Count; i++)
                {
                    
                    DefaultProps dp = DefaultProps[i];
                    if (dp.IsSort==false)
                    {
                        if(!System.String.IsNullOrEmpty(DefaultProps[i].Constraint))
                        {
                            // The filter root is cast to FilterBindOperator, and each entry adds
                            // one filter value to it. Constraint names are resolved through
                            // Config.GetConstraint.
                            var fs= ((BusinessLayer.DynSql.FilterBindOperator)_Objects.DynamicSql.FilterRoot).AddFilterValue( _BusinessCore.Config.GetConstraint(DefaultProps[i].Constraint));
                            fs.CompareOperator = DefaultProps[i].Operator;
                            fs.Value = DefaultProps[i].ConstraintValue;
                            if (dp.Instructions != null)
                            {
                                foreach (string cmd in dp.Instructions)
                                {
                                    // Instructions are matched case-insensitively, and unknown
                                    // ones are ignored. For example, with ConstraintValue 5 and
                                    // the instruction UseDateFromAsValue, the filter compares
                                    // against _ChangeFrom instead of 5.
                                    switch (cmd.ToLower())
                                    {
                                        case "usedatefromasvalue":
                                            {
                                                fs.Value = _ChangeFrom;
                                            }
                                            break;
                                    }
                                }
                            }
                        }
                       
                    }
                    else
                    {
                        // Sort entries skip the empty-Constraint check that filter entries get.
                        _Objects.DynamicSql.Ordering.Add(new BusinessLayer.DynSql.Ordering(_BusinessCore.Config.GetConstraint(dp.Constraint), dp.IsDesc));
                    }

                }
            }
		

		}

		/// <summary>
		/// Bind-mode constructor: it stores the exchange config and sets _ForBind, so preparation
		/// goes through GetBindCollectionWithAllISObjects.
		/// </summary>
		public ChangeReader(ExchConfig ExchCfg,BusinessCore inBusinessCore, DateTime From, int inISObjectType, List<DefaultProps> defProps)
		{
			_BusinessCore = inBusinessCore;
			_BusinessCore.ExportMode = BusinessLayer.BusinessConfig.EnumExportMode.OnlyPublicProperties;
			_ChangeFrom = From;
            DefaultProps = defProps;
			_ISObjectType = inISObjectType;
			_ForBind = true;
			_ExchConfig = ExchCfg;
		}

		protected void PrepareObjectsForBind()
		{
			// DefaultProps are passed to the business core here rather than being applied by this
			// class.
			_Objects = _BusinessCore.GetBindCollectionWithAllISObjects( _ExchConfig, _ISObjectType, DefaultProps);
			_Objects.DynamicSql.ExportFrom = _ChangeFrom;
		}

		protected async Task PrepareObjectsForBindAsync()
		{
			_Objects = await _BusinessCore.GetBindCollectionWithAllISObjectsAsync( _ExchConfig, _ISObjectType, DefaultProps );
			_Objects.DynamicSql.ExportFrom = _ChangeFrom;
		}

		public void ChangeExchangeConfig(Quaretix.InShop.DataExchange.Exporter.ExportConfigEventArgs args)
		{

		}

		/// <summary>
		/// Raises dates below SqlDateTime.MinValue, such as DateTime.MinValue, up to that minimum;
		/// later values pass through unchanged.
		/// </summary>
		public DateTime GetSqlDatetime( DateTime dt )
		{
			if ( dt < System.Data.SqlTypes.SqlDateTime.MinValue.Value ) return System.Data.SqlTypes.SqlDateTime.MinValue.Value;
			return dt;
		}

		/// <summary>
		/// Triggers preparation on first use, and returns null if the item is not a
		/// BaseBusinessObject.
		/// </summary>
		public BaseBusinessObject GetObject( int index )
		{
			if ( _Objects == null ) PrepareObjects();
			return _Objects[index] as BaseBusinessObject;
		}

		public async Task<BaseBusinessObject> GetObjectAsync(int index)
		{
			if ( _Objects == null ) await PrepareObjectsAsync();
			return await _Objects.GetObjectAsync( index ) as BaseBusinessObject;
		}

		/// <summary>
		/// Explicit interface member, so Count is reachable only through an IObjectReader
		/// reference.
		/// </summary>
		int IObjectReader.Count
		{
			get
			{
				if ( _Objects == null ) PrepareObjects();
				return _Objects.Count;
			}
		}

		public async Task<int> GetCountAsync()
		{
			if ( _Objects == null ) await PrepareObjectsAsync();
			return await _Objects.GetCountAsync();
		}
	}
}
