/*
 * Holds one language's record fields and maps the generic primary-key calls onto IDLanguage;
 * int.MinValue marks an unset key.
 */
using System;
using Quaretix.InShop.MicroCore;

[Serializable]
public class LanguageAttributes : ISObjectBaseAttributes
{
	public int IDLanguage = int.MinValue;

	public string Name = string.Empty;

	public int IDCurrency = int.MinValue;

	public bool IsDefault = false;

	public LanguageAttributes() { }

	public override int GetPrimaryKey()
	{
		return IDLanguage;
	}

	public override void SetPrimaryKey(int Value)
	{
		IDLanguage = Value;
	}
}
