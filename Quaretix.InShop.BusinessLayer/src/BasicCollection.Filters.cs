/*
 * Keeps a business collection's filter and sort settings in two parallel trees, ViewFilter and
 * DynamicSql, and mirrors each condition or ordering change into both. The filter methods first
 * look up an applied constraint value by name and compare operator and update it in place when
 * found. Otherwise they resolve the constraint from the business configuration and add new values,
 * throwing EConfigMissing when the name is unknown. The same part also records item changes as
 * save information, builds key-based sub-selections and name-sorted views, and compares bound key
 * values. Sub-selections made by SelectForKeys register with their source, so later items can be
 * forwarded to them.
 */
namespace Quaretix.InShop.BusinessLayer {
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Collections.Concurrent;
	using System.Threading.Tasks;

	using Misc.Exceptions;
	using Quaretix.InShop.Modules;
	using Quaretix.InShop.BusinessLayer.DynSql;
	using System.Linq;
	using Quaretix.InShop.BusinessLayer.DataExchangeConfig;

	/// <summary>
	/// Predstavuje kolekciu objektov obchodnej vrstvy
	/// </summary>
	public partial class BasicCollection : InShopCollection, IInShopCollection {

		/// <summary>
		/// Set value of bool filtr.
		/// </summary>
		/// <param name="constraintName">Name of bool constraint.</param>
		/// <param name="value">True or false value, if null then remove filter constraint.</param>
		public void setBoolFilterConditionNullable(string constraintName, bool? value) {
			// A null value removes the condition, true stores 1 and false stores 0, always with
			// the Equals operator. Example: false gives 0, which goes into an existing view entry
			// and, through setSqlFilterValue, into the SQL entry if one is applied.
			WhereFilterValue fValue = ViewFilter.FilterRoot.IsAppliedConstr(constraintName, EnumCompareOperator.Equals);
			// Only an explicit false maps to 0. True and null keep 1, though for null the number
			// is never stored.
			int numericValue = 1;
			if (value != null && value == false)
				numericValue = 0;
			// An existing view entry is updated or removed here. The SQL tree is updated only when
			// it already holds a matching Equals entry.
			if (fValue != null) {
				if (value == null)
					ViewFilter.FilterRoot.RemoveFilterValue(fValue);
				else {
					// The view filter value is updated here, and the matching SQL filter value with it.
					fValue.Value = numericValue;
					setSqlFilterValue(constraintName, numericValue);
				}
			}
			else {
				// With no view entry, a non-null value adds a fresh Equals entry to both trees,
				// which needs the constraint to exist in the configuration.
				if (value != null) {
					BusinessConfig.ConstraintDef constraint = _BusinessCore.Config.GetConstraint(constraintName);
					if (constraint == null)
						throw new EConfigMissing(string.Format("Constraint {0} is not defined", constraintName));
					fValue = ViewFilter.FilterRoot.AddFilterValue(constraint);
					fValue.CompareOperator = EnumCompareOperator.Equals;
					fValue.Value = numericValue;
					fValue = DynamicSql.FilterRoot.AddFilterValue(constraint);
					fValue.CompareOperator = EnumCompareOperator.Equals;
					fValue.Value = numericValue;
				}
			}
			// SQL removal runs apart from the view branch, so a null value clears the SQL entry
			// even when the view tree had none.
			if (value == null) {
				fValue = DynamicSql.FilterRoot.IsAppliedConstr(constraintName, EnumCompareOperator.Equals);
				if (fValue != null) DynamicSql.FilterRoot.RemoveFilterValue(fValue);
			}
		}

		/// <summary>
		/// Writes a value into the SQL tree's Equals entry for the constraint. When none is
		/// applied, the call does nothing and adds nothing.
		/// </summary>
		private void setSqlFilterValue(string constraintName, object value) {
			WhereFilterValue sqlValue = DynamicSql.FilterRoot.IsAppliedConstr(constraintName, EnumCompareOperator.Equals);
			if (sqlValue != null)
				sqlValue.Value = value;
		}

		/// <summary>
		/// Nastavi triedenie objektov kolekcie podla ulozeneho dotazu
		/// </summary>
		/// <param name="constraintName">Nazov ulozeneho dotazu</param>
		/// <param name="descending">Smer triedenia</param>
		public void setOrdering(string constraintName, bool descending) {
			// Both ordering lists are cleared before the constraint lookup, so an unknown name
			// throws EConfigMissing and leaves the collection with no ordering at all.
			ViewFilter.Ordering.Clear();
			DynamicSql.Ordering.Clear();
			BusinessConfig.ConstraintDef constraint = _BusinessCore.Config.GetConstraint(constraintName);
			if (constraint == null)
				throw new EConfigMissing(string.Format("Constraint {0} is not defined", constraintName));
			Ordering ordering = new Ordering(constraint);
			ordering.IsDesc = descending;
			// Adding to both lists keeps the view and the generated SQL sorted the same way.
			ViewFilter.Ordering.Add(ordering);
			DynamicSql.Ordering.Add(ordering);
		}

