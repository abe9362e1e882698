/*
 * Holds only a read-only IDURLReferenceHolder key and a private reference to a
 * URLReferenceCollection.
 */
namespace Quaretix.InShop.BusinessLayer {
	public class URLReferenceHolder  {
		#region fields
		private int _IDURLReferenceHolder;
		#endregion
		#region accessors
		public int IDURLReferenceHolder {
			get { return _IDURLReferenceHolder; }
		}
		#endregion
		#region related entities
		/// <summary>
		/// The collection starts null because the constructor doesn't create it, and the key reads
		/// 0 on a new instance.
		/// </summary>
		private URLReferenceCollection _related_URLReferences;
		private URLReferenceCollection related_URLReferences {
			get {
				return _related_URLReferences;
			}
			set {
				_related_URLReferences = value;
			}
		}
		#endregion
		/// <summary>
		/// Constructor.
		/// </summary>
		public URLReferenceHolder() {
		}
	} // end of URLReferenceHolder
} // end of namespace
