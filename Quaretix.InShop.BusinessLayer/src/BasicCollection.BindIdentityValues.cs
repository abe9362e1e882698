namespace Quaretix.InShop.BusinessLayer {
	using System;
	using System.Collections.Generic;
	using System.Reflection;
	using System.Threading.Tasks;
	using System.Xml;
	using Quaretix.InShop.Misc.General;

	public partial class BasicCollection {

		// Handlers of the reading events (OnReadCountInit ... OnAssignItems).
		public delegate void ReadCountInit(EventArgs e);
		public delegate void ReadCountFinish(EventArgs e);
		public delegate void ReadItemsInit(EventArgs e);
		public delegate void ReadItemsFinish(EventArgs e);
		public delegate void AssignItems(AssignItemsEventArgs e);

		/// <summary>
		/// Reads all items of the collection (from its first page on).
		/// </summary>
		public Task ReadItemsAsync() {
			return ReadItemsAsync(0);
		}

		public string getHash(bool withRndIndexes) {
			return getHash(withRndIndexes, true, null);
		}

		private partial class BindIdentity {

			/// <summary>
			/// Reads the key values of an XML item: plain key columns from their elements (or the
			/// default values), associated objects by their UniqueID. A found object gives its key;
			/// a missing one keeps its UniqueID and marks the value as one to insert. Returns false
			/// when an associated object is missing or not given.
			/// </summary>
			public bool LoadValues(XmlNode node, BusinessCore core, Type collItemType, bool createISObjectsEnabled, List<KeyValuePair<string, object>> defPropertyValues) {
				int count = bindMask.pInfos.Length;
				Values = new object[count];
				IsInsertedValues = new bool[count];
				bool allFound = true;
				for (int i = 0; i < count; i++) {
					PropertyInfo assoc = bindMask.pAssocInfos[i];
					bool byUniqueID = assoc != null && (assoc.PropertyType == typeof(ISObject) || typeof(ISObjectBase).IsAssignableFrom(assoc.PropertyType));
					if (byUniqueID) {
						XmlNode child = StaticFunctions.GetNodeEx(node, assoc.Name);
						string uid = child != null ? BaseBusinessObject.GetIdentity(child) : string.Empty;
						ISObjectBase found = string.IsNullOrEmpty(uid) ? null : FindByUniqueID(core, assoc.PropertyType, bindMask.ISObjectTypes[i], uid);
						if (found == null || found.IsInserted) {
							IsInsertedValues[i] = true;
							Values[i] = uid;
							allFound = false;
						}
						else
							Values[i] = assoc.PropertyType == typeof(ISObject) ? found.IDISObject : found.PrimaryKey;
					}
					else {
						PropertyInfo pInfo = bindMask.pInfos[i];
						XmlNode child = StaticFunctions.GetNodeEx(node, pInfo.Name);
						if (child != null)
							Values[i] = StaticFunctions.ConvertValueFromString(pInfo.PropertyType == typeof(string) ? child.InnerText : child.InnerText.Trim(), pInfo.PropertyType);
						else if (defPropertyValues != null)
							foreach (KeyValuePair<string, object> def in defPropertyValues)
								if (string.Equals(def.Key, pInfo.Name, StringComparison.OrdinalIgnoreCase))
									Values[i] = def.Value;
					}
				}
				return allFound;
			}

			public Task<bool> LoadValuesAsync(XmlNode node, BusinessCore core, Type collItemType, bool createISObjectsEnabled, List<KeyValuePair<string, object>> defPropertyValues) {
				return Task.FromResult(LoadValues(node, core, collItemType, createISObjectsEnabled, defPropertyValues));
			}

			/// <summary>
			/// The object with the UniqueID in the user's nest (an ISObject link is resolved by its
			/// ISObject type); a new unsaved object when there is none.
			/// </summary>
			private static ISObjectBase FindByUniqueID(BusinessCore core, Type type, ISObjectTypeEnum isObjectType, string uid) {
				if (type == typeof(ISObject)) {
					if (isObjectType == ISObjectTypeEnum.UNKNOWN) return null;
					return core.GetISObjectByExternalID(core.GetISObjectType((int)isObjectType), uid, false);
				}
				return (ISObjectBase)Activator.CreateInstance(type, new object[] { core, uid, core.UserSession.UserNest.IDNest, false });
			}
		}
	}
}