		/// <summary>
		/// Prida triedenie objektov kolekcie podla ulozeneho dotazu
		/// </summary>
		/// <param name="constraintName">Nazov ulozeneho dotazu</param>
		/// <param name="descending">Smer triedenia (true ... DESC, false ... ASC</param>
		public void addOrdering(string constraintName, bool descending) {
			// Unlike setOrdering, existing orderings stay in place and the new one is appended
			// after them in both lists. An unknown name throws before either list changes.
			BusinessConfig.ConstraintDef constraint = _BusinessCore.Config.GetConstraint(constraintName);
			if (constraint == null)
				throw new EConfigMissing(string.Format("Constraint {0} is not defined", constraintName));
			Ordering ordering = new Ordering(constraint);
			ordering.IsDesc = descending;
			ViewFilter.Ordering.Add(ordering);
			DynamicSql.Ordering.Add(ordering);
		}

		/// <summary>
		/// Odstrani z filtra podmienku podla ulozeneho dotazu viazaneho na filter
		/// </summary>
		/// <param name="constraintName">Nazov ulozeneho dotazu</param>
		public void removeFilterCondition(string constraintName) {
			// Each tree is searched first for an Equals entry, then for a NotNull one, which is
			// how setFilterCondition stores a null value. At most one entry is removed per tree.
			WhereFilterValue fValue = ViewFilter.FilterRoot.IsAppliedConstr(constraintName, EnumCompareOperator.Equals);
			if (fValue == null)
				fValue = ViewFilter.FilterRoot.IsAppliedConstr(constraintName, EnumCompareOperator.NotNull);
			if (fValue != null) {
				ViewFilter.FilterRoot.RemoveFilterValue(fValue);
			}
			// The SQL tree is searched on its own, so it is cleared even if the view tree held no
			// entry.
			fValue = DynamicSql.FilterRoot.IsAppliedConstr(constraintName, EnumCompareOperator.Equals);
			if (fValue == null)
				fValue = DynamicSql.FilterRoot.IsAppliedConstr(constraintName, EnumCompareOperator.NotNull);
			if (fValue != null) {
				DynamicSql.FilterRoot.RemoveFilterValue(fValue);
			}
		}

		/// <summary>
		/// Odstrani z filtra podmienku podla ulozeneho dotazu viazaneho na filter
		/// </summary>
		/// <param name="constraintName">Nazov ulozeneho dotazu</param>
		/// <param name="op">Operator ktorym bola splnena druha podmienka</param>
		public void removeFilterCondition(string constraintName, EnumCompareOperator op) {
			// Only an entry with exactly this operator is removed. Entries of the same constraint
			// under other operators stay.
			WhereFilterValue fValue = ViewFilter.FilterRoot.IsAppliedConstr(constraintName, op);
			if (fValue != null) {
				ViewFilter.FilterRoot.RemoveFilterValue(fValue);
			}
			fValue = DynamicSql.FilterRoot.IsAppliedConstr(constraintName, op);
			if (fValue != null) {
				DynamicSql.FilterRoot.RemoveFilterValue(fValue);
			}
		}

		/// <summary>
		/// Shorthand that filters by equality. A null value still becomes a NotNull entry.
		/// </summary>
		public void setFilterCondition(string constraintName, object value) {
			setFilterCondition(constraintName, value, EnumCompareOperator.Equals);
		}

