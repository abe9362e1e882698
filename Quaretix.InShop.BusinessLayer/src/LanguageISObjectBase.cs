/*
 * Loads shop business objects in a chosen language, trying a per-type cache first and falling back
 * to a database read that then fills the cache. The language-aware constructor takes this path
 * when the language ID is positive and uses the base class load otherwise. Cache reads and writes
 * build the same namespace string from the runtime type name, so each concrete type keeps its own
 * entries.
 */
using System;

namespace Quaretix.InShop.BusinessLayer;

/// <summary>
/// Bazova trida pro pracovni vrstvu Quaretix InShop s podporou jazykovych auxilii
/// </summary>
public class LanguageISObjectBase : ISObjectBase
{
	#region trida

	internal LanguageISObjectBase(int ISObjectType, BusinessCore inBusinessCore) : base(inBusinessCore)
	{
	}

	protected LanguageISObjectBase(BusinessCore inBusinessCore) : base(inBusinessCore)
	{
	}

	internal LanguageISObjectBase(BusinessCore inBusinessCore, int PrimaryKey) : base(inBusinessCore, PrimaryKey)
	{
	}

	internal LanguageISObjectBase(BusinessCore inBusinessCore, MicroCore.ObjectData Data, string Property) : base(inBusinessCore, Data, Property)
	{
	}

	protected LanguageISObjectBase()
	{
	}

	protected LanguageISObjectBase(BusinessCore inBusinessCore, int PrimaryKey, Language inLanguage) : base(inBusinessCore)
	{
		_SaveState = EnumSaveState.UNREAD;
		// A language ID of zero or below falls back to the base load, which takes no language.
		if (inLanguage.IDLanguage > 0) LoadByPrimaryKey(PrimaryKey, inLanguage.IDLanguage);
		else LoadByPrimaryKey(PrimaryKey);
	}
	
 public LanguageISObjectBase(BusinessCore inBusinessCore, string inExternalID, int NestID, bool InvokeErrorOnMissing, int ISObjectType)  
  : base(ISObjectType, inBusinessCore, inExternalID, NestID, InvokeErrorOnMissing) {
	}
	#region proces

	protected void LoadByPrimaryKey(int PrimaryKey, int LanguageID)
	{
		MicroCore.RESULT_STATE State;
		MicroCore.BaseData Data = AssignDataToMicroCore();
		Data.Data = LoadDataFromCache(PrimaryKey, LanguageID);
		// On a cache miss the data is read through the module's GetObjectData procedure, and any
		// result other than INVOKED throws the exception the core returns for that state.
		if (Data.Data == null)
		{
			MicroCore.BaseModule Module = Get_Module();
			BusinessConfig.SimpleProcedure Procedure = GetProcedure(Convert.ToString(MicroCore.EnumProcedureTypes.GetObjectData));
			string PrimaryKeyLabel = GetPrimaryKeyLabel();
			State = Module.ReadObjectRequest(PrimaryKey, ref Data, Procedure.SqlName, PrimaryKeyLabel, LanguageID);
			if (State != MicroCore.RESULT_STATE.INVOKED) throw _BusinessCore.GetExceptionByResult(State);
			Data.Data.Tables = Procedure.MappedTables;
			_Prefix = GetDataPrefix(Data);
			// The key is set before caching because SaveDataToCache takes its cache key from
			// Attributes rather than from the PrimaryKey argument.
			SetPrimaryKey(Data.Data);
			SaveDataToCache(_ObjectData, LanguageID);
		}
		// This runs on both paths, so a cache hit also sets the key.
		SetPrimaryKey(Data.Data);
	}

	/// <summary>
	/// Pokud je IN Objekt ulozen do cache, pak se Data z cache neloadnou znovu ale pouziji se ty co jsou v IN Objektu.
	/// </summary>
	protected virtual void SaveDataToCache(MicroCore.ObjectData Data, int LanguageID)
	{
		string NamespaceName = GetType().ToString().ToUpper();
		NamespaceName = "$$__" + NamespaceName + "_&_";
		// The entry expires twenty minutes after it is written and is stored under the same
		// namespace and language that LoadDataFromCache queries.
		_BusinessCore.Cache.Add(NamespaceName, Attributes.GetPrimaryKey().ToString(), Data, 0, LanguageID, 0, 0, 0, 3, System.DateTime.Now.AddMinutes(20));
	}

	protected virtual MicroCore.ObjectData LoadDataFromCache(int PrimaryKey, int LanguageID)
	{
		// For example, type Shop.Item gives "$$__SHOP.ITEM_&_". This must match the format in
		// SaveDataToCache, or lookups always miss.
		string NamespaceName = GetType().ToString().ToUpper();
		NamespaceName = "$$__" + NamespaceName + "_&_";
		object o = _BusinessCore.Cache.Get(NamespaceName, PrimaryKey.ToString(), 0, LanguageID, 0, 0, 0);
		// Returns null when nothing is cached or the entry is not ObjectData, which sends
		// LoadByPrimaryKey to the database.
		if (o != null && o is MicroCore.ObjectData) return (MicroCore.ObjectData)o;
		else return null;
	}

	#endregion

	#endregion
}
