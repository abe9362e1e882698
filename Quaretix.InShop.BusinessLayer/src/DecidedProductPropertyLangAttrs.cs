/*
 * Holds language-specific text for a decided product property: a writable Name and
 * ChosenTextValue, identified by four read-only integer keys for the decided property, the ordered
 * product base, the property and the language. Private references point to the related Language
 * and DecidedProductProperty objects.
 */
namespace Quaretix.InShop.BusinessLayer {
	public class DecidedProductPropertyLangAttrs  {
		#region fields
		/// <summary>
		/// Both strings start null, and because the setters don't check their input, they accept
		/// null or empty text.
		/// </summary>
		private string _Name;
		private string _ChosenTextValue;
		/// <summary>
		/// These four keys have getters only and nothing in the class assigns them, so each reads 0
		/// on a new instance.
		/// </summary>
		private int _IDDecidedProductProperty;
		private int _IDOrderedProductBase;
		private int _IDProperty;
		private int _IDLanguage;
		#endregion
		#region accessors
		public string Name {
			get { return _Name; }
			set {
				_Name = value;
			}
		}
		public string ChosenTextValue {
			get { return _ChosenTextValue; }
			set {
				_ChosenTextValue = value;
			}
		}
		public int IDDecidedProductProperty {
			get { return _IDDecidedProductProperty; }
		}
		public int IDOrderedProductBase {
			get { return _IDOrderedProductBase; }
		}
		public int IDProperty {
			get { return _IDProperty; }
		}
		public int IDLanguage {
			get { return _IDLanguage; }
		}
		#endregion
		#region related entities
		private Language _related_Language;
		private Language related_Language {
			get {
				return _related_Language;
			}
			set {
				_related_Language = value;
			}
		}
		private DecidedProductProperty _related_DecidedProductProperty;
		private DecidedProductProperty related_DecidedProductProperty {
			get {
				return _related_DecidedProductProperty;
			}
			set {
				_related_DecidedProductProperty = value;
			}
		}
		#endregion
		/// <summary>
		/// Constructor.
		/// </summary>
		public DecidedProductPropertyLangAttrs() {
		}
	} // end of DecidedProductPropertyLangAttrs
} // end of namespace
