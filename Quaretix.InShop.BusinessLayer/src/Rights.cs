/*
 * An access-right record that links a rights holder, a function class and an optional IS object
 * with a boolean Right. It is stored as a RightsAttributes record and loaded through the
 * rights-to-IS-object module. The constructors either load an existing record by those three
 * entities through LoadByAsociateEntities or, in the variant that takes a Right flag, start a new
 * record marked INSERTED when none exists. A missing IS object is stored as int.MinValue in
 * IDISObject. Target and TargetISObject both read and write that one IDISObject, each keeping its
 * own cached object.
 */
using System;
using Quaretix.InShop.MicroCore;


namespace Quaretix.InShop.BusinessLayer
	{
	#region BaseRights

	//--------------------------------------------------------------------------------
	
	#region Rights
	
	public class Rights : BaseBusinessObject
		{
		RightsHolder _RightsHolder;
		FunctionClass _FunctionClass;
		/// <summary>
		/// _ISObjectBase caches the object for Target and _ISObject the one for TargetISObject;
		/// both are keyed by the single IDISObject attribute.
		/// </summary>
		ISObjectBase _ISObjectBase;
		ISObject _ISObject;


		MicroCore.Users.Rights.RightsAttributes _Attributes = new Quaretix.InShop.MicroCore.Users.Rights.RightsAttributes();

		#region Property

		public int IDRight
			{
			get { return _Attributes.IDRight; }
			}
		public int IDRightsHolder
			{
			get { return _Attributes.IDRightsHolder; }
			internal set { _Attributes.IDRightsHolder = SetAttrribute(ref _Attributes.IDRightsHolder, value); }
			}
		public int IDISObject
			{
			get
				{
				CheckAttributes();
				return _Attributes.IDISObject;
				}
			internal set
				{
				_Attributes.IDISObject = SetAttrribute(ref _Attributes.IDISObject, value);
				}
			}
		public int IDFunctionClass
			{
			get
				{
				CheckAttributes("IDFunctionClass");
				return _Attributes.IDFunctionClass;
				}
			internal set { _Attributes.IDFunctionClass = SetAttrribute(ref _Attributes.IDFunctionClass, value); }
			}


		public bool Right
			{
			get
				{
				CheckAttributes();
				return _Attributes.Right;
				}
			set { _Attributes.Right = SetAttrribute(ref _Attributes.Right, value); }
			}

		public RightsHolder RightsHolder
			{
			// Unlike FunctionClass, no lazy load by IDRightsHolder is done here; it returns only
			// what a setter or the insert path of a constructor stored.
			get { return _RightsHolder; }
			set { _RightsHolder = (RightsHolder)SetProperty(_RightsHolder, value, 
									  ref _Attributes.IDRightsHolder, value != null ? value.IDRightsHolder : int.MinValue); }
			}
		public FunctionClass FunctionClass
			{
			get { return _FunctionClass = (FunctionClass)GetPropertyValue("FunctionClass", _FunctionClass, IDFunctionClass); }
			internal set { _FunctionClass = (FunctionClass)SetProperty(_FunctionClass, value,
								  ref _Attributes.IDFunctionClass, value != null ? value.IDFunctionClass : int.MinValue); }
			}

		/// <summary>
		/// Slouzi pouze pro nahrazeni ISObjectBase pro Recommended produkty (prirazeni produktu na produkt)
		/// </summary>
		public ISObject TargetISObject
			{
			get { return _ISObject = (ISObject)GetPropertyValue("TargetISObject", _ISObject, this.IDISObject); }
			// Writes IDISObject from value.IDISObject, while Target's setter uses
			// value.ISObject.IDISObject; setting one leaves the other property's cached object
			// unchanged.
			set { _ISObject = (ISObject)SetProperty(_ISObject, value,
								  ref _Attributes.IDISObject, value != null ? value.IDISObject : int.MinValue); }
			}
		public ISObjectBase Target
			{
			get { return _ISObjectBase = GetISObjectBasePropertyValueByIDISObject("Target", _ISObjectBase, this.IDISObject); }
			set { _ISObjectBase = (ISObjectBase)SetISObjectBasePropertyByIDISObject(_ISObjectBase, value, ref _Attributes.IDISObject, value != null ? value.ISObject.IDISObject : int.MinValue); }
			}

		#endregion

		

		#region Construkory

		internal Rights(BusinessCore inBusinessCore, int PrimaryKey)
			: base(inBusinessCore, PrimaryKey) { }

		public Rights(BusinessCore inBusinessCore, ObjectData Data, string Property)
			: base(inBusinessCore, Data, Property) { }

		public Rights(BusinessCore inBusinessCore, System.Reflection.PropertyInfo[] propertyInfos, object[] KeyObjects)
			: base(inBusinessCore, propertyInfos, KeyObjects)
			{
			// On a new record a zero IDISObject becomes int.MinValue, the same value this class
			// writes when there is no IS object.
			if (SaveState == EnumSaveState.INSERTED)
				{
				//dava se do ISObject implicitni ISObject - je potreba to zmenit
				if (_Attributes.IDISObject == 0)
					_Attributes.IDISObject = int.MinValue;
				}
			}

		internal Rights(BusinessCore inBusinessCore, RightsHolder inRightHolder, FunctionClass inFunction, bool Right)
			: this(inBusinessCore, inRightHolder, inFunction, Right, null) { }

		internal Rights(BusinessCore inBusinessCore, RightsHolder inRightHolder, FunctionClass inFunction, bool Right, ISObjectBase inISObjectBase)
			: base(inBusinessCore)
			{
			// An existing record is loaded and its Right is then overwritten through the property,
			// so the change goes through SetAttrribute. If EdbItmNotExists is thrown, a new record
			// is built from the inputs instead. Example: holder 5, function 7, no IS object and
			// nothing stored gives IDISObject int.MinValue and SaveState INSERTED.
			try
				{
				LoadByAsociateEntities(inRightHolder, inFunction, inISObjectBase);
				this.Right = Right;
				}
			catch (Misc.Exceptions.EdbItmNotExists)
				{
				_Attributes.IDRightsHolder = inRightHolder.IDRightsHolder;
				_RightsHolder = inRightHolder;
				_Attributes.IDFunctionClass = inFunction.IDFunctionClass;
				_FunctionClass = inFunction;
				_Attributes.IDISObject = inISObjectBase == null ? int.MinValue : inISObjectBase.IDISObject;
				_ISObjectBase = inISObjectBase;
				// On the insert path Right is written straight into the attributes, without
				// SetAttrribute.
				_Attributes.Right = Right;

				_SaveState = EnumSaveState.INSERTED;
				}
			}


		internal Rights(BusinessCore inBusinessCore, RightsHolder inRightHolder, FunctionClass inFunction)
			: this(inBusinessCore, inRightHolder, inFunction, null) { }

		/// <summary>
		/// No fallback here: if nothing matches, the exception from LoadByAsociateEntities reaches
		/// the caller.
		/// </summary>
		internal Rights(BusinessCore inBusinessCore, RightsHolder inRightHolder, FunctionClass inFunction, ISObjectBase inISObjectBase)
			: base(inBusinessCore)
			{
			LoadByAsociateEntities(inRightHolder, inFunction, inISObjectBase);
			}


		protected void LoadByAsociateEntities(RightsHolder holder, FunctionClass function, ISObjectBase isObjectBase)
			{
			MicroCore.RESULT_STATE result = MicroCore.RESULT_STATE.OK;
			MicroCore.BaseData data = AssignDataToMicroCore();
			MicroCore.Users.Rights.RightsToISObjectModule module = _BusinessCore.MicroCore.Users.Rights.RightsToISObject;
			BusinessConfig.SimpleProcedure procLoadByAssociatedEntities = GetProcedure("LoadByBindEntitites");
			// A null isObjectBase is sent as Int32.MinValue, the same key the insert path stores,
			// so a right without an IS object is looked up by that value.
			int isObjIdISObject = isObjectBase == null ? Int32.MinValue : isObjectBase.IDISObject;
			result = module.ReadByBindEntities(holder.IDRightsHolder, function.IDFunctionClass, isObjIdISObject, ref data, procLoadByAssociatedEntities.SqlName);
			// Only READED (the one success value) counts as success; any other result is turned into an
			// exception.
			if (result == MicroCore.RESULT_STATE.READED)
				{
				// The procedure's mapped tables are attached to the read data before it is copied
				// into this object's attributes.
				data.Data.Tables = procLoadByAssociatedEntities.MappedTables;
				AssignDataFromMicroCore(data);
				}
			else
				throw _BusinessCore.GetExceptionByResult(result);
			}
			
		/// <summary>
		/// Recreates the attribute record only when it is null; an existing one is kept.
		/// </summary>
		protected override void CreateAttributes()
			{
			if (_Attributes == null)
				_Attributes = new Quaretix.InShop.MicroCore.Users.Rights.RightsAttributes();
			}
		#endregion
		// konec of constructors


		#region Specific for inherited classes

		protected override MicroCore.BaseAttributes Attributes
			{
			get
				{
				return _Attributes;
				}
			}

		protected override MicroCore.BaseModule Get_Module()
			{
			// The same module that LoadByAsociateEntities reads through.
			return _BusinessCore.MicroCore.Users.Rights.RightsToISObject;
			}
		#endregion
		}
	

		#endregion // Rights

	}
	#endregion
