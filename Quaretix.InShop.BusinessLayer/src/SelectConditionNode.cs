/*
 * Stores one group of a saved condition tree: a bind operator, an optional parent node, and two
 * child collections, one of nested nodes and one of leaf SelectCondition records. The child
 * collections are created on first access, and saving and change detection touch only collections
 * that already exist. CloneItem and CopyTo copy a node's subtree into another node. Target
 * children are matched by primary key so they are updated in place, new ones are added, and
 * unmatched ones are removed.
 */
using System;
using System.Collections.Generic;

using Quaretix.InShop.MicroCore;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.BusinessLayer.DynSql;

namespace Quaretix.InShop.BusinessLayer
{
	#region SelectConditionNodeAttributes Class Begin
	/// <summary>
	/// Field bag for a node. IDSelectConditionNode is the primary key, and
	/// IDSelectConditionNodeParent links to the parent node, with int.MinValue meaning no parent.
	/// </summary>
	public class SelectConditionNodeAttributes: Quaretix.InShop.MicroCore.BaseAttributes
	{
		public override int GetPrimaryKey()
		{
			return IDSelectConditionNode;
		}

		public override void SetPrimaryKey(int Value)
		{
			IDSelectConditionNode = Value;
		}
	
		public int	IDSelectConditionNode = int.MinValue;	//PK
		/// <summary>
		/// Holds an EnumBindOperator value as Int16. RuleBindOperator.LoadConditions casts it back.
		/// </summary>
		public Int16 Operator = 0;
		public int IDSelectConditionNodeParent = int.MinValue;
		public Guid guid = Guid.Empty;
	}
	#endregion SelectConditionNodeAttributes Class End

	#region SelectConditionNode Class Begin

	public class SelectConditionNode: BaseBusinessObject	// Business Class
	{
		#region Class constructors

		public SelectConditionNode(BusinessCore	inBusinessCore, int PrimaryKey) : base (inBusinessCore, PrimaryKey)
		{
		}
        /// <summary>
        /// Builds a node without a BusinessCore, with the given operator and a fresh guid.
        /// </summary>
        public SelectConditionNode(EnumBindOperator BindOperator)
		{
			_Attributes = new SelectConditionNodeAttributes();
			this.Operator = (short)BindOperator;
			_Attributes.guid = Guid.NewGuid();
            
		}
        public SelectConditionNode(BusinessCore inBusinessCore, ObjectData Data, string Property) : base(inBusinessCore, Data, Property)
        {
        }

		/// <summary>
		/// A new node is marked INSERTED, which CopyTo and CloneItem use to tell unsaved items
		/// apart from saved ones.
		/// </summary>
		public SelectConditionNode(BusinessCore inBusinessCore): base(inBusinessCore)
		{
			_SaveState = EnumSaveState.INSERTED;
			Operator = 0;
			_Attributes.guid = Guid.NewGuid();
		}
		#endregion Class constructors

		#region Attributes Bag handling
		private SelectConditionNodeAttributes _Attributes = new SelectConditionNodeAttributes();

		protected override BaseAttributes Attributes{get{return this._Attributes;}}
		#endregion Attributes Bag handling

		#region Attributes handling

		public int IDSelectConditionNode
		{
			get
			{
				this.CheckAttributes("IDSelectConditionNode");
				return _Attributes.IDSelectConditionNode;
			}
			set
			{
				_Attributes.IDSelectConditionNode = SetAttrribute(ref _Attributes.IDSelectConditionNode, value);
			}
		}

		public Guid guid
		{
			get
			{
				this.CheckAttributes("guid");
				return _Attributes.guid;
			}
			set
			{
				_Attributes.guid = value;
			}
		}
		
		
		public Int16 Operator
		{
			get
			{
				this.CheckAttributes("Operator");
				return _Attributes.Operator;
			}
			set
			{
				_Attributes.Operator = SetAttrribute(ref _Attributes.Operator, value);
			}
		}
		
		
		
		public int IDSelectConditionNodeParent
		{
			get
			{
				this.CheckAttributes("IDSelectConditionNodeParent");
				return _Attributes.IDSelectConditionNodeParent;
			}
			set
			{
				_Attributes.IDSelectConditionNodeParent = SetAttrribute(ref _Attributes.IDSelectConditionNodeParent, value);
			}
		}
		
		#endregion Attributes handling

