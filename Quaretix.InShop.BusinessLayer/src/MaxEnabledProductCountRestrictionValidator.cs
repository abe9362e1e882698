/*
 * Narrows the product-count limit to products not marked Forbidden. The base collection is
 * filtered on Forbidden = false for the starting count. The add, edit and delete hooks change the
 * running count only when a product's enabled state actually changes. Adding a non-forbidden
 * product counts it, toggling Forbidden moves the product out of or into the count, and a deletion
 * counts only if the product was not forbidden before.
 */
using System;
using System.Threading.Tasks;

namespace Quaretix.InShop.BusinessLayer {
    public class MaxEnabledProductCountRestrictionValidator : MaxProductCountRestrictionValidator {

        public MaxEnabledProductCountRestrictionValidator(BusinessCore core)
            : base(core) {
        }
        protected MaxEnabledProductCountRestrictionValidator() : base() {
        }
        /// <summary>
        /// new hides the base CreateAsync, so the object built is this type and its
        /// GetProductCollection override shapes the starting count.
        /// </summary>
        public new static async Task<MaxEnabledProductCountRestrictionValidator> CreateAsync(BusinessCore core) {
            var validator = new MaxEnabledProductCountRestrictionValidator();
            await validator.InitAsync(core);
            return validator;
        }

        protected override ProductCollection GetProductCollection(BusinessCore core) {
            var list = base.GetProductCollection(core);
            list.setBoolFilterConditionNullable("Forbidden", false);
            return list;
        }
        public override void IncAddedCount(BaseBusinessObject obj) {
            Product p = obj as Product;
            if (p != null) {
                if  (!p.Forbidden)
                base.IncAddedCount(obj);
            }
        }
        public override void OnEdited(BaseBusinessObject obj) {
            Product p = obj as Product;
            if (p != null) {
                if (p.Forbidden != p.PrevForbidden) {
                    // For an inserted product that has an original object, the previous Forbidden
                    // flag is read from that original rather than from the edited copy.
                    Product originalVersion = p;
                    if (p.HasOriginalObject()  && p.IsInserted) {
                        originalVersion = p.GetOriginalObject() as Product;
                    }

                    // Example: PrevForbidden false and Forbidden now true counts as a deletion;
                    // PrevForbidden true and Forbidden now false counts as an addition.
                    if (p.Forbidden && !originalVersion.PrevForbidden) {
                        base.IncDeletedCount(obj);
                    }
                    else
                        if (originalVersion.PrevForbidden && !p.Forbidden) {
                            base.IncAddedCount(p);
                        }
                }
            }
        }
        public override void IncDeletedCount(BaseBusinessObject obj) {
            Product p = obj as Product;
            if (p != null) {
                Product originalVersion = p;
                if (p.HasOriginalObject() && p.IsInserted) {
                    originalVersion = p.GetOriginalObject() as Product;
                }
                if (originalVersion.PrevForbidden) {
                    // smazani pokud byl forbidden true, je ok, pokud nebyl, je nutne odecist
                } else {
                    base.IncDeletedCount(obj);
                }
            }
        }
    }
}