		/// <summary>
		/// The parameter named notNullOperator is the operator used for non-null values; a null
		/// value stores NotNull with a null Value instead. The lookup tries that operator, then
		/// NotNull, so one entry is reused across calls. Example: setFilterCondition("X", null)
		/// adds an entry with NotNull and null. A later setFilterCondition("X", 7) finds it through
		/// the NotNull lookup and turns it into Equals with 7, without adding a second entry.
		/// </summary>
		public void setFilterCondition(string constraintName, object value, EnumCompareOperator notNullOperator) {
			WhereFilterValue fValue = ViewFilter.FilterRoot.IsAppliedConstr(constraintName, notNullOperator);
			if (fValue == null)
				fValue = ViewFilter.FilterRoot.IsAppliedConstr(constraintName, EnumCompareOperator.NotNull);
			if (fValue != null) {
				if (value == null) {
					fValue.Value = null;
					fValue.CompareOperator = EnumCompareOperator.NotNull;
				}
				else {
					fValue.CompareOperator = notNullOperator;
					fValue.Value = value;
				}
			}
			else {
				// A new entry gets NotNull when the value is null, otherwise the requested
				// operator.
				EnumCompareOperator realCompOp = notNullOperator;
				if (value == null) {
					realCompOp = EnumCompareOperator.NotNull;
				}
				BusinessConfig.ConstraintDef constraint = _BusinessCore.Config.GetConstraint(constraintName);
				if (constraint == null)
					throw new EConfigMissing(string.Format("Constraint {0} is not defined", constraintName));
				fValue = ViewFilter.FilterRoot.AddFilterValue(constraint);
				fValue.CompareOperator = realCompOp;
				fValue.Value = value;
			}

			// The SQL tree repeats the same steps independently, so it is brought in line even
			// when its state differs from the view tree.
			fValue = DynamicSql.FilterRoot.IsAppliedConstr(constraintName, notNullOperator);
			if (fValue == null)
				fValue = DynamicSql.FilterRoot.IsAppliedConstr(constraintName, EnumCompareOperator.NotNull);
			if (fValue != null) {
				if (value == null) {
					fValue.Value = null;
					fValue.CompareOperator = EnumCompareOperator.NotNull;
				}
				else {
					fValue.CompareOperator = notNullOperator;
					fValue.Value = value;
				}
			}
			else {
				EnumCompareOperator realCompOp = notNullOperator;
				if (value == null) {
					realCompOp = EnumCompareOperator.NotNull;
				}
				// The constraint is resolved again here because the view branch may have updated
				// an existing entry without looking it up.
				BusinessConfig.ConstraintDef constraint = _BusinessCore.Config.GetConstraint(constraintName);
				if (constraint == null)
					throw new EConfigMissing(string.Format("Constraint {0} is not defined", constraintName));
				fValue = DynamicSql.FilterRoot.AddFilterValue(constraint);
				fValue.CompareOperator = realCompOp;
				fValue.Value = value;
			}
		}

		/// <summary>
		/// Builds a two-constraint OR group sharing one value. Passing null as the third name means
		/// only two constraints take part.
		/// </summary>
		public void setOrFilterCondition(string constraintName1, string constraintName2, object value) {
			setOrFilterCondition(constraintName1, constraintName2, null, value);
		}

		/// <summary>
		/// Builds or updates an OR group in which each named constraint is compared with the same
		/// value using Equals. The group counts as present only when the first two constraints
		/// already have Equals entries in the view tree.
		/// </summary>
		public void setOrFilterCondition(string constraintName1, string constraintName2, string constraintName3, object value) {
			WhereFilterValue fValue1, fValue2;
			WhereFilterValue fValue3 = null;
			fValue1 = ViewFilter.FilterRoot.IsAppliedConstr(constraintName1, EnumCompareOperator.Equals);
			fValue2 = ViewFilter.FilterRoot.IsAppliedConstr(constraintName2, EnumCompareOperator.Equals);
			if (!String.IsNullOrEmpty(constraintName3))
				fValue3 = ViewFilter.FilterRoot.IsAppliedConstr(constraintName3, EnumCompareOperator.Equals);
			// A null value removes the OR operator holding the first constraint's entry, in the
			// view tree and, when found, in the SQL tree. Otherwise the value is written into each
			// entry found, and the third constraint changes only if it was already applied.
			if (fValue1 != null && fValue2 != null) {
				if (value == null) {
					ViewFilter.FilterRoot.RemoveFilterOperator(fValue1.Parent);
					WhereFilterValue sqlValue1 = DynamicSql.FilterRoot.IsAppliedConstr(constraintName1, EnumCompareOperator.Equals);
					if (sqlValue1 != null) DynamicSql.FilterRoot.RemoveFilterOperator(sqlValue1.Parent);
				}
				else {
					fValue1.Value = value;
					fValue2.Value = value;
					setSqlFilterValue(constraintName1, value);
					setSqlFilterValue(constraintName2, value);
					if (fValue3 != null) {
						fValue3.Value = value;
						setSqlFilterValue(constraintName3, value);
					}
				}
			}
			else {
				// When no group exists, a null value does nothing. Otherwise an OR operator is
				// added to each tree, and each constraint gets one Equals entry under each.
				if (value != null) {
					FilterBindOperator filterOp = ViewFilter.FilterRoot.AddFilterOperator(EnumBindOperator.OR);
					FilterBindOperator sqlOp = DynamicSql.FilterRoot.AddFilterOperator(EnumBindOperator.OR);
					BusinessConfig.ConstraintDef constraint = _BusinessCore.Config.GetConstraint(constraintName1);
					if (constraint == null)
						throw new EConfigMissing(string.Format("Constraint {0} is not defined", constraintName1));
					// fValue1 is reused: first for the view entry, then for the SQL entry built
					// from the same constraint definition.
					fValue1 = filterOp.AddFilterValue(constraint);
					fValue1.CompareOperator = EnumCompareOperator.Equals;
					fValue1.Value = value;
					fValue1 = sqlOp.AddFilterValue(constraint);
					fValue1.CompareOperator = EnumCompareOperator.Equals;
					fValue1.Value = value;
					constraint = _BusinessCore.Config.GetConstraint(constraintName2);
					if (constraint == null)
						throw new EConfigMissing(string.Format("Constraint {0} is not defined", constraintName2));
					fValue2 = filterOp.AddFilterValue(constraint);
					fValue2.CompareOperator = EnumCompareOperator.Equals;
					fValue2.Value = value;
					fValue2 = sqlOp.AddFilterValue(constraint);
					fValue2.CompareOperator = EnumCompareOperator.Equals;
					fValue2.Value = value;
					// The third constraint is optional; a null or empty name skips it.
					if (!String.IsNullOrEmpty(constraintName3)) {
						constraint = _BusinessCore.Config.GetConstraint(constraintName3);
						if (constraint == null)
							throw new EConfigMissing(string.Format("Constraint {0} is not defined", constraintName3));
						fValue3 = filterOp.AddFilterValue(constraint);
						fValue3.CompareOperator = EnumCompareOperator.Equals;
						fValue3.Value = value;
						fValue3 = sqlOp.AddFilterValue(constraint);
						fValue3.CompareOperator = EnumCompareOperator.Equals;
						fValue3.Value = value;
					}
				}
			}
		}