		#region FK handling
		/// <summary>
		/// Parent node resolved from IDSelectConditionNodeParent and cached. The setter rewrites
		/// the foreign key, using int.MinValue for null.
		/// </summary>
		public SelectConditionNode SelectConditionNodeParent
		{
			get
			{
				return _SelectConditionNodeParent = (SelectConditionNode)this.GetPropertyValue("SelectConditionNodeParent", _SelectConditionNodeParent, IDSelectConditionNodeParent);
			}
			set
			{
				this._SelectConditionNodeParent = (SelectConditionNode)SetProperty(_SelectConditionNodeParent, value, ref _Attributes.IDSelectConditionNodeParent, value != null ? value.IDSelectConditionNode : int.MinValue);
			}
		}
		SelectConditionNode _SelectConditionNodeParent;
		#endregion FK handling

		#region NN handling
		
		/// <summary>
		/// Created on first read and bound to this node. Any reader, including IsEmpty, CloneItem
		/// and CopyTo, therefore creates it.
		/// </summary>
		[ExchangeAttrs(true, "SelectConditionNode")]
		public SelectConditionNodeCollection SelectConditionNodes
		{
			get
			{
				if (_SelectConditionNodes == null)
					_SelectConditionNodes = new SelectConditionNodeForParentCollection(this._BusinessCore, "SelectConditionNodes", this);
				
				return _SelectConditionNodes;
			}
		}
		SelectConditionNodeCollection _SelectConditionNodes;
	
		[ExchangeAttrs(true, "SelectConditionNode")]
		public SelectConditionCollection SelectConditions
		{
			get
			{
				if (_SelectConditions == null)
					_SelectConditions = new SelectConditionForParentCollection(this._BusinessCore, "SelectConditions", this);
				
				return _SelectConditions;
			}
		}
		SelectConditionCollection _SelectConditions;

		#endregion NN handling
		/// <summary>
		/// This check creates both collections if they do not exist yet.
		/// </summary>
		public bool IsEmpty {
			get {
				return SelectConditions.Count == 0 && SelectConditionNodes.Count==0 ;
			}
		}

