/*
 * Builds a collection of processing-reason kinds whose filter properties become constraints on the
 * collection's query. Each restricting property writes the same constraint into two filter trees,
 * ViewFilter and DynamicSql, so that both stay in step. EnabledOnly and ForTargetType do this by
 * hand: they take constraint definitions from the core's configuration and keep backing fields
 * that record what has been applied. The remaining flags go through base-class boolean filter
 * helpers keyed by the constraint name. Constraints are added or removed only when a property's
 * value actually changes.
 */
using System;
using Quaretix.InShop.BusinessLayer.DynSql;

namespace Quaretix.InShop.BusinessLayer.GDPR {
    public class ProcessingReasonKindCollection : BasicCollection {
        public ProcessingReasonKindCollection(BusinessCore core, String Name)
            : base(core, Name) {

        }

        /// <summary>
        /// Protected variant that also passes an owning business object to the base collection.
        /// </summary>
        protected ProcessingReasonKindCollection(BusinessCore core, String Name, BaseBusinessObject Owner)
            : base(core, Name, Owner) {
        }

        /// <summary>
        /// Records whether this property has applied the IsEnabled constraint; the getter reports
        /// this field, not the filter trees themselves.
        /// </summary>
        private bool _EnabledOnly = false;
        /// <summary>
        /// Omezi kolekci na povolene druhy uceleu
        /// </summary>
        public bool EnabledOnly {
            get {
                return _EnabledOnly;
            }
            set {
                // Only a true-to-false or false-to-true change touches the filters; assigning the
                // current value again falls through to the final assignment without adding a
                // second constraint.
                if (_EnabledOnly) {
                    if (!value) {
                        // Looks up the applied IsEnabled equality constraint in each tree
                        // separately and removes it only where it is found.
                        WhereFilterValue f = ViewFilter.FilterRoot.IsAppliedConstr("IsEnabled", EnumCompareOperator.Equal);
                        if (f != null) ViewFilter.FilterRoot.RemoveFilterValue(f);
                        f = DynamicSql.FilterRoot.IsAppliedConstr("IsEnabled", EnumCompareOperator.Equal);
                        if (f != null) DynamicSql.FilterRoot.RemoveFilterValue(f);
                    }

                } else {
                    if (value) {
                        // The same configured constraint definition is added to both trees with
                        // value 1 and an equality operator, so only kinds whose IsEnabled equals 1
                        // remain.
                        var pt = _BusinessCore.Config.GetConstraint("IsEnabled");
                        //view
                        WhereFilterValue fv1 = ViewFilter.FilterRoot.AddFilterValue(pt);
                        fv1.Value = 1;
                        fv1.CompareOperator = EnumCompareOperator.Equal;
                        //curr
                        WhereFilterValue fv2 = DynamicSql.FilterRoot.AddFilterValue(pt);
                        fv2.Value = 1;
                        fv2.CompareOperator = EnumCompareOperator.Equal;
                    }
                }
                _EnabledOnly = value;
            }
        }


        /// <summary>
        /// Null means no target-type restriction; a non-null value is the type whose constraint is
        /// currently applied to both trees.
        /// </summary>
        private EnumPersonalDataTargetType? _ForTargetType = null;
        /// <summary>
        /// Omezi kolekci na povolene cilove typy informace objektu (pouzit vycet se zapornymi hodnotami)
        /// </summary>
        public EnumPersonalDataTargetType? ForTargetType {
            get {
                return _ForTargetType;
            }
            set {
                // Switching from one target type straight to another removes the old constraint
                // and adds the new one; setting the same value again changes nothing.
                if (_ForTargetType.HasValue) {
                    if (value != _ForTargetType) {
                        WhereFilterValue f = ViewFilter.FilterRoot.IsAppliedConstr("TargetType", Quaretix.InShop.BusinessLayer.DynSql.EnumCompareOperator.Equal);
                        if (f != null) ViewFilter.FilterRoot.RemoveFilterValue(f);
                        f = DynamicSql.FilterRoot.IsAppliedConstr("TargetType", Quaretix.InShop.BusinessLayer.DynSql.EnumCompareOperator.Equal);
                        if (f != null) DynamicSql.FilterRoot.RemoveFilterValue(f);
                    }

                }
                // Example: going from null to a type adds that type's constraint here. Going from
                // one type to another removes the old constraint in the block above and adds the
                // new one here. Going from a type to null removes the old one and adds nothing.
                if (value != _ForTargetType) {
                    if (value.HasValue) {
                        var pt = _BusinessCore.Config.GetConstraint("TargetType");
                        //view
                        WhereFilterValue fv1 = ViewFilter.FilterRoot.AddFilterValue(pt);
                        // The enum value is stored in the filter as a short.
                        fv1.Value = (short)value.Value;
                        fv1.CompareOperator = EnumCompareOperator.Equal;
                        //curr
                        WhereFilterValue fv2 = DynamicSql.FilterRoot.AddFilterValue(pt);
                        fv2.Value = (short)value.Value;
                        fv2.CompareOperator = EnumCompareOperator.Equal;
                    }
                }
                _ForTargetType = value;
            }
        }

        /// <summary>
        /// Omezi na uceleu pro generovane uzivateli
        /// </summary>
        public bool OnlyConsentRequired {
            get {
                // Unlike the two properties above, there is no backing field: the state is read
                // from and written to the filter through base-class helpers keyed by the
                // constraint name.
                return getBoolFilterCondition("ConsentRequired");
            }
            set {
                setBoolFilterCondition("ConsentRequired", value);
            }
        }

        /// <summary>
        /// Omezeni na nepropadle ucely
        /// </summary>
        public bool NotExpired {
            get {
                return getBoolFilterCondition("NotExpired");
            }
            set {
                setBoolFilterCondition("NotExpired", value);
            }
        }

        /// <summary>
        /// Omezeni na ucely ktere nemappuju na stare o-o optin/delete reseni
        /// </summary>
        public bool WithoutLegacy {
            // Returns the negation of the helper's result for IsForLegacy.
            get {
                return !getBoolFilterCondition("IsForLegacy");
            }
            set {
                // The setter is not a plain mirror of the getter: false removes the IsForLegacy
                // condition entirely, while true applies IsForLegacy equal to false through the
                // nullable helper.
                if (!value)
                    removeFilterCondition("IsForLegacy");
                else
                    setBoolFilterConditionNullable("IsForLegacy", false);
            }
        }

    }
}