        /// <summary>
        /// Builds the same OR group as above, but each constraint gets its own value.
        /// </summary>
        public void setOrFilterCondition(string constraintName1, object value1, string constraintName2, object value2, string constraintName3, object value3)
        {
            WhereFilterValue fValue1, fValue2;
            WhereFilterValue fValue3 = null;
            fValue1 = ViewFilter.FilterRoot.IsAppliedConstr(constraintName1, EnumCompareOperator.Equals);
            fValue2 = ViewFilter.FilterRoot.IsAppliedConstr(constraintName2, EnumCompareOperator.Equals);
            if (!String.IsNullOrEmpty(constraintName3))
                fValue3 = ViewFilter.FilterRoot.IsAppliedConstr(constraintName3, EnumCompareOperator.Equals);
            if (fValue1 != null && fValue2 != null)
            {
                // The group is removed only when both the first and second values are null. value3
                // plays no part in this choice.
                if (value1 == null && value2 == null)
                {
                    ViewFilter.FilterRoot.RemoveFilterOperator(fValue1.Parent);
                    WhereFilterValue sqlValue1 = DynamicSql.FilterRoot.IsAppliedConstr(constraintName1, EnumCompareOperator.Equals);
                    if (sqlValue1 != null) DynamicSql.FilterRoot.RemoveFilterOperator(sqlValue1.Parent);
                }
                else
                {
                    // A value may be null here when only one of the first two is null. It is
                    // stored as is, and the operator is left unchanged.
                    fValue1.Value = value1;
                    fValue2.Value = value2;
                    setSqlFilterValue(constraintName1, value1);
                    setSqlFilterValue(constraintName2, value2);
                    if (fValue3 != null)
                    {
                        fValue3.Value = value3;
                        setSqlFilterValue(constraintName3, value3);
                    }
                }
            }
            else
            {
                // A new group is created only when value1 is non-null. value2 and value3 may be
                // null and are stored with Equals.
                if (value1 != null)
                {
                    FilterBindOperator filterOp = ViewFilter.FilterRoot.AddFilterOperator(EnumBindOperator.OR);
                    FilterBindOperator sqlOp = DynamicSql.FilterRoot.AddFilterOperator(EnumBindOperator.OR);
                    BusinessConfig.ConstraintDef constraint = _BusinessCore.Config.GetConstraint(constraintName1);
                    if (constraint == null)
                        throw new EConfigMissing(string.Format("Constraint {0} is not defined", constraintName1));
                    fValue1 = filterOp.AddFilterValue(constraint);
                    fValue1.CompareOperator = EnumCompareOperator.Equals;
                    fValue1.Value = value1;
                    fValue1 = sqlOp.AddFilterValue(constraint);
                    fValue1.CompareOperator = EnumCompareOperator.Equals;
                    fValue1.Value = value1;
                    constraint = _BusinessCore.Config.GetConstraint(constraintName2);
                    if (constraint == null)
                        throw new EConfigMissing(string.Format("Constraint {0} is not defined", constraintName2));
                    fValue2 = filterOp.AddFilterValue(constraint);
                    fValue2.CompareOperator = EnumCompareOperator.Equals;
                    fValue2.Value = value2;
                    fValue2 = sqlOp.AddFilterValue(constraint);
                    fValue2.CompareOperator = EnumCompareOperator.Equals;
                    fValue2.Value = value2;
                    if (!String.IsNullOrEmpty(constraintName3))
                    {
                        constraint = _BusinessCore.Config.GetConstraint(constraintName3);
                        if (constraint == null)
                            throw new EConfigMissing(string.Format("Constraint {0} is not defined", constraintName3));
                        fValue3 = filterOp.AddFilterValue(constraint);
                        fValue3.CompareOperator = EnumCompareOperator.Equals;
                        fValue3.Value = value3;
                        fValue3 = sqlOp.AddFilterValue(constraint);
                        fValue3.CompareOperator = EnumCompareOperator.Equals;
                        fValue3.Value = value3;
                    }
                }
            }
        }

