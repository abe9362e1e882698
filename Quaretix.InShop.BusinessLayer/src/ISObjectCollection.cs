/*
 * Fills a collection of ISObject parents with child rows from other configured business
 * collections. Each child row is matched to its parent by an external ID read from the row's
 * record set. The config-driven LoadCollection overload resolves each exchange-config child item
 * to a collection type through the core configuration and reflection. It then calls the per-type
 * overload once for each distinct property name. The per-type overload prepares a child collection
 * on every parent already present, then walks the child rows and either looks parents up by
 * external ID or creates them from grouped rows; the async variants repeat these steps through
 * GetCountAsync and GetObjectAsync.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Reflection;
using System.Data.Common;
using System.Data.Linq.Mapping;
using Quaretix.InShop.BusinessLayer.BusinessConfig;
using Quaretix.InShop.BusinessLayer.DataExchangeConfig;
namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// Jedna kolekce může doplňkat různé business objekty různých typů (jen ISObject), Musí ale pro to byt splněna podmínka, že se mapuje
	/// j8eho ID. Takže dojde k rozhodování, která data kam pomapovat. 
	/// </summary>
	public class ISObjectCollection : BasicCollection
	{
		/// <summary>
		/// Passes an empty name to the base collection; the owner-taking overload below is
		/// protected and is reached through the derived class at the end of the file.
		/// </summary>
		public ISObjectCollection(BusinessCore Core)
			: base(Core, String.Empty)
		{
		}
		protected ISObjectCollection(BusinessCore Core, BaseBusinessObject Owner) : base(Core,String.Empty,Owner)
		{
		}

		/// <summary>
		/// Naplni dataset z cfg a to tak, že si vezme kazdey item a bindcollection a pokud je bindcollection
		/// jina nez kolekce, kerou čitam, přičtě ji.
		/// </summary>
		/// <param name="cfg"></param>
		public void LoadCollection(Quaretix.InShop.BusinessLayer.DataExchangeConfig.ExchConfig cfg, bool collisfilled)
		{
            
			// Records property names already loaded, compared ignoring case under the current
			// culture, so a later child item naming the same property (for example "Items" after
			// "items") is skipped.
			Dictionary<string, bool> uniqTable = new Dictionary<string, bool>(StringComparer.CurrentCultureIgnoreCase);
			for (int i = 0; i < cfg.RootItem.ChildItems.Length; i++)
			{
				// Items whose upper-cased BindCollection is not a key in the core configuration
				// are skipped without error.
				if (_BusinessCore.Config.Collections.ContainsKey(cfg.RootItem.ChildItems[i].BindCollection.ToUpper()))
				{
					BusinessCollectionConfig cfgobj = _BusinessCore.Config.Collections[cfg.RootItem.ChildItems[i].BindCollection.ToUpper()] as BusinessCollectionConfig;
					Assembly ass = Assembly.Load(cfgobj.Assembly);
					// The per-type overload instantiates the type named by ItemType as the child
					// collection, so it must be a BasicCollection whose constructor accepts the
					// core and a string.
					Type collType = ass.GetType(cfgobj.ItemType);

					if (!uniqTable.ContainsKey(cfg.RootItem.ChildItems[i].Property))
					{
						// Every item at an index above zero is loaded in filled mode, since
						// earlier items may already have added parents; with collisfilled false
						// and two items, item 0 gets false and item 1 gets true. The property is
						// marked as loaded only after the call returns.
						LoadCollection(collType, cfg.RootItem.ChildItems[i].ObjectAsProperty, cfg.RootItem.ChildItems[i].Property, collisfilled || (i > 0));
						uniqTable.Add(cfg.RootItem.ChildItems[i].Property, true);
					}
				}
			}

		}

		/// <summary>
		/// Runs the same steps as LoadCollection above, awaiting the per-type async overload for
		/// each item in order.
		/// </summary>
		public async Task LoadCollectionAsync(Quaretix.InShop.BusinessLayer.DataExchangeConfig.ExchConfig cfg, bool collisfilled)
		{
			Dictionary<string, bool> uniqTable = new Dictionary<string, bool>(StringComparer.CurrentCultureIgnoreCase);
			for (int i = 0; i < cfg.RootItem.ChildItems.Length; i++)
			{
				if (_BusinessCore.Config.Collections.ContainsKey(cfg.RootItem.ChildItems[i].BindCollection.ToUpper()))
				{
					BusinessCollectionConfig cfgobj = _BusinessCore.Config.Collections[cfg.RootItem.ChildItems[i].BindCollection.ToUpper()] as BusinessCollectionConfig;
					Assembly ass = Assembly.Load(cfgobj.Assembly);
					Type collType = ass.GetType(cfgobj.ItemType);

					if (!uniqTable.ContainsKey(cfg.RootItem.ChildItems[i].Property))
					{
						await LoadCollectionAsync(collType, cfg.RootItem.ChildItems[i].ObjectAsProperty, cfg.RootItem.ChildItems[i].Property, collisfilled || (i > 0));
						uniqTable.Add(cfg.RootItem.ChildItems[i].Property, true);
					}
				}
			}
		}

		/// <summary>
		/// Scans linearly with ordinal, case-sensitive string equality and returns the first match,
		/// or null when none matches; every element is cast to ISObject.
		/// </summary>
		public ISObject GetISObjectByExternalID(string externalid)
		{
			for (int i=0; i<this.Count;i++)
			{
				if (externalid == (this[i] as ISObject).ExternalID)
					return (this[i] as ISObject);
			}
			return null;
		}

		/// <param name="CollectionType"></param>
		/// <param name="MainProperty"></param>
		/// <param name="Property"></param>
		/// <param name="isCollFilled">Pokud je kolekce jiz naplnena, jsou hodnoty v kolekci ulozeny pod ID. Jinak predpoklada, 
		/// ze OneToMany Kolekce je setrizena podle tohoto ID </param>
		public void LoadCollection(Type CollectionType, string MainProperty, string Property, bool isCollFilled)
		{
      
			object[] arindPar = new object[2];
			arindPar[0] = _BusinessCore;
			arindPar[1] = CollectionType.GetType().Name;

			// The property key is lower-cased once and used both to prepare and to fill the
			// parents' child collections.
			string lProperty = Property.ToLower();

			BasicCollection fullCollection = Activator.CreateInstance(CollectionType, arindPar) as BasicCollection;

			// The count is taken before any rows are processed, so only parents present at the
			// start get a prepared child collection and an entry in the lookup table.
			int ThisCount = Count;
			Dictionary<string, ISObject> ObjectLookupTable;
			if (isCollFilled)
				ObjectLookupTable = new Dictionary<string, ISObject>(ThisCount);
			else
				ObjectLookupTable = null;

      
			//Vytvoření selektivních objektů tohoto isobject typu
			for (int i=0;i<ThisCount;i++)
			{
				ISObject CurrentObject = this[i] as ISObject;
				CurrentObject.CreateCollectionObjectL(CollectionType,lProperty);
				if (ObjectLookupTable != null)
					ObjectLookupTable[CurrentObject.ExternalID] = CurrentObject;
      
			}

			ISObject LastISObject = null;
                
			int DummyCount = fullCollection.Count;
			int externalIDColIndex = -1;
			MappedTable isoMappedTable=null;
								
			bool addedTypeChecked = false;

			for (int i = 0; i < DummyCount; i++)
			{
				BaseBusinessObject CurrentDummy = fullCollection[i] as BaseBusinessObject;

				// The column index and mapped table come from the first row and are reused for all
				// later rows; they are read again only while the index stays -1.
				if (externalIDColIndex == -1)
				{
					externalIDColIndex = CurrentDummy.getExternalIDColIndexInRecordSet(MainProperty);
					isoMappedTable = CurrentDummy.FindISObjectMappedTable(MainProperty);
				}

				string externalid = CurrentDummy.ReadStringFromRecordSet(externalIDColIndex);

				// Rows with a null external ID are not attached to any parent.
				if (externalid != null)
				{
					ISObject CorrespondingISObject;
         
					if (isCollFilled)
					{
						// In filled mode, a row whose ID matches no existing parent is dropped and
						// no parent is created.
						if (!ObjectLookupTable.TryGetValue(externalid, out CorrespondingISObject))
							CorrespondingISObject = null;
					}
					else
					{
						// In unfilled mode, rows must be grouped by ID. Consecutive equal IDs
						// share one parent, and each change of ID creates a new parent from the
						// current row and appends it. IDs A, A, B, A therefore yield three
						// parents: A, B and a second A.
						if (LastISObject != null && LastISObject.ExternalID == externalid)
						{
							CorrespondingISObject = LastISObject;
						}
						else
						{
							//Select object
							bool isNull;
							CorrespondingISObject = CurrentDummy.CreateISObject(isoMappedTable,externalIDColIndex,out isNull);
							this.Add(CorrespondingISObject);
						}
									
					}

					LastISObject = CorrespondingISObject;
					//Add Object

                    if (CorrespondingISObject != null)
                    {
                        // The last argument is true only for the first row actually attached and
                        // false for all later rows.
                        CorrespondingISObject.AddCollectionObjectL(CurrentDummy, CollectionType, lProperty, !addedTypeChecked);
                        addedTypeChecked = true;
                    }

					CorrespondingISObject = null;
				}
			}
		}

		public async Task LoadCollectionAsync(Type CollectionType, string MainProperty, string Property, bool isCollFilled)
		{
			object[] arindPar = new object[2];
			arindPar[0] = _BusinessCore;
			arindPar[1] = CollectionType.GetType().Name;

			string lProperty = Property.ToLower();

			BasicCollection fullCollection = Activator.CreateInstance(CollectionType, arindPar) as BasicCollection;

			// Follows the same algorithm as LoadCollection(Type, ...) but fetches counts and items
			// through the async accessors.
			int ThisCount = await GetCountAsync();
			Dictionary<string, ISObject> ObjectLookupTable;
			if (isCollFilled)
				ObjectLookupTable = new Dictionary<string, ISObject>(ThisCount);
			else
				ObjectLookupTable = null;

      
			//Vytvoření selektivních objektů tohoto isobject typu
			for (int i=0;i<ThisCount;i++)
			{
				ISObject CurrentObject = await GetObjectAsync(i) as ISObject;
				CurrentObject.CreateCollectionObjectL(CollectionType,lProperty);
				if (ObjectLookupTable != null)
					ObjectLookupTable[CurrentObject.ExternalID] = CurrentObject;
      
			}

			ISObject LastISObject = null;
                
			int DummyCount = await fullCollection.GetCountAsync();

			int externalIDColIndex = -1;
			MappedTable isoMappedTable=null;
								
			bool addedTypeChecked = false;

			for (int i = 0; i < DummyCount; i++)
			{
				BaseBusinessObject CurrentDummy =  await fullCollection.GetObjectAsync(i) as BaseBusinessObject;

				if (externalIDColIndex == -1)
				{
					externalIDColIndex = CurrentDummy.getExternalIDColIndexInRecordSet(MainProperty);
					isoMappedTable = CurrentDummy.FindISObjectMappedTable(MainProperty);
				}

				string externalid = CurrentDummy.ReadStringFromRecordSet(externalIDColIndex);

				if (externalid != null)
				{
					ISObject CorrespondingISObject;
         
					if (isCollFilled)
					{
						if (!ObjectLookupTable.TryGetValue(externalid, out CorrespondingISObject))
							CorrespondingISObject = null;
					}
					else
					{
						if (LastISObject != null && LastISObject.ExternalID == externalid)
						{
							CorrespondingISObject = LastISObject;
						}
						else
						{
							//Select object
							bool isNull;
							CorrespondingISObject = CurrentDummy.CreateISObject(isoMappedTable,externalIDColIndex,out isNull);
							this.Add(CorrespondingISObject);
						}
									
					}

					LastISObject = CorrespondingISObject;
					//Add Object

					if (CorrespondingISObject != null)
					{
						CorrespondingISObject.AddCollectionObjectL(CurrentDummy, CollectionType, lProperty, !addedTypeChecked);
						addedTypeChecked = true;
					}

					CorrespondingISObject = null;
				}
			}

		}
		
		public int IDQueryLanguage
		{
			get; set;
		}
	}

	/// <summary>
	/// Makes the protected owner-taking constructor public and adds no behaviour of its own.
	/// </summary>
	public class ISObjectCollectionForISObjectType : ISObjectCollection
	{
		public ISObjectCollectionForISObjectType(BusinessCore Core, BaseBusinessObject Owner) : base(Core, Owner)
		{
		}
	}
}
