/*
 * Declares the collection types for condition nodes and conditions. The plain constructors take
 * only a core and a name. Owner-bound instances can only be made through the ForParent subclasses,
 * because the owner constructors on the base types are protected.
 */
namespace Quaretix.InShop.BusinessLayer
{
	#region SelectConditionNodeCollection Collection Begin
	public class SelectConditionNodeCollection: BasicCollection
	{
		public SelectConditionNodeCollection(BusinessCore inpBussinessCore, string inpName) : base(inpBussinessCore, inpName) {}
		protected SelectConditionNodeCollection(BusinessCore inpBussinessCore, string inpName, SelectConditionNode Owner) : base(inpBussinessCore, inpName, Owner) {}
	}
	#endregion SelectConditionNodeCollection Collection End

	#region SelectConditionNodeForParentCollection Collection Begin
	public class SelectConditionNodeForParentCollection: SelectConditionNodeCollection
	{
		/// <summary>
		/// Type that SelectConditionNode.SelectConditionNodes creates to hold the child nodes of
		/// its owner.
		/// </summary>
		public SelectConditionNodeForParentCollection(BusinessCore inpBussinessCore, string inpName, SelectConditionNode Owner) : base(inpBussinessCore, inpName, Owner) {}
	}
	#endregion SelectConditionNodeForParentCollection Collection End

	#region SelectConditionCollection Collection Begin
	public class SelectConditionCollection : BasicCollection
	{
		public SelectConditionCollection(BusinessCore inpBussinessCore, string inpName) : base(inpBussinessCore, inpName) {}
		protected SelectConditionCollection(BusinessCore inpBussinessCore, string inpName, SelectConditionNode Owner) : base(inpBussinessCore, inpName, Owner) {}
	}
	#endregion SelectConditionCollection Collection End

	#region SelectConditionForParentCollection Collection Begin
	public class SelectConditionForParentCollection: SelectConditionCollection
	{
		/// <summary>
		/// Type that SelectConditionNode.SelectConditions creates to hold the leaf conditions of
		/// its owner.
		/// </summary>
		public SelectConditionForParentCollection(BusinessCore inpBussinessCore, string inpName, SelectConditionNode Owner) : base(inpBussinessCore, inpName, Owner) {}
	}
	#endregion SelectConditionForParentCollection Collection End
}
