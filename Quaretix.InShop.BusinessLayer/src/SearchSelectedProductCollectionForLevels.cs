using System.Collections.Generic;
using System.Data.SqlClient;
using System.Xml.Serialization;
using Quaretix.InShop.Misc.Cache;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.BusinessLayer.BusinessConfig;
using Quaretix.InShop.BusinessLayer.DynSql;

namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// Search results split by catalogue level, so one query can serve several levels.
	/// </summary>
	public class SearchSelectedProductCollectionForLevels: SearchSelectedProductCollection
	{
		/// <summary>
		/// Tabulka collectionu. Naplòuje se pøi zavolání metody GetProductsForLevel.
		/// </summary>
		private Dictionary<int, SearchSelectedProductCollection>		_table;
		
		/// <summary>
		/// Pomocná promìnná, která slouí ke sledování, zda již byla metoda GetProductsForLevel
		/// v nìkterém místì aplikace zavolána a zase úèelnì zrušena. Produkty jsou už naètené v _xdocument,
		/// pøi následném právì probíhajícím naèítání by se pouèovalo naèítání produktù nad existující _xdocument.
		/// </summary>
		private bool												_dataLoaded=false;
		
		public SearchSelectedProductCollectionForLevels(BusinessCore core, string name, Level parentLevel) : base(core, name, parentLevel) 	{}
		public SearchSelectedProductCollectionForLevels(BasicCollection parentColl) : base(parentColl) 									{ }

		protected override void AddBasicConditions()
		{
			base.AddBasicConditions();
		}

		/// <summary>
		/// Pokud je nastaveno na true, nebudou další metody pøi hledání produktù v xDocumentu
		/// manipulovat s _xdocumentem, tzn. nebude ho "pøepisovat" novým.
		/// </summary>
		public bool DataLoaded
		{
			get {return _dataLoaded;}
		}

		/// <summary>
		/// Every load path below marks the data as present so later level lookups skip copying
		/// query timing.
		/// </summary>
		protected override void ReadItems(int index)
		{
			base.ReadItems(index);
			_dataLoaded = true;
		}

		protected override bool ReadItemsFromCache(int ItemIndex, int inPageSize)
		{
			bool res = base.ReadItemsFromCache(ItemIndex, inPageSize);
			if (res) _dataLoaded = true;
			return res;
		}


		protected override void SaveCollectionToCache()
		{
			base.SaveCollectionToCache();
			_dataLoaded = true;
		}
        
        /// <summary>
        /// Z kolekce produktù získané závislostí na klasické kolekci vytvoøí pomocnou tabulku,
        /// pro rychlé získávání produktù pro konkrétní level. Pokud se nìkdo bude ptát na nìco
        /// co ještì nebylo naèteno, tak se doète a tím pádem se znova vygeneruje tabulka.
        /// </summary>
		private void fillTable()
		{
			// Products with no int intIDLevel value, or level zero, are left out of every group.
			_table = new Dictionary<int,SearchSelectedProductCollection>();

            for(int i=0; i< this.Count; i++)
			{
                SelectedProduct sp = this[i];
                object valIDLevel = sp.GetColumnValue("intIDLevel");
				int idLevel = 0;
				if(valIDLevel != null && valIDLevel is int)
					idLevel = (int)valIDLevel;

				if(idLevel != 0)
				{
					SearchSelectedProductCollection productColl = null;
					if(_table.ContainsKey(idLevel))
						productColl = _table[idLevel];
					else
					{
						// Sub-collections are manually filled so they never run their own query.
						productColl = new SearchSelectedProductCollection(_BusinessCore, "SearchSelectedProducts",_BusinessCore.GetLevel(idLevel));
						productColl.ManuallyFilled = true;
						_table.Add(idLevel, productColl);
					}
					productColl.Add(sp);
				}
			}
		}
 
		/// <summary>
		/// Získá produkty pro daný level, pøedtím naplnì pomocnou tabulku
		/// </summary>
		public SelectedProductCollection GetProductsForLevel(Level level)
		{
		    SelectedProductCollection res = null;
			// Captured before fillTable runs, since filling may read items and set _dataLoaded.
			bool fillFromDocToCollection = !_dataLoaded;
			try
			{
				if(_table == null)
					fillTable();

				// A level with no products gets an empty, manually filled collection rather than
				// null.
				if(_table.ContainsKey(level.IDLevel))
				    res = _table[level.IDLevel];                
				else
				{
					SelectedProductCollection empty = new SelectedProductCollection(_BusinessCore, "emptyProductsCollection",level);
					empty.ManuallyFilled = true;
                    res = empty;
				}
			}
			finally
			{
				// Runs in finally so timing and query are copied even if the lookup throws after a
				// result was set.
				if (fillFromDocToCollection && res != null) {
                    res.OpeningTime = OpeningTime;
					res.UsedQuery = this.UsedQuery;
				}
				
			}
			return res;
		}

	}
}