        /// <summary>
        /// The map is static, so every collection instance shares one map keyed by type.
        /// ConcurrentDictionary allows access from several threads at once.
        /// </summary>
        protected static ConcurrentDictionary<Type, bool> _ContainsProductDataByType = new ConcurrentDictionary<Type, bool>();

		/// <summary>
		/// Filled by fillFulltextOptions when the class's static fields are initialized, and shared
		/// by all instances.
		/// </summary>
		private static FulltextOptions _fulltextOptions = fillFulltextOptions();


		/// <summary>
		/// Calls RestoreSaveState on each business object in the list, skipping null and other
		/// entries. With resetParentPrimaryKey, each object also gets this collection's
		/// ParentObject through ResetParentPrimaryKey.
		/// </summary>
		internal void RestoreSaveStates(bool resetParentPrimaryKey) {
			for (int i = 0; i < List.Count; i++) {
				if (List[i] != null && List[i] is BaseBusinessObject) {
					BaseBusinessObject baseObject = List[i] as BaseBusinessObject;
					baseObject.RestoreSaveState();
					if (resetParentPrimaryKey) {
						baseObject.ResetParentPrimaryKey(ParentObject);
					}
				}
			}
		}

		/// <summary>
		/// Passes the clean-up down to each business object in the list; null and other entries are
		/// skipped.
		/// </summary>
		internal void CleanInnerObjectsList() {
			for (int i = 0; i < List.Count; i++) {
				if (List[i] != null && List[i] is BaseBusinessObject) {
					BaseBusinessObject baseObject = List[i] as BaseBusinessObject;
					baseObject.CleanInnerObjectsList();
				}
			}
		}

		/// <summary>
		/// Holds a property name, its cached lower-case form and a Hashtable of indexes.
		/// </summary>
		private class TreeIndexes {

			private string _PropertyName;
			private string _lPropertyName;

			public string PropertyName {
				get { return _PropertyName; }
				// Setting the name drops the cached lower-case form, so LPropertyName recomputes
				// it.
				set {
					_PropertyName = value;
					_lPropertyName = null;
				}
			}

			public string LPropertyName {
				get {
					// Computed lazily with culture-sensitive ToLower and then cached. A null
					// PropertyName throws here.
					if (_lPropertyName == null) _lPropertyName = _PropertyName.ToLower();
					return _lPropertyName;
				}
			}

			public Hashtable Indexes {
				get { return _Indexes; }
				set { _Indexes = value; }
			}

			/// <summary>
			/// Starts as an empty table, so Indexes is not null unless a caller sets it so.
			/// </summary>
			private Hashtable _Indexes = new Hashtable();
		}

		public virtual bool IsCombinedPropertyKeyQueryEnabled {
			get {
				// All three checks must pass. && stops at the first false one, so the later checks
				// are not called.
				return IsCombinedPropertyKeySupported() && getIsCombinedPropertyKeyEnabled() && getCanUseCombinedPropertyKey();
			}
		}

		public bool Debugging { get; set; }

		public bool CountOnly { get; set; }

		public Dictionary<string, object> SelectedFieldsForCount { get; private set; }

		/// <summary>
		/// Exposes the private flag to other classes in the assembly.
		/// </summary>
		internal bool RemovingFromCacheDisabled() {
			return _removingFromCacheDisabled;
		}


