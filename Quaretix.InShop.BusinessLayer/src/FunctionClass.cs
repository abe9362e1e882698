/*
 * Business object for a function class with a description, a short name and flags, plus a
 * collection that looks classes up by short name without regard to case, and an exception for
 * unknown function names. The collection builds its name table on the first string lookup from
 * every item in the collection, keyed by upper-cased ShortName, and reuses the table on later
 * lookups.
 */
using System;
using System.Collections.Generic;
using Quaretix.InShop.BusinessLayer.DynSql;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.MicroCore.Users.Rights;
using Quaretix.InShop.Misc.Exceptions;

namespace Quaretix.InShop.BusinessLayer
{
	public class FunctionClass : ISObjectBase
	{
		public FunctionClass(BusinessCore inBusinessCore, int PrimaryKey)
			: base(inBusinessCore, PrimaryKey)
		{ }

		protected FunctionClass(BusinessCore inBusinessCore, ObjectAttributes objAttrs)
			: base(inBusinessCore, objAttrs) { }

		public FunctionClass(BusinessCore inBusinessCore, ObjectData Data, string Property)
			: base(inBusinessCore, Data, Property)
		{ }

		public FunctionClass(BusinessCore inBusinessCore)
			: base((int)ISObjectTypeEnum.FUNCTION_CLASS, inBusinessCore)
		{ }

		public FunctionClass(BusinessCore inBusinessCore, string inExternalID, int NestID, bool InvokeErrorOnMissing)
			: base((int)ISObjectTypeEnum.FUNCTION_CLASS, inBusinessCore, inExternalID, NestID, InvokeErrorOnMissing)
		{ }

		#region Attributes

		/// <summary>
		/// Created by CreateAttributes only while it is still null.
		/// </summary>
		private FunctionClassAttributtes _Attributes;

		//pozicni klic
		public int IDFunctionClass
		{
			get { return _Attributes.IDFunctionClass; }
		}
		//text
		public string Description
		{
			get
			{
				CheckAttributes("Description");
				return _Attributes.Description;
			}
			set
			{
				_Attributes.Description = SetAttrribute(ref _Attributes.Description, value);
			}
		}
		//text
		public string ShortName
		{
			get
			{
				CheckAttributes("ShortName");
				return _Attributes.ShortName;
			}
			set
			{
				_Attributes.ShortName = SetAttrribute(ref _Attributes.ShortName, value);
			}
		}
		//vychozi pravo
		public bool DefaultRight
		{
			get
			{
				CheckAttributes("DefaultRight");
				return _Attributes.DefaultRight;
			}
			set
			{
				_Attributes.DefaultRight = SetAttrribute(ref _Attributes.DefaultRight, value);
			}
		}
		public bool Removable
		{
			get
			{
				CheckAttributes("Removable");
				return _Attributes.Removable;
			}
			set
			{
				_Attributes.Removable = SetAttrribute(ref _Attributes.Removable, value);
			}
		}
		public bool Interface
		{
			get
			{
				CheckAttributes("Interface");
				return _Attributes.Interface;
			}
			set
			{
				_Attributes.Interface = SetAttrribute(ref _Attributes.Interface, value);
			}
		}
		#endregion Attributes

		protected override void CreateAttributes()
		{ if (_Attributes == null) _Attributes = new FunctionClassAttributtes(); }
		protected override BaseAttributes Attributes { get { return _Attributes; } }

		protected override BaseModule Get_Module()
		{ return _BusinessCore.MicroCore.Users.Rights.FunctionClass; }

		protected override void SaveAttrs(bool CheckVersion)
		{
			base.SaveAttrs(CheckVersion);
		}
	}

	public class FunctionClassCollection : BasicCollection
	{
		internal FunctionClassCollection(BusinessCore inpBussinessCore, string inpName)
			: base(inpBussinessCore, inpName)
		{ }

		//ZADAVAM modul pro tuto kolekci.
		internal override BaseModule Get_Module()
		{ return _BusinessCore.MicroCore.Users.Rights.FunctionClass; }

		/// <summary>
		/// Předefinovaný indexerem, posunuty soucastí BaseBusinessObject
		/// </summary>
		public new FunctionClass this[int index]
		{ get { return (FunctionClass)GetObject(index); } }

		/// <summary>
		/// Null until the first string lookup, when fillTable builds it.
		/// </summary>
		internal Dictionary<string, FunctionClass> _table = null;

		/// <summary>
		/// Vrací objekt podle ShortName (bez ohledu na velikost písmen).
		/// </summary>
		public FunctionClass this[string name]
		{
			get
			{
				if (_table == null)
					fillTable();

				// The name is upper-cased to match the upper-cased keys, so "abc" and "ABC" find
				// the same entry; an unknown name returns null.
				if (_table.ContainsKey(name.ToUpper()))
					return _table[name.ToUpper()];
				return null;
			}
		}

		private void fillTable()
		{
			this._table = new Dictionary<string, FunctionClass>();
			// Full data is requested before each item's ShortName is read.
			OnlyShortDataRequired = false;
			for (int i = 0; i < Count; i++)
			{
				FunctionClass g = this[i];
				// Dictionary.Add throws ArgumentException when two items share a ShortName that
				// differs only in case.
				this._table.Add(g.ShortName.ToUpper(), g);
			}
		}
	}
}

namespace Quaretix.InShop.BusinessLayer
{
	public class EInvalidFunctionName : Exception
	{
		/// <summary>
		/// The message is a format string whose {0} receives the function name.
		/// </summary>
		public EInvalidFunctionName(string message, string functionName) : base(string.Format(message, functionName)) { }
		public EInvalidFunctionName(string functionName) : base(string.Format("Function {0} is not defined.", functionName)) { }
	}
}
