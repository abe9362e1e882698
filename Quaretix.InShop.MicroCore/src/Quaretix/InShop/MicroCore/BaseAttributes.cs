/*
 * Defines the base record type, whose primary-key accessors throw unless a subclass overrides
 * them, plus abstract layers that add object, setting-holder and language-dependency IDs.
 */
using System;

namespace Quaretix.InShop.MicroCore
{
	/******************************************************************************
		Popis datove struktury psedka pro tabulku.
	*******************************************************************************/
	[Serializable]
	public class BaseAttributes
	{
		public virtual bool IsLongPrimaryKey
		{
			get { return false; }
		}

		public virtual int GetPrimaryKey()
		{
			throw new Exception("PrimaryKey not implemented");
		}

		/// <summary>
		/// For int-keyed records, this widens GetPrimaryKey to long; a subclass that sets
		/// IsLongPrimaryKey to true must also override this method, or every call throws.
		/// </summary>
		public virtual long GetLongPrimaryKey()
		{
			if (IsLongPrimaryKey) throw new Exception("LongPrimaryKey is not implemented");
			return GetPrimaryKey();
		}

		public virtual void SetPrimaryKey(int Value)
		{
			throw new Exception("PrimaryKey not implemented");
		}

		/// <summary>
		/// The long setter does not fall back to the int setter, so long-keyed subclasses must
		/// override it separately.
		/// </summary>
		public virtual void SetPrimaryKey(long Value)
		{
			throw new Exception("PrimaryKey not implemented");
		}

	}

	[Serializable]
	public class ISObjectBaseAttributes : BaseAttributes
	{
		public int IDISObject;
	}

	public abstract class ISObjectBaseWithSettingAttributes : ISObjectBaseAttributes
	{
		public int IDSettingHolder = int.MinValue;
	}

	public abstract class LangISObjectBaseAttributes : ISObjectBaseAttributes
	{
		public int IDLanguageDependant = int.MinValue;
	}

	public abstract class LangISObjectBaseWithSettingAttributes : LangISObjectBaseAttributes
	{
		public int IDSettingHolder = int.MinValue;
	}
}
