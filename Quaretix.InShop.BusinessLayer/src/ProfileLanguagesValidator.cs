/*
 * Caps the number of items in a collection by the "language_count" restriction, read once in the
 * constructor from the shared restriction table. The limit stays -1 in demo mode, when the entry
 * is missing, or when conversion fails. Any limit of zero or less lets every collection pass.
 */
namespace Quaretix.InShop.BusinessLayer
{
    public class ProfileLanguagesValidator : ICollectionValidator
    {
        public int MaxAllowedCount { get; set; }
        public ProfileLanguagesValidator(BusinessCore core)
        {
            MaxAllowedCount = -1;
            if (!Global.Restrictions.Loaded)
            {
                Global.Restrictions.LoadData(core.DBEngineMod);
            }
            if (!Global.Restrictions.IsDemo)
            {
                if (Global.Restrictions.Table.ContainsKey("language_count"))
                    MaxAllowedCount = Misc.General.StaticFunctions.ConvertToInt(Global.Restrictions.Table["language_count"].Value, -1);
            }
        }

        public bool IsValid(BasicCollection coll)
        {
            if (MaxAllowedCount <= 0)
                return true;
            // The limit is inclusive: with 3 allowed, 3 items pass and 4 fail, and Validate turns
            // the failure into EDisabledByRestriction.
            if (coll.Count > MaxAllowedCount)
                return false;
            return true;
        }

        public void Validate(BasicCollection coll)
        {
            if (!IsValid(coll))
            {
                throw new Misc.Exceptions.EDisabledByRestriction($"Na prodejně je povoleno používat jen {MaxAllowedCount} jazyků.");
            }
        }
    }
}
