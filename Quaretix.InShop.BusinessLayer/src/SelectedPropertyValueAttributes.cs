/*
 * Holds the stored fields of a selected property value. The refinement ID doubles as the primary
 * key, and int.MinValue is the starting value for both IDs.
 */
namespace Quaretix.InShop.BusinessLayer {
    using Quaretix.InShop.MicroCore;
    using Quaretix.InShop.DatabaseLayer;
    using Quaretix.InShop.Misc.Exceptions;

    public class SelectedPropertyValueAttributes : BaseAttributes {
        public int IDProductPropertyRefinement = int.MinValue;
        public object SelectedValue = null;
        public int IDProductPropertyTextValue = int.MinValue;

		public override int GetPrimaryKey() {
			return IDProductPropertyRefinement;
		}

		public override void SetPrimaryKey(int Value) {
			IDProductPropertyRefinement = Value;
		}
    }
}
