/*
 * Persists a rights holder's product filter and evaluates it against products.
 * FilterForRightsHolderAttributes holds the column values, with int.MinValue, Guid.Empty and
 * DBEngine.DATETIME_NULL_VALUE marking unset ones. FilterForRightsHolder wraps those values and
 * adds three kinds of children, each loaded or created on first access: a tree of select
 * conditions, a level list and a manufacturer list. A filter is found by rights holder plus guid
 * or created new, can be filled from a text line, and is saved with conditions first, then its own
 * row, then the child lists. The collection classes give typed access and a filter-type check.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.Misc.Exceptions;

namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// A freshly created instance holds only sentinel values until data is loaded into it.
	/// </summary>
	class FilterForRightsHolderAttributes : BaseAttributes
	{
		public int	IDFilter = int.MinValue;
		public int	IDRightsHolder = int.MinValue;
		public Guid	Guid = Guid.Empty;
		public bool	Enabled = false;
		public string	Name = string.Empty;
		public string	Options = string.Empty;
		public int	Ordering = int.MinValue;
		public short	Priority = 0;
		public short	Mode = 0;
		public short	Mode2 = 0;
		public int	IDSelectRootNode = int.MinValue;
		public short	FilterType = 0;
		public DateTime	CreatedOn = DBEngine.DATETIME_NULL_VALUE;
		public DateTime	ChangedOn = DBEngine.DATETIME_NULL_VALUE;

		/// <summary>
		/// The key is an int, IDFilter, exposed through the two key accessors below.
		/// </summary>
		public override bool IsLongPrimaryKey
		{
			get { return false; }
		}

		public override int GetPrimaryKey()
		{
			return IDFilter;
		}

		public override void SetPrimaryKey(int Value)
		{
			IDFilter = Value;
		}
	}

	public class FilterForRightsHolder : BaseBusinessObject
	{
		FilterForRightsHolderAttributes _Attributes;
		RightsHolder _RightsHolder;
		LevelInFilterForRightsHolderCollection _Levels = null;
		ManufacturerInFilterForRightsHolderCollection _Manufacturers = null;
		/// <summary>
		/// _RemovedConditions keeps a tree detached by setting Conditions to null, already marked
		/// deleted, until the next SaveAttrs saves and drops it.
		/// </summary>
		SelectConditionNode _Conditions = null;
		SelectConditionNode _RemovedConditions = null;

		protected override void CreateAttributes()
		{
			_Attributes = new FilterForRightsHolderAttributes(); 
		}

		protected override BaseAttributes Attributes 
		{
			get{ return _Attributes; }
		}

		public FilterForRightsHolder(BusinessCore core): base(core)
		{	}

		public FilterForRightsHolder(BusinessCore core, int PrimaryKey) : base(core, PrimaryKey) { }

		public FilterForRightsHolder(BusinessCore inBusinessCore, Quaretix.InShop.MicroCore.ObjectData Data, string PropertyName) : base(inBusinessCore, Data, PropertyName) { }

		public FilterForRightsHolder(BusinessCore inBusinessCore, Quaretix.InShop.MicroCore.ObjectAttributes objAttrs) : base(inBusinessCore, objAttrs) { }

		public FilterForRightsHolder(BusinessCore inBusinessCore, PropertyInfo[] propertyInfos, object[] KeyObjects) : base(inBusinessCore, propertyInfos, KeyObjects) { }

		/// <summary>
		/// A null holder or empty guid throws ENullObject. A holder with an ID is searched by the
		/// (intIDRightsHolder, guid) foreign keys, and a miss either creates a new filter or
		/// rethrows. A holder still at int.MinValue cannot match any row, so it either creates a
		/// new filter or throws EObjectNotInserted.
		/// </summary>
		public FilterForRightsHolder(BusinessCore inBusinessCore, RightsHolder inRightsHolder, Guid guid, bool CreateNewIfNotExists): base(inBusinessCore)
		{
			if(inRightsHolder == null || guid == Guid.Empty)
				throw new ENullObject();

			if((inRightsHolder.IDRightsHolder != int.MinValue) && (guid != Guid.Empty))
			{
				string[] propsNames = new string[2] { "intIDRightsHolder", "guid"};
				object[] keys = new object[2] { inRightsHolder.IDRightsHolder, guid };
				try
				{
					LoadByForeignKeys(propsNames, keys);
				}
				catch(EdbItmNotExists Ex)
				{
					if(CreateNewIfNotExists)
						CreateNew(inRightsHolder, guid);
					else
						throw Ex;
				}
			}
			else
			{
				if(CreateNewIfNotExists)
					CreateNew(inRightsHolder, guid);
				else
					throw new EObjectNotInserted();
			}
		}

		/// <summary>
		/// Marks the object INSERTED so the next save inserts it. IDRightsHolder may still be
		/// int.MinValue here; SaveAttrs copies the holder's ID again just before writing.
		/// </summary>
		private void CreateNew(RightsHolder inRightsHolder, Guid guid)
		{
			_RightsHolder = inRightsHolder;
			_Attributes.Guid = guid;
			_Attributes.IDRightsHolder = inRightsHolder.IDRightsHolder;
			_SaveState = EnumSaveState.INSERTED;
		}

		public int IDFilter
		{
			get { return _Attributes.IDFilter; }
		}

		public int IDRightsHolder
		{
			get
			{
				CheckAttributes("IDISObject");
				return _Attributes.IDRightsHolder;
			}
			// Unlike most setters here, this setter and the guid setter assign the field directly
			// instead of going through SetAttrribute.
			set
			{ _Attributes.IDRightsHolder = value; }
		}

		public int IDSelectRootNode
		{
			get
			{
				CheckAttributes("IDSelectRootNode");
				return _Attributes.IDSelectRootNode;
			}
			set
			{ _Attributes.IDSelectRootNode = SetAttrribute(ref _Attributes.IDSelectRootNode, value); }
		}

		public Guid guid 
		{
			get 
			{
				CheckAttributes("guid");
				return _Attributes.Guid;
			}
			set { _Attributes.Guid = value; }
		}

		/// <summary>
		/// The enum is stored as a short column, so its numeric values are what gets persisted.
		/// </summary>
		public EnumFilterType FilterType 
		{
			get 
			{
				CheckAttributes("FilterType");
				return (EnumFilterType) _Attributes.FilterType;
			}
			set { _Attributes.FilterType = SetAttrribute(ref _Attributes.FilterType, (short) value); }
		}
		
		public bool Enabled 
		{
			get 
			{
				CheckAttributes("Enabled");
				return _Attributes.Enabled;
			}
			set { _Attributes.Enabled = SetAttrribute(ref _Attributes.Enabled, value); }
		}

		public string Name 
		{
			get 
			{
				CheckAttributes("Name");
				return _Attributes.Name;
			}
			set { _Attributes.Name = SetAttrribute(ref _Attributes.Name, value); }
		}

		public string Options 
		{
			get 
			{
				CheckAttributes("Options");
				return _Attributes.Options;
			}
			set { _Attributes.Options = SetAttrribute(ref _Attributes.Options, value); }
		}

		public int Ordering 
		{
			get 
			{
				CheckAttributes("Ordering");
				return _Attributes.Ordering;
			}
			set { _Attributes.Ordering = SetAttrribute(ref _Attributes.Ordering, value); }
		}

		public short Priority 
		{
			get 
			{
				CheckAttributes("Priority");
				return _Attributes.Priority;
			}
			set { _Attributes.Priority = SetAttrribute(ref _Attributes.Priority, value); }
		}

		public EnumFilterReplaceMode Mode 
		{
			get 
			{
				CheckAttributes("Mode");
				return (EnumFilterReplaceMode) _Attributes.Mode;
			}
			set { _Attributes.Mode = SetAttrribute(ref _Attributes.Mode, (short) value); }
		}

		public EnumFilterOverrideMode Mode2 
		{
			get 
			{
				CheckAttributes("Mode2");
				return (EnumFilterOverrideMode) _Attributes.Mode2;
			}
			set { _Attributes.Mode2 = SetAttrribute(ref _Attributes.Mode2, (short) value); }
		}

		public DateTime CreatedOn
		{
			get
			{
				CheckAttributes("CreatedOn");
				return _Attributes.CreatedOn;
			}
		}

		public DateTime ChangedOn
		{
			get
			{
				CheckAttributes("ChangedOn");
				return _Attributes.ChangedOn;
			}
		}

		/// <summary>
		/// The getter resolves the holder through GetPropertyValue from IDRightsHolder and caches
		/// it. The setter acts only while IDRightsHolder is still int.MinValue, so once a holder is
		/// linked, later assignments are ignored.
		/// </summary>
		public RightsHolder RightsHolder
		{
			get
			{
				return _RightsHolder = (RightsHolder) GetPropertyValue("RightsHolder", _RightsHolder, IDRightsHolder);
			}
			set
			{ 
				if(_Attributes.IDRightsHolder == int.MinValue) 
					_RightsHolder = (RightsHolder) SetProperty(_RightsHolder, value, ref _Attributes.IDRightsHolder, value != null ? value.IDRightsHolder : int.MinValue); 
			}
		}

		/// <summary>
		/// Setting null while a tree exists moves the old tree to _RemovedConditions, marked
		/// deleted, so SaveAttrs saves the deletion. The null check reads through the getter, which
		/// may load the tree first. SetProperty then sets IDSelectRootNode to the new node's ID, or
		/// int.MinValue for null.
		/// </summary>
		[ExchangeAttrs(true, "SelectConditionNode", CreateObjectMethod="EnsureConditions")]
		public SelectConditionNode Conditions
		{
			get
			{
				return _Conditions = (SelectConditionNode)GetPropertyValue("Conditions", _Conditions, IDSelectRootNode);
			}
			set
			{
				if((value == null) && (Conditions != null))
				{
					_RemovedConditions = _Conditions;
					_RemovedConditions.SignedAsDeleted(true);
				}
				_Conditions = (SelectConditionNode) SetProperty(_Conditions, value, ref _Attributes.IDSelectRootNode, value != null ? value.IDSelectConditionNode : int.MinValue);
			}
		}

		/// <summary>
		/// Assigns the field directly, not through the setter, so IDSelectRootNode for a new empty
		/// node is only filled in when SaveAttrs saves the node.
		/// </summary>
		public void EnsureConditions()
		{
			if(Conditions == null)
				_Conditions = new SelectConditionNode(_BusinessCore);
		}

		/// <summary>
		/// Created on first access as the per-filter variant owned by this object. AddLevel and the
		/// clone code depend on this getter having run before they touch _Levels.
		/// </summary>
		[ExchangeAttrs(true, "Filter")]
		public LevelInFilterForRightsHolderCollection Levels
		{
			get 
			{
				if(_Levels== null)
					_Levels = new LevelInFilterForRightsHolderCollectionForFilter(_BusinessCore, "LevelsForFilter", this);
				
				return _Levels;
			}
		}

		[ExchangeAttrs(true, "Filter")]
		public ManufacturerInFilterForRightsHolderCollection Manufacturers
		{
			get 
			{
				if(_Manufacturers== null)
					_Manufacturers = new ManufacturerInFilterForRightsHolderCollectionForFilter(_BusinessCore, "ManufacturersForFilter", this);
				
				return _Manufacturers;
			}
		}

		/// <summary>
		/// Order matters here. The conditions tree is saved first so its node ID can be written
		/// into IDSelectRootNode before the filter row itself is saved. The holder ID is refreshed
		/// for filters created while the holder was unsaved. Child collections are saved only after
		/// base.SaveAttrs. Children never accessed are skipped.
		/// </summary>
		protected override void SaveAttrs(bool CheckVersion)
		{
			if(_Conditions != null)
			{
				_Conditions.Save(CheckVersion);
				IDSelectRootNode = _Conditions.IDSelectConditionNode;
			}
			if(_RemovedConditions != null)
			{
				_RemovedConditions.Save();
				_RemovedConditions = null;
			}

			if(_RightsHolder != null)
				_Attributes.IDRightsHolder = _RightsHolder.IDRightsHolder;
			
			base.SaveAttrs(CheckVersion);

			if(_Levels != null)
				_Levels.SaveCollection(CheckVersion);

			if(_Manufacturers != null)
				_Manufacturers.SaveCollection(CheckVersion);
		}

		/// <summary>
		/// ALL always replaces, LOWERPRIORITY replaces only at a strictly higher Priority, and NONE
		/// never does. With LOWERPRIORITY, priority 6 against 5 gives true, but 5 against 5 gives
		/// false.
		/// </summary>
		public bool Replaces(FilterForRightsHolder aFilter)
		{
			if((Mode == EnumFilterReplaceMode.ALL) || ((Priority > aFilter.Priority) && (Mode == EnumFilterReplaceMode.LOWERPRIORITY)))
				return true;
			return false;
		}

		/// <summary>
		/// Each loaded child is written to the save infos. Any changed child upgrades an UNCHANGED
		/// base state to UPDATED, while any other base state is returned as is.
		/// </summary>
		protected override EnumSaveState GetPropertiesState()
		{
			EnumSaveState result = base.GetPropertiesState();

			if(_Conditions != null)
			{
				EnumSaveState conditionsState = WriteSinglePropertyToSaveInfos(_Conditions, "Conditions");
				if((result == EnumSaveState.UNCHANGED) && (conditionsState != EnumSaveState.UNCHANGED))
					result = EnumSaveState.UPDATED;
			}

			if(_Levels != null)
			{
				EnumSaveState levelsState = WriteCollectionToSaveInfos(_Levels, "Levels");
				if((result == EnumSaveState.UNCHANGED) && (levelsState != EnumSaveState.UNCHANGED))
					result = EnumSaveState.UPDATED;
			}

			if(_Manufacturers != null)
			{
				EnumSaveState manufacturersState = WriteCollectionToSaveInfos(_Manufacturers, "Manufacturers");
				if((result == EnumSaveState.UNCHANGED) && (manufacturersState != EnumSaveState.UNCHANGED))
					result = EnumSaveState.UPDATED;
			}

			return result;
		}

		/// <summary>
		/// Expects target to be a FilterForRightsHolder. Unlike CopyTo, it always gives the target
		/// a fresh conditions node before copying into it.
		/// </summary>
		public override BaseBusinessObject CloneItem(BaseBusinessObject target, string[] omitFields)
		{
			base.CloneItem(target, omitFields);
			FilterForRightsHolder C = target as FilterForRightsHolder;

			if(_Conditions != null)
			{
				C.Conditions = new SelectConditionNode(_BusinessCore);
				_Conditions.CloneItem(C.Conditions);
			}

			if(_Levels != null)
			{
				// ToDelete starts as all of the target's levels. AddLevel reuses or creates the
				// entry for each source level, which then leaves ToDelete, and whatever remains is
				// removed. For example, target {A,B} and source {A,C} reuse A, add C and remove B.
				BaseBusinessObjectList ToDelete = C.Levels.GetItems();
				for(int i = 0;  i < _Levels.Count; i++)
				{
					LevelInFilterForRightsHolder newItem = C.AddLevel(Levels[i].Level);
					Levels[i].CloneItem(newItem, null);
					ToDelete.Remove(newItem);
				}

				C.Levels.Remove(ToDelete);
			}
			
			if(_Manufacturers != null)
			{
				// The same reconciliation as for levels, keyed by manufacturer.
				BaseBusinessObjectList ToDelete = C.Manufacturers.GetItems();
				for(int i = 0;  i < Manufacturers.Count; i++)
				{
					ManufacturerInFilterForRightsHolder newItem = C.AddManufacturer(Manufacturers[i].Manufacturer);
					Manufacturers[i].CloneItem(newItem, null);
					ToDelete.Remove(newItem);
				}

				C.Manufacturers.Remove(ToDelete);
			}

			return target;
		}

		/// <summary>
		/// Resets FilterType to HIDE, then reads ';'-separated name:value parts, matching names
		/// case-insensitively. For example, "levels:A,B;conditions:…" fills levels and conditions.
		/// Unknown names are ignored, and a part without ':' gets an empty value.
		/// </summary>
		public void LoadFromString(string line)
		{
			FilterType = EnumFilterType.HIDE;
			string[] parts = line.Split(';');
			foreach(string part in parts)
			{
				string[] valuePair = Quaretix.InShop.Misc.General.StaticFunctions.SplitNameValue(part, ':');
				string name = string.Empty;
				string value = string.Empty;
				if(valuePair.Length == 2)
				{
					name = valuePair[0];
					value = valuePair[1];
				}
				else if(valuePair.Length == 1)
				{
					name = valuePair[0];
				}

				switch(name.ToLower())
				{
					case "conditions":
						LoadConditionsFromString(value);
						break;

					case "levels":
						LoadLevelsFromString(value);
						break;

					case "manufacturers":
						LoadManufacturersFromString(value);
						break;
				}
			}
		}

		/// <summary>
		/// IDs that GetLevelByExternalIDFast cannot resolve are skipped silently. ManuallyFilled is
		/// set, and levels added, only if at least one ID resolves. AddLevel keeps repeated IDs
		/// from creating duplicates.
		/// </summary>
		void LoadLevelsFromString(string line)
		{
			if(string.IsNullOrEmpty(line))
				return;

			List<Level> levels = new List<Level>();
			string[] levelsIDs = line.Split(',');
			foreach(string levelID in levelsIDs)
			{
				Level lev = _BusinessCore.GetLevelByExternalIDFast(levelID);
				if(lev != null)
					levels.Add(lev);
			}

			if(levels.Count > 0)
			{
				Levels.ManuallyFilled = true;
				foreach(Level lev in levels)
				{
					AddLevel(lev);
				}
			}
		}

		/// <summary>
		/// The same as for levels, with IDs resolved by GetManufacturer.
		/// </summary>
		void LoadManufacturersFromString(string line)
		{
			if(string.IsNullOrEmpty(line))
				return;

			List<Manufacturer> manufacturers = new List<Manufacturer>();
			string[] manufacturersIDs = line.Split(',');
			foreach(string manufacturerID in manufacturersIDs)
			{
				Manufacturer man = _BusinessCore.GetManufacturer(manufacturerID);
				if(man != null)
					manufacturers.Add(man);
			}

			if(manufacturers.Count > 0)
			{
				Manufacturers.ManuallyFilled = true;
				foreach(Manufacturer man in manufacturers)
				{
					AddManufacturer(man);
				}
			}
		}

		/// <summary>
		/// Replaces Conditions with a new root node. Each dictionary key becomes a
		/// SelectCondition's Constraint, and its value becomes PossibleValues.
		/// </summary>
		void LoadConditionsFromString(string line)
		{
			Conditions = new SelectConditionNode(_BusinessCore);
			Dictionary<string, string>  conditions = Misc.General.StaticFunctions.SplitLineToDictionary(line, '&');

			foreach(string constraint in conditions.Keys)
			{
				SelectCondition cond = new SelectCondition(_BusinessCore);
				cond.Constraint = constraint;
				string values = conditions[constraint];
				cond.PossibleValues = values;
				Conditions.SelectConditions.Add(cond);
			}
		}

		/// <summary>
		/// Unlike CloneItem, it copies into the target's existing conditions node when one exists.
		/// When the source has none, the target's tree is marked deleted and cleared. Levels and
		/// manufacturers are reconciled the same way as in CloneItem.
		/// </summary>
		public override void CopyTo(BaseBusinessObject target)
		{
			base.CopyTo(target);
			FilterForRightsHolder C = target as FilterForRightsHolder;
			if(_Conditions != null)
			{
				if(C.Conditions == null)
					C.Conditions = new SelectConditionNode(_BusinessCore);
				_Conditions.CopyTo(C.Conditions);
			}
			else
			{
				if(C.Conditions != null)
				{
					C.Conditions.SignedAsDeleted(true);
				}

				C.Conditions = null;
			}

			if(_Levels != null)
			{
				BaseBusinessObjectList ToDelete = C.Levels.GetItems();
				for(int i = 0;  i < _Levels.Count; i++)
				{
					LevelInFilterForRightsHolder newItem = C.AddLevel(Levels[i].Level);
					Levels[i].CloneItem(newItem, null);
					ToDelete.Remove(newItem);
				}

				C.Levels.Remove(ToDelete);
			}
			
			if(_Manufacturers != null)
			{
				BaseBusinessObjectList ToDelete = C.Manufacturers.GetItems();
				for(int i = 0;  i < Manufacturers.Count; i++)
				{
					ManufacturerInFilterForRightsHolder newItem = C.AddManufacturer(Manufacturers[i].Manufacturer);
					Manufacturers[i].CloneItem(newItem, null);
					ToDelete.Remove(newItem);
				}

				C.Manufacturers.Remove(ToDelete);
			}
		}

		/// <summary>
		/// Duplicates are detected by IDLevel, and the existing entry is returned instead of adding
		/// a second one. Reading Levels first guarantees _Levels is non-null before Add.
		/// </summary>
		public LevelInFilterForRightsHolder AddLevel(Level level)
		{
			LevelInFilterForRightsHolder newItem = Levels.FindByLevel(level.IDLevel);
			if(newItem == null)
			{
				newItem = new LevelInFilterForRightsHolder(_BusinessCore, this, level, true);
				_Levels.Add(newItem);
			}

			return newItem;
		}

		/// <summary>
		/// The criteria are combined with AND, and an empty criterion is skipped. The product must
		/// be in at least one listed level, checked with IsInLevel(lev, true). Its IDManufacturer
		/// must equal one listed manufacturer's. It must also satisfy the conditions, which are
		/// loaded into a new RuleConditions on every call. For example, levels {A}, no
		/// manufacturers and no conditions match exactly the products in A.
		/// </summary>
		public bool MatchesProduct(Product product)
		{
			if(Levels.Count> 0)
			{
				bool levelFound = false;
				for(int i = 0; i < Levels.Count; i++)
				{
					Level lev = Levels[i].Level;
					if(product.IsInLevel(lev, true))
					{
						levelFound = true;
						break;					
					}
				}

				if(!levelFound)
					return false;
			}

			// compare manufacturer:
			if(Manufacturers.Count > 0)
			{
				bool Match = false;
				for (int i = 0; i < Manufacturers.Count; i++)
				{
					if(Manufacturers[i].IDManufacturer == product.IDManufacturer)
					{
						Match = true;
						break;
					}

				}
				if(!Match)
					return false;
			}

			// compare conditions:
			if((Conditions != null) && (!Conditions.IsEmpty))
			{
				RuleConditions rc = new RuleConditions();
				rc.LoadConditions(Conditions);
				return rc.IsMatch(product);
			}
			return true; // there are no conditions to compare.
		}

		/// <summary>
		/// Does nothing if the level is not in the list.
		/// </summary>
		public void RemoveLevel(Level level)
		{
			LevelInFilterForRightsHolder item = Levels.FindByLevel(level.IDLevel);
			if(item != null)
				Levels.Remove(item);
		}

		/// <summary>
		/// Duplicates are detected by IDManufacturer, as in AddLevel.
		/// </summary>
		public ManufacturerInFilterForRightsHolder AddManufacturer(Manufacturer man)
		{
			ManufacturerInFilterForRightsHolder newItem = Manufacturers.FindByManufacturer(man.IDManufacturer);
			if(newItem == null)
			{
				newItem = new ManufacturerInFilterForRightsHolder(_BusinessCore, this, man, true);
				_Manufacturers.Add(newItem);
			}

			return newItem;
		}

		public void RemoveManufacturer(Manufacturer man)
		{
			ManufacturerInFilterForRightsHolder item = Manufacturers.FindByManufacturer(man.IDManufacturer);
			if(item != null)
				Manufacturers.Remove(item);
		}

		/// <summary>
		/// These numbers are stored in the Mode and Mode2 columns, so renumbering would change what
		/// saved rows mean.
		/// </summary>
		public enum EnumFilterReplaceMode{ NONE = 0, LOWERPRIORITY = 1, ALL = 2};
		public enum EnumFilterOverrideMode{ SAMEGROUP = 0, LOWERORSAMEPRIORITY = 1, SAMEPRIORITY = 2, ALL = 3 };
	}

	public class FilterForRightsHolderCollection : BasicCollection
	{
		public FilterForRightsHolderCollection(BasicCollection ParentCollection) : base(ParentCollection) { }
		public FilterForRightsHolderCollection(BusinessCore inpBussinessCore, string inpName) : base(inpBussinessCore, inpName) { }
		public FilterForRightsHolderCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner) : base(inpBussinessCore, inpName, Owner) { }
		public FilterForRightsHolderCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList) : base(inpBussinessCore, objAttrsList) { }
		public FilterForRightsHolderCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList, BaseBusinessObject Owner) : base(inpBussinessCore, objAttrsList, Owner) { }

		public FilterForRightsHolder this[int index]
		{
			get{ return (FilterForRightsHolder) GetObject(index);}
		}

		/// <summary>
		/// A linear scan that stops at the first match and returns false for an empty collection.
		/// </summary>
		public bool HasFilterType(EnumFilterType type)
		{
			for(int i = 0; i < Count; i++)
			{
				if(this[i].FilterType == type)
					return true;
			}

			return false;
		}
	}

	/// <summary>
	/// Narrows the owner parameter to RightsHolder and adds nothing else.
	/// </summary>
	public class FilterForRightsHolderCollectionForHolder : FilterForRightsHolderCollection
	{
		public FilterForRightsHolderCollectionForHolder(BasicCollection ParentCollection) : base(ParentCollection) { }
		public FilterForRightsHolderCollectionForHolder(BusinessCore inpBussinessCore, string inpName, RightsHolder Owner) : base(inpBussinessCore, inpName, Owner) { }
		public FilterForRightsHolderCollectionForHolder(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList) : base(inpBussinessCore, objAttrsList) { }
		public FilterForRightsHolderCollectionForHolder(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList, RightsHolder Owner) : base(inpBussinessCore, objAttrsList, Owner) { }
	}
}