        /// <summary>
        /// Adds one SaveInfo per changed property of each updated or inserted object, one per
        /// inserted object without changed properties, and one DELETED entry per removed object. A
        /// path is the prefix without its trailing dot, then the bracketed primary key, then for
        /// properties a dot and the property name. Example: prefix "Order.Items." with key Id 5 and
        /// a changed Price gives "Order.Items[Id:5].Price".
        /// </summary>
        internal void WriteToSaveInfos(string prefix, SaveInfos saveInfos) {
            // Keys of live objects are recorded here, so a removed object with the same key gets
            // no DELETED entry.
            Dictionary<string, bool> usedKeys = new Dictionary<string, bool>();
            for (int i = 0; i < this.Count; i++) {
                BaseBusinessObject bo = this[i] as BaseBusinessObject;
                if (bo != null) {

                    // Updates are judged by GetTotalSaveState, inserts by the object's own
                    // SaveState.
                    if (bo.GetTotalSaveState() == EnumSaveState.UPDATED || bo.SaveState == EnumSaveState.INSERTED) {
                        string[] properties = bo.GetUpdatedProperties(string.Empty);

                        // Because && binds tighter than ||, an inserted object passes even with no
                        // updated properties.
                        if (properties != null && properties.Length > 0 || bo.SaveState == EnumSaveState.INSERTED) {
                            List<Tuple<string, string>> keys = bo.GetPrimaryKeysJSON(false);
                            // Key pairs are joined as name:value with commas, for example
                            // Id:5,Line:2.
                            string boKey = string.Join(",", keys.ConvertAll<string>(nv => nv.Item1 + ":" + nv.Item2));
                            if (!usedKeys.ContainsKey(boKey))
                                usedKeys.Add(boKey, true);
                            boKey = "[" + boKey + "]";

                            // Inserted objects with changed properties produce per-property
                            // entries with state INSERTED and each property's previous value.
                            if (properties != null && properties.Length > 0) {
                                foreach (string property in properties) {
                                    saveInfos.Add(new SaveInfo(RemoveLastChar(prefix, ".") + boKey + "." + property, bo.SaveState, bo.GetPrevValue(property)));
                                }
                            }
                            else {
                                //NEW record
                                saveInfos.Add(new SaveInfo(RemoveLastChar(prefix, ".") + boKey, bo.SaveState, null));
                            }
                        }
                    }
                }
            }

            // Each removed key is written once, and only if no live object used it above.
            if (_RemovedItems != null) {
                for (int i = 0; i < this._RemovedItems.Count; i++) {
                    BaseBusinessObject bo = this._RemovedItems[i] as BaseBusinessObject;
                    List<Tuple<string, string>> keys = bo.GetPrimaryKeysJSON(false);
                    string boKey = string.Join(",", keys.ConvertAll<string>(nv => nv.Item1 + ":" + nv.Item2));
                    if (!usedKeys.ContainsKey(boKey)) {
                        usedKeys.Add(boKey, true);
                   boKey = "[" + boKey + "]";
						saveInfos.Add(new SaveInfo(RemoveLastChar(prefix, ".") + boKey, EnumSaveState.DELETED, null));
					}
				}
			}

		}


		/// <summary>
		/// Ensures value ends with lastChar: "a" gives "a.", "a." stays, and an empty or null value
		/// gives just lastChar.
		/// </summary>
		string EnsureLastChar(string value, string lastChar) {
			if (string.IsNullOrEmpty(value)) return lastChar;
			else if (string.IsNullOrEmpty(lastChar)) return value;
			else if (!value.EndsWith(lastChar)) return value + lastChar;
			else return value;
		}

		/// <summary>
		/// Strips one trailing occurrence of lastChar: "Items." gives "Items", while "Items" and
		/// null inputs come back unchanged.
		/// </summary>
		string RemoveLastChar(string value, string lastChar) {
			if (value == null || lastChar == null) return value;
			else if (value.EndsWith(lastChar)) return value.Substring(0, value.Length - lastChar.Length);
			else return value;
		}

		/// <summary>
		/// Registers coll only when it was selected from this collection, so _selectedFromColl must
		/// be set before calling.
		/// </summary>
		private void AddSubSelection(BasicCollection coll) {
			if (coll._selectedFromColl == this) {
				if (_subSelections == null)
					_subSelections = new List<BasicCollection>();
				_subSelections.Add(coll);
			}
		}

