/*
 * Business object for one compare parameter whose Name, IsProperty and PropertyID live in a
 * CompareParamAttributes instance. Each getter calls CheckAttributes with the property name before
 * reading. ID is read-only and comes from the attributes' primary key.
 */
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	public class CompareParam : BaseBusinessObject {
		protected override Quaretix.InShop.MicroCore.BaseAttributes Attributes {
			get { return _Attributes; }
		}

		public int ID {
			get { return _Attributes.ID; }
		}

		public string Name {
			get {
				CheckAttributes("Name");
				return _Attributes.Name;
			}
			// The field is passed by ref to SetAttrribute and then overwritten with that call's
			// return value, so the stored value is whatever SetAttrribute returns. The other two
			// setters work the same way.
			set { _Attributes.Name = SetAttrribute(ref _Attributes.Name, value); }
		}

		public bool IsProperty {
			get {
				CheckAttributes("IsProperty");
				return _Attributes.IsProperty;
			}
			set { _Attributes.IsProperty = SetAttrribute(ref _Attributes.IsProperty, value); }
		}

		public int PropertyID {
			get {
				CheckAttributes("PropertyID");
				return _Attributes.PropertyID;
			}
			set { _Attributes.PropertyID = SetAttrribute(ref _Attributes.PropertyID, value); }
		}

		private CompareParamAttributes _Attributes = new CompareParamAttributes();

		public CompareParam(BusinessCore inBusinessCore) : base(inBusinessCore) { }

		public CompareParam(BusinessCore inBusinessCore, int PrimaryKey) : base(inBusinessCore, PrimaryKey) { }

		public CompareParam(BusinessCore inBusinessCore, ObjectData Data, string Property) : base(inBusinessCore, Data, Property) { }
	}
}