		/// <summary>
		/// Each child node is cloned recursively into a brand-new node. Conditions reuse a target
		/// condition with the same SelectConditionID if there is one; otherwise a new one is made.
		/// When the source has no conditions, the target's conditions are left as they are.
		/// </summary>
		public override BaseBusinessObject CloneItem(BaseBusinessObject target,string[] omitFields)
		{
			base.CloneItem(target, omitFields);
			SelectConditionNode targetItem = target as SelectConditionNode;
			if (this.SelectConditionNodes != null && this.SelectConditionNodes.Count > 0) {
				for (int i = 0; i < this.SelectConditionNodes.Count; i++)
				{
					
					SelectConditionNode item = this.SelectConditionNodes[i] as SelectConditionNode;
					SelectConditionNode targetitem = new SelectConditionNode(_BusinessCore);
					item.CloneItem(targetitem);
						targetItem.SelectConditionNodes.Add(targetitem);
					
				}
			}
			if (this.SelectConditions != null && this.SelectConditions.Count > 0) {
				// Snapshot of the target's conditions. Every matched condition is taken out of
				// this list, so the ones still in it at the end are removed from the target.
				BaseBusinessObjectList list = targetItem.SelectConditions.GetItems();
				for (int i = 0; i < this.SelectConditions.Count; i++)
				{
					SelectCondition item = this.SelectConditions[i] as SelectCondition;
					SelectCondition targetitem = targetItem.SelectConditions.FindByPrimaryKey(item.SelectConditionID)  as SelectCondition;
					bool isNewbie = false;
					if (targetitem == null)
					{
						targetitem = new SelectCondition(this._BusinessCore, targetItem);
						isNewbie = true;
					}
					item.CloneItem(targetitem);
					if (isNewbie)
						targetItem.SelectConditions.Add(targetitem);
					else
						list.Remove(targetitem);
					
				}
				targetItem.SelectConditions.Remove(list);
			}
			return target;
		}
		/// <summary>
		/// Unlike CloneItem, an empty source collection clears the matching target collection. For
		/// example, if the source holds saved conditions 7 and 9 and the target holds 7 and 12,
		/// then 7 is updated, 9 is added as new, and 12 is removed.
		/// </summary>
		public override void CopyTo(BaseBusinessObject target)
		{
			base.CopyTo(target);

			SelectConditionNode targetItem = target as SelectConditionNode;
			if (this.SelectConditionNodes != null && this.SelectConditionNodes.Count > 0) {
				// Walks backwards so that removing at index i does not shift the items still to be
				// checked.
				for (int i = targetItem.SelectConditionNodes.Count - 1; i >= 0; i--)
				{
					SelectConditionNode itm = targetItem.SelectConditionNodes[i] as SelectConditionNode;
					//the node is not saved yet so it will be reloaded
					if (itm.IsInserted)
						targetItem.SelectConditionNodes.RemoveAt(i);
				}

				BaseBusinessObjectList list = targetItem.SelectConditionNodes.GetItems();
				for (int i = 0; i < this.SelectConditionNodes.Count; i++)
				{

					SelectConditionNode item = this.SelectConditionNodes[i] as SelectConditionNode;
					SelectConditionNode targetitem = null;
					// Inserted source items have no stable key yet, so each one always produces a
					// new target item.
					if (!item.IsInserted) 
						targetitem= targetItem.SelectConditionNodes.FindByPrimaryKey(item.IDSelectConditionNode)  as SelectConditionNode;
					bool isNewbie = false;
					if (targetitem == null)
					{
						targetitem = new SelectConditionNode(this._BusinessCore);
						isNewbie = true;
					}
					item.CopyTo(targetitem);
					if (isNewbie)
						targetItem.SelectConditionNodes.Add(targetitem);
					else
						list.Remove(targetitem);

				}
				targetItem.SelectConditionNodes.Remove(list);
			}
			else
				targetItem.SelectConditionNodes.ClearItems();
			if (this.SelectConditions != null && this.SelectConditions.Count > 0) {
				if (targetItem.SelectConditions.Count > 0)
				{
					for (int i = targetItem.SelectConditions.Count - 1; i >= 0; i--)
					{
						SelectCondition itm = targetItem.SelectConditions[i] as SelectCondition;
						if (itm.IsInserted)
							targetItem.SelectConditions.RemoveAt(i);
					}
				}

				BaseBusinessObjectList list = targetItem.SelectConditions.GetItems();
				for (int i = 0; i < this.SelectConditions.Count; i++)
				{
					SelectCondition item = this.SelectConditions[i] as SelectCondition;
					SelectCondition targetitem = null;
					if (!item.IsInserted)
						targetitem = targetItem.SelectConditions.FindByPrimaryKey(item.PrimaryKey) as SelectCondition;
					bool isNewbie = false;
					if (targetitem == null)
					{
						targetitem = new SelectCondition(this._BusinessCore, targetItem);
						isNewbie = true;
					}
					item.CopyTo(targetitem);
					if (isNewbie)
						targetItem.SelectConditions.Add(targetitem);
					else
						list.Remove(targetitem);

				}
				targetItem.SelectConditions.Remove(list);
			}
			else
				targetItem.SelectConditions.ClearItems();
		}


		/// <summary>
		/// Saves the node's own attributes first, then only the collections that were created.
		/// Checking the fields rather than the properties avoids creating empty collections just to
		/// save them.
		/// </summary>
		protected override void SaveAttrs(bool CheckVersion)
		{
			base.SaveAttrs(CheckVersion);
			if (this._SelectConditionNodes != null)
				this._SelectConditionNodes.SaveCollection(CheckVersion);
			if (this._SelectConditions != null)
				this._SelectConditions.SaveCollection(CheckVersion);
			
		}

		/// <summary>
		/// The node is reported UPDATED when either created collection changed, even if its own
		/// attributes did not.
		/// </summary>
		protected override EnumSaveState GetPropertiesState()
		{
			EnumSaveState res = base.GetPropertiesState();
			if (_SelectConditionNodes != null)
			{
				EnumSaveState datasaved = WriteCollectionToSaveInfos(_SelectConditionNodes, "SelectConditionNodes");
				if (datasaved != EnumSaveState.UNCHANGED)
					res = EnumSaveState.UPDATED;
			}
			if (_SelectConditions != null)
			{
				EnumSaveState datasaved = WriteCollectionToSaveInfos(_SelectConditions, "SelectConditions");
				if (datasaved != EnumSaveState.UNCHANGED)
					res = EnumSaveState.UPDATED;
			}
			return res;
		}
	}
	#endregion SelectConditionNode Class End
}