		/// <summary>
		/// Forwards an item to every registered sub-selection through AddEx. Nothing happens before
		/// the first one is registered.
		/// </summary>
		private void AddToSubSelections(BaseBusinessObject item) {
			if (_subSelections != null) {
				foreach (BasicCollection coll in _subSelections) {
					coll.AddEx(item);
				}
			}
		}

		internal BasicCollection SelectForKeys(JSKeys keys) {
			return SelectForKeys(keys, ExchConfigItem.JSKeysMode.Default);
		}

		/// <summary>
		/// Builds a manually filled view holding the items whose keys match, or every item in All
		/// mode. It then records the source and keys and registers the view as a sub-selection.
		/// </summary>
		internal BasicCollection SelectForKeys(JSKeys keys, ExchConfigItem.JSKeysMode keysMode) {
			BasicCollection resultColl = GetView();
			resultColl.ManuallyFilled = true;
			for (int i = 0; i < Count; i++) {
				BaseBusinessObject bo = this[i] as BaseBusinessObject;
				if (keysMode == ExchConfigItem.JSKeysMode.All || bo.MatchesKeys(keys)) {
					resultColl.Add(bo);
				}
			}
			// Set before AddSubSelection, which checks this field.
			resultColl._selectedFromColl = this;
			resultColl._keys = keys;
			AddSubSelection(resultColl);
			return resultColl;
		}

		internal async Task<BasicCollection> SelectForKeysAsync(JSKeys keys) {
			return await SelectForKeysAsync(keys, ExchConfigItem.JSKeysMode.Default);
		}

		/// <summary>
		/// Async twin of SelectForKeys. The count is awaited again on every pass, and items come
		/// from GetObjectAsync.
		/// </summary>
		internal async Task<BasicCollection> SelectForKeysAsync(JSKeys keys, ExchConfigItem.JSKeysMode keysMode) {
			BasicCollection resultColl = GetView();
			resultColl.ManuallyFilled = true;
			for (int i = 0; i < await GetCountAsync(); i++) {
				BaseBusinessObject bo = await GetObjectAsync(i) as BaseBusinessObject;
				if (keysMode == ExchConfigItem.JSKeysMode.All || bo.MatchesKeys(keys)) {
					resultColl.Add(bo);
				}
			}
			resultColl._selectedFromColl = this;
			resultColl._keys = keys;
			AddSubSelection(resultColl);
			return resultColl;
		}

		/// <summary>
		/// Returns the first removed object matching the keys, or null when none matches or nothing
		/// was removed.
		/// </summary>
		internal BaseBusinessObject FindDeletedByKeys(JSKeys keys) {
			if (_RemovedItems == null)
				return null;
			for (int i = 0; i < _RemovedItems.Count; i++) {
				BaseBusinessObject bo = _RemovedItems[i] as BaseBusinessObject;
				if (bo.MatchesKeys(keys)) {
					return bo;
				}
			}
			return null;
		}

		public bool HasDeletedItems() {
			return _RemovedItems != null && _RemovedItems.Count > 0;
		}

		/// <summary>
		/// Returns true as soon as one business object has SaveState INSERTED; an empty collection
		/// gives false.
		/// </summary>
		public bool HasNewItems() {
			for (int i = 0; i < Count; i++) {
				BaseBusinessObject bo = this[i] as BaseBusinessObject;
				if (bo != null && bo.SaveState == EnumSaveState.INSERTED)
					return true;
			}
			return false;
		}

		/// <summary>
		/// Returns a manually filled view of fullColl with the active items first, then the
		/// remaining full items, each part sorted by Name, with no primary key repeated. Example:
		/// active C, A and full A, B, C give A, C, then B. A null activeColl yields only the sorted
		/// full items.
		/// </summary>
		public static BasicCollection GetSortedCollection(BasicCollection activeColl, BasicCollection fullColl) {
			BasicCollection resultColl = fullColl.GetView();
			resultColl.ManuallyFilled = true;
			Dictionary<int, bool> usedKeys = new Dictionary<int, bool>();
			BaseBusinessObjectList fullItems;
			if (activeColl != null) {
				BaseBusinessObjectList activeItems = activeColl.GetItems();
				activeItems.Sort(compareObjectsByName);
				for (int i = 0; i < activeItems.Count; i++) {
					BaseBusinessObject bo = activeItems[i];
					// Dictionary.Add throws ArgumentException if two active items share a primary
					// key.
					usedKeys.Add(bo.PrimaryKey, true);
					resultColl.Add(bo);
				}
				// Equal counts are taken to mean the active items already cover the full
				// collection, so the second pass is skipped.
				if (activeItems.Count == fullColl.Count)
					return resultColl;
			}
			fullItems = fullColl.GetItems();
			fullItems.Sort(compareObjectsByName);
			for (int i = 0; i < fullItems.Count; i++) {
				BaseBusinessObject bo = fullItems[i];
				if (!usedKeys.ContainsKey(bo.PrimaryKey)) {
					usedKeys.Add(bo.PrimaryKey, true);
					resultColl.Add(bo);
				}
			}
			return resultColl;
		}

		/// <summary>
		/// Compares Name case-insensitively. A missing or non-string Name becomes null, which
		/// string.Compare orders before any string.
		/// </summary>
		private static int compareObjectsByName(BaseBusinessObject item1, BaseBusinessObject item2) {
			string name1 = item1.GetValue("Name") as string;
			string name2 = item2.GetValue("Name") as string;
			return string.Compare(name1, name2, true);
		}



		private partial class BindIdentity {
			/// <summary>
			/// Values holds one bound property value per bindMask entry, filled by
			/// LoadObjectValues.
			/// </summary>
			public BindMask bindMask;
			public object[] Values;
			public bool[] IsInsertedValues;
			private BusinessCore _Core;
			private BasicCollection _Collection;
			public bool IsDeleted;


			public BindIdentity(BusinessCore Core, BasicCollection Collection) {
				_Core = Core;
				_Collection = Collection;
			}

			public bool Compare(object[] cValues) {
				return Compare(cValues, false);
			}

			/// <summary>
			/// Compares Values position by position with cValues, which must have at least as many
			/// entries. With emptyAllowed, positions where either side is null are skipped. A null
			/// stored value matches a null or int.MinValue candidate. Strings compare
			/// case-insensitively, and a double matches an int of the same number: 3.0 against 3
			/// fails Equals but passes CompareNumbers.
			/// </summary>
			public bool Compare(object[] cValues, bool emptyAllowed) {
				for (int i = 0; i < Values.Length; i++) {
					if (!emptyAllowed || ((cValues[i] != null) && (Values[i] != null))) {
						if (Values[i] == null) {
							if ((cValues[i] != null) && ((!(cValues[i] is int)) || ((int)cValues[i] != int.MinValue))) return false;
						}
						else {

							// A stored string is turned into a Guid in place when the candidate is
							// a Guid, so Values changes and later comparisons use the Guid. A
							// malformed string throws FormatException.
							if (cValues[i] is Guid && Values[i] is string) Values[i] = new Guid(Values[i].ToString());
							if (cValues[i] is string && Values[i] is string) {
								string s1 = cValues[i] as string;
								string s2 = Values[i] as string;
								if (String.Compare(s1, s2, true) != 0) return false;
							}
							else if (!Values[i].Equals(cValues[i])) {
								if (Values[i] is double && cValues[i] is int) {
									if (!CompareNumbers((double)Values[i], (int)cValues[i])) return false;
								}
								else if (Values[i] is int && cValues[i] is double) {
									if (!CompareNumbers((double)cValues[i], (int)Values[i])) return false;
								}
								else
									return false;
							}
						}
					}
				}
				return true;
			}

			/// <summary>
			/// The int is widened to double, which is exact for every int, before Equals.
			/// </summary>
			private bool CompareNumbers(double v1, int v2) {
				double tv2 = v2;
				return v1.Equals(tv2);
			}

			/// <summary>
			/// Sizes both arrays to bindMask.pInfos and reads each value from the object;
			/// IsInsertedValues starts all false.
			/// </summary>
			public void LoadObjectValues(BaseBusinessObject baseobject) {
				Values = new object[bindMask.pInfos.Length];
				IsInsertedValues = new bool[bindMask.pInfos.Length];

				for (int i = 0; i < bindMask.pInfos.Length; i++) Values[i] = bindMask.pInfos[i].GetValue(baseobject, null);
			}

			/// <summary>
			/// Delegates to the owning collection's setting for the key type.
			/// </summary>
			protected virtual MissingKeyImportMode GetDefaultMissingKeyImportMode(Type keyType) {
				return _Collection.GetDefaultMissingKeyImportMode(keyType);
			}


		}

		/// <summary>
		/// Carries one business object as event data.
		/// </summary>
		public class ItemEventArgs : EventArgs {
			public BaseBusinessObject Item {
				get; set;
			}
		}


		/// <summary>
		/// Carries an ActiveIndex as event data; it is 0 unless set.
		/// </summary>
		public class AssignItemsEventArgs : EventArgs {
			private int _ActiveIndex;

			public int ActiveIndex {
				get { return _ActiveIndex; }
				set { _ActiveIndex = value; }
			}
		}

	}

}
