/*
 * Loads language implementations from the assemblies in a directory, makes one of them the
 * selected language, and uses it to translate strings and to localize WinForms controls.
 * LoadLanguages must run first, and SelectLanguage must run before most lookups, because the
 * lookups throw until both have happened. LocalizeControl reads the table and prefix from
 * LocalisationAttribute. It merges the texts for the control's type and its base types through
 * GetStringsForPrefix, which caches them weakly per "table@prefix" and strongly for the last
 * control. updateControlTexts then applies each key by reflection to properties, fields, child
 * objects, list items, columns, toolstrip items or tooltips. Tooltips that cannot be applied
 * before the control has a parent are stored and applied on ParentChanged, and state-aware
 * controls are updated again on StateKeyChanged.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using DesignerUtils;
namespace Quaretix.InShop.Designer.Languages
{
	/// <summary>
	/// One instance holds the loaded language list, the selected language, the prefix text cache,
	/// the merged texts of the last localized control and the registry of deferred tooltips.
	/// </summary>
	public class LanguageManager
	{	
		#region events
		/// <summary>
		/// Signature of the handler raised by SelectLanguage; the event args carry the newly
		/// selected LanguageInfo.
		/// </summary>
		public delegate void LanguageChanged(object sender, LanguageChangedEventArgs e);
		/// <summary>
		/// Raised only when SelectLanguage finds a matching code, after the caches have been reset,
		/// so handlers can localize controls again right away.
		/// </summary>
		public event LanguageChanged OnLanguageChanged;
		#endregion

		#region properties
		#region LanguageDirectory
		/// <summary>
		/// Only LoadLanguages reads this directory, so it must name an existing folder before that
		/// call; changing it later has no effect until LoadLanguages runs again.
		/// </summary>
		public string LanguageDirectory
		{
			get
			{
				return languagesDirectory;
			}
			set
			{
				// nastav adresar pro kompletni jazyky
				languagesDirectory = value;
			}
		}
		#endregion

		#region SelectedLanguage
		/// <summary>
		/// Null until SelectLanguage finds a match, and set back to null by every LoadLanguages
		/// call.
		/// </summary>
		public LanguageInfo SelectedLanguage
		{
			get
			{
				return selectedLanguage;
			}
		}
		#endregion

		#region AvailableLanguages
		/// <summary>
		/// Returns the live list, not a copy, so changes made by callers are seen by SelectLanguage
		/// and GetLanguage.
		/// </summary>
		public List<LanguageInfo> AvailableLanguages
		{
			get
			{
				return availableLanguages;
			}
		}
		#endregion
		#endregion
        
		/// <summary>
		/// Filled only by LoadLanguages, in the order the DLLs and their types are enumerated.
		/// </summary>
		private List<LanguageInfo> availableLanguages = new List<LanguageInfo>(); // seznam dostupnych jazyku v adresari jazyc
        private LanguageInfo selectedLanguage = null; // vybrany jazyk
		private string languagesDirectory = string.Empty; // adresar s jazyky
		/// <summary>
		/// Set once LoadLanguages completes and never cleared, even when no DLL yields a language;
		/// the guards rely on it to tell "not loaded" apart from "loaded but empty".
		/// </summary>
		private bool languagesLoaded = false;

		/// <summary>
		/// Created lazily by registerControlToolTips; holds the tooltip texts of controls that were
		/// localized before they had a parent, until the control is disposed.
		/// </summary>
		private Dictionary<Control, List<KeyValuePair<string, string>>> controlToolTips;
		/// <summary>
		/// Merged texts of the most recently localized control prefix; reused by
		/// getStringsForControl and reset to null by SelectLanguage.
		/// </summary>
		private Dictionary<string, string> _lastControlTexts;
		/// <summary>
		/// Prefix that _lastControlTexts belongs to; only the prefix is compared, the table is not
		/// part of the match.
		/// </summary>
		private string _lastControlName;


		#region weakDictionary
		//class pro docasne ulozeni textu (nemelo by zabrat vyjemne mnoho pameti)
		private class WeakDictionary<TKey, TValue> : Dictionary<TKey, TValue> where TValue : class
        {
            /// <summary>
            /// Returns null both for a missing key and for a target that has already been
            /// collected, so callers treat null as a cache miss.
            /// </summary>
            public new TValue this[TKey key]
            {
                get
                {
					System.WeakReference<TValue> reference;
					TValue value;
					if ( innerDictionary.TryGetValue(key, out reference) && reference.TryGetTarget(out value) )
					{
						return value;
					}
					return default(TValue);
                }
            }

            /// <summary>
            /// A dead entry for the key is removed first so that it can be replaced; adding a key
            /// whose target is still alive makes the inner Dictionary.Add throw ArgumentException.
            /// GetStringsForPrefix adds only after the indexer returned null, which keeps it clear
            /// of that case.
            /// </summary>
            public void Add(TKey key, TValue value)
            {
				System.WeakReference<TValue> reference;
                if (innerDictionary.TryGetValue(key, out reference))
                {
                    TValue target;
                    if (!reference.TryGetTarget(out target)) innerDictionary.Remove(key);
                }
                innerDictionary.Add(key, new System.WeakReference<TValue>(value));
            }

            /// <summary>
            /// Removes the weak entry whatever the state of its target.
            /// </summary>
            public new void Remove(TKey key)
            {
                innerDictionary.Remove(key);
            }
            
			/// <summary>
			/// Values are held through WeakReference, so a cached text dictionary can be reclaimed
			/// once nothing else references it, and it is then loaded again on the next lookup.
			/// </summary>
			private readonly Dictionary<TKey, System.WeakReference<TValue>> innerDictionary = new Dictionary<TKey, System.WeakReference<TValue>>();
        }

		// pamet pro ulozeni poslednich textu (pro urychleni prekladu - preklady jsou castecne nacteny za behu - ctou se na vyzadani)
		private WeakDictionary<string, Dictionary<string, string>> _lastTexts = new WeakDictionary<string, Dictionary<string, string>>();
		#endregion

		#region LoadLanguages
		/// <summary>
		/// Resets the list and selection, then loads every *.dll in the top level of
		/// LanguageDirectory and instantiates each suitable type. An exception from
		/// Directory.GetFiles, Assembly.LoadFrom, GetTypes or a constructor propagates and leaves
		/// the list partly filled and languagesLoaded unchanged.
		/// </summary>
		public void LoadLanguages()
		{
			availableLanguages.Clear();
			selectedLanguage = null;

			// najdi vsechny dostupne jazyky v zadanem adresari
			// nejprve najdi vsechny kompilovane availableLanguages
			string[] filenames = Directory.GetFiles(languagesDirectory, "*.dll");
			foreach (string filename in filenames)
			{
				// A DLL that is not a .NET assembly makes LoadFrom throw, which ends the whole
				// load.
				Assembly asm = Assembly.LoadFrom(filename); // load assembly from given path
				Type[] types = asm.GetTypes(); // get all classes
				// A type qualifies when it is public, not abstract and implements the language
				// interface looked up by its full name string; Activator.CreateInstance then needs
				// a public parameterless constructor.
				foreach (Type type in types)
				{
					// is IInShopLanguage implementation?
					if ( type.IsPublic && !type.IsAbstract && (type.GetInterface("Quaretix.InShop.Designer.Languages.IInShopLanguage") != null) )
					{
						// create new instance of class
						IInShopLanguage instance = (IInShopLanguage)Activator.CreateInstance(type);
						// create list of available availableLanguages
                        LanguageInfo languageInfo = new LanguageInfo();
						// The instance and its assembly are both kept, because SelectLanguage and
						// ExportCurrentLanguage hand the assembly back to Instance.Assembly before
						// they use the instance.
						languageInfo.Instance = instance;
						languageInfo.LanguageAuthor = instance.LanguageAuthor;
						languageInfo.LanguageCode = instance.LanguageCode;
						languageInfo.LanguageFlag = instance.LanguageFlag;
						languageInfo.Path = asm.CodeBase;
						languageInfo.Assembly = asm;
						// A language without its own flag gets a bitmap embedded in this assembly;
						// the resource name is built from this object's type name, e.g.
						// "LanguageManager.flag.defaultflag.bmp".
						if (languageInfo.LanguageFlag == null)
							languageInfo.LanguageFlag = Image.FromStream(this.GetType().Assembly.GetManifestResourceStream(GetType().Name + ".flag." + "defaultflag.bmp")) as Bitmap;
						languageInfo.LanguageName = instance.LanguageName;
						availableLanguages.Add(languageInfo);
					}
				}
			}

			// Also reached when the folder has no DLLs; SelectLanguage and the GetString overloads
			// then throw ENoLanguagesAvailable instead of ENoLanguagesLoaded.
			languagesLoaded = true;
		}
		#endregion

        /// <summary>
        /// Needs a selected language, because selectedLanguage is dereferenced without a check. An
        /// optional second language is looked up, all of its tables are loaded, and it is passed to
        /// the export with its English name; an empty or unknown code exports without a second
        /// language.
        /// </summary>
        public void ExportCurrentLanguage(string secondLangCode)
        {
            // The file is written to the common application data folder and named after the
            // selected code, e.g. "cs" gives "...\cs.xml".
            string languagePath = Path.Combine(Application.CommonAppDataPath, selectedLanguage.LanguageCode + ".xml");
            LanguageInfo secondLang = null;
            if (!string.IsNullOrEmpty(secondLangCode))
                secondLang = GetLanguage(secondLangCode);
            string secondLangName = string.Empty;
            if (secondLang != null)
            {
                // Instance.Assembly is set before LoadAllTables, just as SelectLanguage does for
                // the selected language.
                secondLang.Instance.Assembly = secondLang.Assembly;
                secondLang.Instance.LoadAllTables(secondLang.Assembly);
                secondLangName = secondLang.Instance.ENLanguageName;
            }

            selectedLanguage.Instance.ExportAllTables(selectedLanguage.Assembly, languagePath, selectedLanguage.Instance.ENLanguageName, secondLang != null ? secondLang.Instance : null, secondLangName);
        }

		#region SelectLanguage
		/// <summary>
		/// Returns true and switches language on the first entry whose code matches
		/// case-insensitively; returns false and keeps the current selection when nothing matches.
		/// A null languageCode throws on ToLower.
		/// </summary>
		public bool SelectLanguage(string languageCode)
		{
			if (!languagesLoaded)
				throw new ENoLanguagesLoaded();

			if (availableLanguages.Count == 0)
				throw new ENoLanguagesAvailable();
			
			// najdi jazyk odpovidajici kodu v seznamu dostupnych jazyku
			foreach (LanguageInfo li in availableLanguages)
			{
				// ToLower on both sides followed by CompareTo == 0 amounts to a case-insensitive
				// match, so "EN" selects a language with code "en".
				if (li.LanguageCode.ToLower().CompareTo(languageCode.ToLower()) == 0)
				{
					selectedLanguage = li;
					// Both caches hold texts of the previous language, so they are replaced here;
					// otherwise controls localized after the switch would get stale translations.
					_lastTexts = new WeakDictionary<string, Dictionary<string, string>>();
					_lastControlTexts = null;
					_lastControlName = null;
					selectedLanguage.Instance.Assembly = li.Assembly;

					// Raised synchronously, after every field above has been updated.
					if (OnLanguageChanged != null)
						OnLanguageChanged(this, new LanguageChangedEventArgs(selectedLanguage));
					return true;
				}
			}
			// The three reset fields stay untouched when no code matches.
			return false;
		}
        #endregion

        #region GetLanguage
        /// <summary>
        /// Uses the same case-insensitive match as SelectLanguage but changes no state; it skips
        /// the empty-list check, so an empty list simply yields null.
        /// </summary>
        public LanguageInfo GetLanguage(string languageCode)
        {
            if (!languagesLoaded)
                throw new ENoLanguagesLoaded();

            foreach (LanguageInfo li in availableLanguages)
            {
                if (li.LanguageCode.ToLower().CompareTo(languageCode.ToLower()) == 0)
                {
                    return li;
                }
            }
            return null;
        }
        #endregion

        #region getString
        /// <summary>
        /// Vraci text na id.
        /// </summary>
        /// <param name="stringID"></param>
        /// <returns></returns>
        public string GetString(int stringID)
		{
			// Every public GetString overload that takes a table or key repeats these three guards
			// in the same order, so the exception type shows which setup step has not happened
			// yet.
			if (!languagesLoaded)
				throw new ENoLanguagesLoaded();

			if (availableLanguages.Count == 0)
				throw new ENoLanguagesAvailable();
			if (selectedLanguage == null)
				throw new ENoLanguageSelected();

			return selectedLanguage.Instance.GetString(stringID);
		}
		#endregion
		#region GetString
		/// <summary>
		/// Nacte text z databaze textu.
		/// </summary>
		/// <param name="table"></param>
		/// <param name="stringID"></param>
		/// <returns></returns>
		public string GetString(string table, int stringID)
		{
			// Same guards as the other overloads; the table name is passed on unchanged, including
			// null.
			if (!languagesLoaded)
				throw new ENoLanguagesLoaded();

			if (availableLanguages.Count == 0)
				throw new ENoLanguagesAvailable();
			if (selectedLanguage == null)
				throw new ENoLanguageSelected();

			return selectedLanguage.Instance.GetString(table, stringID);
		}
		/// <summary>
		/// Nacte text z databaze textu.
		/// </summary>
		/// <param name="table"></param>
		/// <param name="stringKey"></param>
		/// <returns></returns>
		public string GetString(string table, string stringKey)
		{
			// Same guards; unlike the int overload above, a null or empty table is replaced by
			// "Normal".
			if (!languagesLoaded)
				throw new ENoLanguagesLoaded();

			if (availableLanguages.Count == 0)
				throw new ENoLanguagesAvailable();
			if (selectedLanguage == null)
				throw new ENoLanguageSelected();
			// "Normal" is also the default table of LocalizeControl and GetString(Control,
			// string).
			if (string.IsNullOrEmpty(table))
				table = "Normal";
			return selectedLanguage.Instance.GetString(table, stringKey);
		}
		/// <summary>
		/// Nacte text z databaze textu. Neposle se do cache.
		/// </summary>
		/// <param name="stringKey"></param>
		/// <returns></returns>

		public string GetString(string stringKey)
		{
			// Looks the key up directly on the language instance without going through the
			// _lastTexts cache.
			if (!languagesLoaded)
				throw new ENoLanguagesLoaded();

			if (availableLanguages.Count == 0)
				throw new ENoLanguagesAvailable();
			if (selectedLanguage == null)
				throw new ENoLanguageSelected();

			// Any table or prefix handling for this key is left to the language instance.
			return selectedLanguage.Instance.GetString(stringKey);
		}
        #endregion
        #region GetCountString
        /// <summary>
        /// Vrati lokalizovany string pro zadany klic a pocet. Neposle se do cache.
        /// </summary>
        /// <param name="stringKey">Klic, ktery je ale pro praci se stringem pro pocet v textu bez cislicoveho sufixu. Sufix se pridava podle hodnoty ze zadaneho parametru count.</param>
        /// <param name="count"></param>
        /// <returns></returns>
        public string GetCountString(string stringKey, int count)
        {
            // The count is appended to the key, e.g. key "Items" with count 3 looks up "Items.3".
            string text = GetString($"{stringKey}.{count}");
            // A found text is formatted with the count as {0} and the literal "{0}" as {1}; e.g.
            // "{0} items, {1}" with count 3 gives "3 items, {0}", which keeps a placeholder for a
            // later format.
            if (!string.IsNullOrEmpty(text))
                return string.Format(text,count,"{0}");
            else
            {
                // Falls back to the closest lower numbered key, at most ".10". Example: count 25
                // with no ".25" key tries ".10", ".9", down to ".0". The result is returned
                // without formatting: the callers format it with the count as {0}.
                for (int i = Math.Min(10, count); i >= 0; i--)
                {
                    // Each fallback key is built the same way, e.g. "Items.10", then "Items.9",
                    // down to "Items.0".
                    text = GetString(stringKey + "." + i.ToString());
                    if (!string.IsNullOrEmpty(text))
                        return text;
                }
                // The bare key is the last resort. A negative count makes the loop start below
                // zero and not run at all, so it lands here directly. Formatting with "{0}" keeps
                // any {0} in the text as a placeholder.
                text = GetString(stringKey);
                return string.Format(text, "{0}");
            }
        }
        #endregion

        #region GetString

        /// <summary>
        /// The table comes from the LocalisationAttribute of the owner's type, with "Normal" when
        /// none names one.
        /// </summary>
        public string GetString(Control owner, string stringKey)
		{
			// getControlTableName takes the last attribute with a non-empty TableName.
			string table = getControlTableName(owner.GetType());
			if (string.IsNullOrEmpty(table))
				table = "Normal";
			return GetString(owner, table, stringKey);
		}
		/// <summary>
		/// Builds the key from the owner's prefix and state, then looks it up for the owner's type
		/// and its base types. E.g. stringKey "Save" with state "Edit" first tries
		/// "&lt;prefix&gt;.Save::Edit", then "&lt;prefix&gt;.Save".
		/// </summary>
		public string GetString(Control owner, string table, string stringKey)
		{
			Type controlType = owner.GetType();
			string prefix = getControlName(controlType);
			string key = stringKey;
			// Records whether a state suffix was added, so that a miss on the state key can fall
			// back to the plain key.
			bool hasState = false;

			// set key from state
			if (owner != null && owner is IStateLocalizableControl)
			{
				IStateLocalizableControl stateControl = (IStateLocalizableControl)owner;
				if (!string.IsNullOrEmpty(stateControl.StateStringKey))
				{
					key = stringKey + "::" + stateControl.StateStringKey;
					hasState = true;
				}
			}

			// getString walks the base types itself when the control's own prefix has no text.
			string value = getString(table, prefix, key, controlType);
			// The plain-key retry happens only when a state suffix was added; otherwise the first
			// miss is final.
			if (string.IsNullOrEmpty(value) && hasState)
				value = getString(table, prefix, stringKey, controlType);

			return value;
		}

		/// <summary>
		/// Tries "prefix.key", then repeats the lookup with each base type's Name as the prefix.
		/// E.g. for MyDialog : BaseDialog : Form and key "Title" it tries "MyDialog.Title" (or the
		/// attribute's control name), then "BaseDialog.Title", then stops. It returns whatever the
		/// last lookup gave, which may be null or empty.
		/// </summary>
		private string getString(string table, string prefix, string stringKey, Type type)
		{
			string value = GetString(table, prefix + "." + stringKey);

			// pokud se nenajde hodnota v mych definicich jazyku, hleda se u rodicovskych typu

			while (string.IsNullOrEmpty(value))
			{
				// nacti texty pro rodicovsky formular/usercontrol
				type = type.BaseType;
				// Form and UserControl end the walk so that framework base classes are never used
				// as prefixes; the null check ends it for types outside those hierarchies.
				if (type == typeof(Form) || type == typeof(UserControl) || type == null) // jen pro case .. kdyz se nenajde pouzij se zakladni formular, at uz dialog nebo usercontrol
				{
					break;
				}
				else
				{
					prefix = type.Name;
					value = GetString(table, prefix + "." + stringKey);
				}
			}
			return value;
		}

		/// <summary>
		/// Uses the type name unless a LocalisationAttribute, including one inherited from a base
		/// class, supplies a ControlName; when several do, the last one enumerated wins.
		/// </summary>
		private static string getControlName(Type type)
		{
			string controlName = type.Name;
			// The true argument includes attributes declared on base classes.
			object[] atts = type.GetCustomAttributes(typeof(LocalisationAttribute), true);
			if (atts != null)
			{
				foreach (object att in atts)
				{
					if (att is LocalisationAttribute)
					{
						LocalisationAttribute las = att as LocalisationAttribute;
						if (!string.IsNullOrEmpty(las.ControlName))
							controlName = las.ControlName;
					}
				}
			}
			return controlName;
		}

		/// <summary>
		/// Returns null when no attribute names a table; callers then substitute "Normal".
		/// </summary>
		private static string getControlTableName(Type type)
		{
			string tableName = null;
			object[] atts = type.GetCustomAttributes(typeof(LocalisationAttribute), true);
			if (atts != null)
			{
				foreach (object att in atts)
				{
					if (att is LocalisationAttribute)
					{
						LocalisationAttribute las = att as LocalisationAttribute;
						if (!string.IsNullOrEmpty(las.TableName))
							tableName = las.TableName;
					}
				}
			}
			return tableName;
		}

		/// <summary>
		/// TextID must parse as an int, which is then looked up through GetString(int); any other
		/// TextID gives an empty string without a lookup.
		/// </summary>
		public string GetString(LocalisationAttribute localisationAttribute)
		{
			int value = 0;
			if (int.TryParse(localisationAttribute.TextID, out value))
				return GetString(value);
			else
				return string.Empty;
		}
		/// <summary>
		/// Works only when exactly one LocalisationAttribute applies to the property; none or
		/// several give an empty string.
		/// </summary>
		public string GetString(PropertyInfo pi)
		{
			object[] atts = pi.GetCustomAttributes(typeof(LocalisationAttribute), true);
			if (atts.Length == 1)
				return GetString(((LocalisationAttribute)atts[0]));
			else
				return string.Empty;
		}
		#endregion

        #region FormatCountString
        /// <summary>
        /// No guards here: a language must already be selected, or this throws
        /// NullReferenceException.
        /// </summary>
        public string FormatCountString(string format, params object[] parameters)
        {            
            return selectedLanguage.Instance.FormatCountString(format, parameters);
        }
        #endregion

        #region Texty
        /// <summary>
        /// Shorthand that reads the "Normal" table.
        /// </summary>
        private Dictionary<string, string> GetStringsForPrefix(string prefix)
        {
            return GetStringsForPrefix("Normal", prefix);
        }

        /// <summary>
        /// Guards first, then the weak cache under "table@prefix", e.g. "Normal@MainForm"; on a
        /// miss the language instance is asked and its result is cached. The caller gets the cached
        /// dictionary itself, so anything it adds (getStringsForControl adds inherited keys) stays
        /// in the cache.
        /// </summary>
        private Dictionary<string, string> GetStringsForPrefix(string table, string prefix)
		{
			// nacti dany text
			if (!languagesLoaded)
				throw new ENoLanguagesLoaded();

			if (availableLanguages.Count == 0)
				throw new ENoLanguagesAvailable();
			if (selectedLanguage == null)
				throw new ENoLanguageSelected();

			Dictionary<string, string> prefixedTexts = null;

			// hleda v pameti posledni texty
            prefixedTexts = getLastTexts(table, prefix);
			
			// Null means either never loaded or collected, because the WeakDictionary indexer does
			// not tell the two apart.
			if (prefixedTexts == null)
			{
				prefixedTexts = selectedLanguage.Instance.GetStrings(table, prefix);
				setLastTexts(table, prefix, prefixedTexts);
			}
			return prefixedTexts;
		}

		/// <summary>
		/// Stores a weak reference under the same "table@prefix" key that getLastTexts reads.
		/// </summary>
		private void setLastTexts(string table, string prefix, Dictionary<string, string> texts)
		{
			// pridej texty
	        _lastTexts.Add($"{table}@{prefix}", texts);
		}
        /// <summary>
        /// Returns null when the entry is absent or its dictionary has been collected.
        /// </summary>
        private Dictionary<string, string> getLastTexts(string table, string prefix)
        {
            return _lastTexts[$"{table}@{prefix}"];
        }
        #endregion

        #region FormatNumber

        /// <summary>
        /// A value equal to int.MinValue is treated as a marker and answered with string id 73
        /// instead of a formatted number.
        /// </summary>
        public string FormatNumber(double value, string unit)
		{
			// The double comparison matches only the exact value -2147483648.
			if (value == int.MinValue)
				return GetString(73);
			else
				return selectedLanguage.Instance.FormatNumber(value, unit);
		}
		/// <summary>
		/// Same marker check; otherwise the decimal count is passed through to the language
		/// instance.
		/// </summary>
		public string FormatNumber(double value, string unit, int numOfDecimalPlaces)
		{
			if (value == int.MinValue)
				return GetString(73);
			else
				return selectedLanguage.Instance.FormatNumber(value, unit, numOfDecimalPlaces);
		}



		#endregion

		#region LocalizeControl
		/// <summary>
		/// Sezna tabulky daneho controlu
		/// </summary>
		/// <param name="control"></param>
		/// <returns></returns>
		public string getTableName(Control control)
		{
			// nastavi tabulku a control name podle atributu
			object[] atts = control.GetType().GetCustomAttributes(typeof(LocalisationAttribute), true);
			// Returns the first LocalisationAttribute with a non-empty TableName, unlike
			// getControlTableName, which keeps the last one; null means none.
			if (atts != null)
			{
				foreach (object att in atts)
				{
					if (att is LocalisationAttribute)
					{
						LocalisationAttribute las = att as LocalisationAttribute;
						if (!string.IsNullOrEmpty(las.TableName))
							return las.TableName;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Lokaluzuje control, nacte jeho table a controlname z atributu, pokud je Control jiny nez usercontrol/form, 
		/// pouziji se atributy parenta, pokud control parenta nezna atribut, pouziji se atributy gradparenta
		/// </summary>
		/// <param name="control"></param>
		/// <returns></returns>
		public bool LocalizeControl(Control control)
		{
			// The attribute, when present, overrides the default table and supplies the prefix.
			// Without a ControlName the two-argument overload is used, and the prefix then falls
			// back to the type name.
			string table = "Normal"; //default value of table
			string controlName = string.Empty; // pokud je prazdne, je nastaven type name daneho controlu

			// nastavi tabulku a control name podle atributu
			object[] atts = control.GetType().GetCustomAttributes(typeof (LocalisationAttribute), true);
			if (atts != null)
			{
				foreach (object att in atts)
				{
					if (att is LocalisationAttribute)
					{
						LocalisationAttribute las = att as LocalisationAttribute;
						if (!string.IsNullOrEmpty(las.TableName))
							table = las.TableName;
						if (!string.IsNullOrEmpty(las.ControlName))
							controlName = las.ControlName;
					}
				}
				// Only a non-empty ControlName changes the route; a table from the attribute is
				// passed on both ways.
				if (!string.IsNullOrEmpty(controlName))
					return LocalizeControl(table, control, controlName);
			}
			return LocalizeControl(table, control);
		}


		/// <summary>
		/// lokalizace formulare
		/// </summary>
		/// <param name="form"></param>
		/// <param name="table"></param>
		public bool LocalizeControl(string table, Control control)
		{
			// A null controlName makes getStringsForControl use the control's type name as the
			// prefix.
			return LocalizeControl(table, control, null);
		}

		/// <summary>
		/// Order of steps: empty-text strings for currency edits, state hook-up, texts gathering,
		/// applying the texts, then deferring tooltips for unparented controls. Returns false when
		/// no texts are found or when any key cannot be applied.
		/// </summary>
		public bool LocalizeControl(string table, Control control, string controlName)
		{
			// Only forms and user controls push the empty-text string to their currency edit
			// descendants.
			if (control is UserControl || control is Form)
			{
				//oprava pro null pro currently edity s prazdnym textem
				string nullStr = GetString(control, table, "CurrencyEdit.EmptyText");
				// The form-specific lookup (own prefix and base types) is tried first, then the
				// bare key without a table.
				if (string.IsNullOrEmpty(nullStr))
					nullStr = GetString("CurrencyEdit.EmptyText");
				// The descendants are copied into a list before the loop updates them.
				var childControls = control.FindAllChildren(false).ToList();
				foreach (var cc in childControls)
				{
					Type ccType = cc.GetType();
					// The edits are recognised by type name string, so this assembly needs no
					// reference to their types.
					if (ccType.Name == "LabeledCurrencyEdit" || ccType.Name== "CurrencyEdit")																																
						updateControlText(cc, "NullString", nullStr);
				}
			}
            #region StateLocalizableControl
            // State-aware controls learn their table and are subscribed so that a later state
            // change applies the matching state texts again.
            if (control is IStateLocalizableControl)
            {
                IStateLocalizableControl stateLocControl = (IStateLocalizableControl)control;
                // The table is stored on the control itself.
                stateLocControl.TextTable = table;

                // Unsubscribing first keeps repeated LocalizeControl calls from stacking duplicate
                // handlers.
                stateLocControl.StateKeyChanged -= StateAwareControl_StateKeyChanged;
                stateLocControl.StateKeyChanged += StateAwareControl_StateKeyChanged;
            }
            #endregion
            // This may return the cached _lastControlTexts when the prefix matches the last
            // control localized.
            Dictionary<string, string> texts = getStringsForControl(table, control, controlName);

			if (texts == null)
				return false;

			// aktualizuj vlastnosti formulare
			// tooltipy musi byt nastaveny nejakou vlastnosti kontroly
			// pokud je kontrola updatovana a kontrola zatim nebyla pridana do containeru, je mozne ze tooltip nepujde updatovat
			List<KeyValuePair<string, string>> tooltips = new List<KeyValuePair<string, string>>();
			
			int failed = updateControlTexts(control, texts, tooltips, true);

			// setToolTip finds its ToolTip through the Parent chain, so tooltip keys fail while
			// the control has no parent; they are stored and applied on the first ParentChanged.
			if (control.Parent == null && tooltips.Count > 0)
			{
				// Remove-then-add again prevents duplicate handlers when a control is localized
				// several times.
				control.ParentChanged -= control_ParentChanged;
				control.ParentChanged += control_ParentChanged;
				// Replaces any earlier tooltip list stored for this control.
				registerControlToolTips(control, tooltips);
				// pokud je kontrja disposnuta, udalost, ulozeni tooltipText je zbytecne, odebere se ze seznamu
				control.Disposed += control_Disposed;
			}

			// Returns true only when every key was applied: a single unapplied key makes this
			// false.
			return (failed == 0) ? true : false;
		}

        /// <summary>
        /// Applies every key of dict and returns how many could not be applied. With
        /// registerStateTexts, keys such as "Text::Edit" are copied into the control's StateTexts
        /// together with their plain key, if present. State keys that do not match the current
        /// state fail, so a state control with texts for other states usually makes LocalizeControl
        /// return false.
        /// </summary>
        private int updateControlTexts(Control control, Dictionary<string, string> dict, List<KeyValuePair<string, string>> tooltips, bool registerStateTexts)
		{
			int updated = 0;
			int updateFailed = 0;

			// podpora pro state callback
			IStateLocalizableControl stateControl = null;
			// StateKeyChanged passes false so that applying StateTexts does not try to register
			// them into themselves.
			if (registerStateTexts && control is IStateLocalizableControl)
				stateControl = control as IStateLocalizableControl;

			foreach (string property in dict.Keys)
			{
				string translationKey = property;

				// state split, registrace textu pro dany stav
				if (stateControl != null)
				{
					// pos > 0 ignores a key that starts with "::".
					int pos = translationKey.IndexOf("::");
					if (pos > 0)
					{
						// Only the first text registered for a key is kept; later LocalizeControl
						// calls do not overwrite StateTexts entries.
						if (!stateControl.StateTexts.ContainsKey(translationKey))
							stateControl.StateTexts.Add(translationKey, dict[translationKey]);
						// The plain key is the part before "::", e.g. "Text" from "Text::Edit"; it
						// is registered only when dict also holds it.
						string defText = translationKey.Substring(0, pos);
						// mohlo by se registrovat jako default
						if (dict.ContainsKey(defText))
						{
							if (!stateControl.StateTexts.ContainsKey(defText))
								stateControl.StateTexts.Add(defText, dict[defText]);
						}
					}
				}

				// Every key is attempted even after failures; the updated count is kept but not
				// returned.
				if (updateControlText(control, translationKey, dict[property]))
					updated++;
				else
				{
					// A failed key is kept for later only while the control has no parent and the
					// key is "tooltip" or contains ".tooltip", case-insensitively, e.g.
					// "btnSave.ToolTip".
					if (tooltips != null && control.Parent == null && (translationKey.ToLower() == "tooltip" || translationKey.ToLower().Contains(".tooltip")))
					{
						tooltips.Add(new KeyValuePair<string, string>(property, dict[property]));
					}
					updateFailed++;
				}
			}

			return updateFailed;
		}

		/// <summary>
		/// Applies the control's stored StateTexts again without registering anything and without
		/// deferring tooltips; keys whose state does not match the new StateStringKey are skipped
		/// by updateControlText.
		/// </summary>
		private void StateAwareControl_StateKeyChanged(object sender, EventArgs e)
		{
			IStateLocalizableControl stateControl = sender as IStateLocalizableControl;
			// The sender is cast to Control, so a state-aware object that is not a Control reaches
			// updateControlTexts as null.
			updateControlTexts(stateControl as Control, stateControl.StateTexts, null, false);
		}

        /// <summary>
        /// Drops a disposed control's deferred tooltips so that the registry does not keep the
        /// control alive; it is safe to run more than once, because it checks ContainsKey first.
        /// </summary>
        private void control_Disposed(object sender, EventArgs e)
		{
			if (sender is Control)
			{
				Control ctrl = sender as Control;
				// disposnul se control a je mozne dany control odebrat z registru prirazenych tooltipu
				if (controlToolTips != null)
				{
					if (controlToolTips.ContainsKey(ctrl))
					{
						List<KeyValuePair<string, string>> pairs = controlToolTips[ctrl];
						pairs.Clear();
						controlToolTips.Remove(ctrl);
					}
				}
			}
        }
		/// <summary>
		/// pridej ToolTips controlu do registru
		/// </summary>
		/// <param name="control"></param>
		/// <param name="tooltips"></param>
		private void registerControlToolTips(Control control, List<KeyValuePair<string, string>> tooltips)
		{
			// pokud neni container zaregistrovan, zaregistruj jej
			if (controlToolTips == null)
				controlToolTips = new Dictionary<Control, List<KeyValuePair<string, string>>>();
			// registr toolt
			if (controlToolTips.ContainsKey(control))
				controlToolTips[control] = tooltips;
			else
				controlToolTips.Add(control, tooltips);
		}

		/// <summary>
		/// Po pridani kontroly do jineho controlu event prirazuje zpozdene tooltip texty 
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void control_ParentChanged(object sender, EventArgs e)
		{
			// Acts only when the control gains a parent; removal from a parent is ignored.
			if (sender is Control && (sender as Control).Parent != null)
			{
				if (controlToolTips != null)
				{
					// The stored list stays registered after use, so every later parent change
					// applies the tooltips again, until the control is disposed.
					List<KeyValuePair<string, string>> ttList = controlToolTips[sender as Control];
					if (ttList != null)
					{
						foreach (KeyValuePair<string, string> pair in ttList)
						{
							updateControlText(sender as Control, pair.Key, pair.Value);
						}
					}
				}
			}
		}

		/// <summary>
		/// Picks the prefix, returns the cached result for the same prefix, or loads the texts for
		/// the prefix and adds those of each base type that the derived texts lack. E.g. MyPanel :
		/// BasePanel : UserControl gives MyPanel's texts plus BasePanel keys missing from them.
		/// </summary>
		private Dictionary<string, string> getStringsForControl(string table, Control control, string controlName)
		{			
			Type type = control.GetType();
			string prefix;
			
			// Without a control name the bare class name is the prefix, so two classes with the
			// same name in different namespaces share texts.
			if (string.IsNullOrEmpty(controlName))
				prefix = type.Name; // class nazev bez namespace
			else
				prefix = controlName;

			// Only the prefix is compared, so a second call with the same prefix but another table
			// gets the cached texts.
			if (_lastControlTexts != null && _lastControlName == prefix)
				return _lastControlTexts;

			// allTexts is the dictionary held in _lastTexts, so the merge below also changes that
			// cached entry.
			Dictionary<string, string> allTexts = GetStringsForPrefix(table, prefix); // najde lokalizaci pro dany control

			// nacte i texty pro dedici controly (prefix rozsireny o prefixy dedicich controlu)
			Type baseType = type.BaseType;
			// The walk stops below UserControl, Form and Control, so framework classes never
			// contribute prefixes.
			while ( (baseType != null) && (baseType != typeof(UserControl)) && (baseType != typeof(Form)) && (baseType != typeof(Control)) )
			{
				string basePrefix = baseType.Name;
				Dictionary<string, string> inheritedTexts = null;
				inheritedTexts = GetStringsForPrefix(table, basePrefix);
				// Derived-type keys win: a base key is added only when it is missing.
				foreach (string key in inheritedTexts.Keys)
				{
					if (!allTexts.ContainsKey(key)) // pokud zadany prefix neobsahuje some text, pridej rodicovsky prefix
						allTexts.Add(key, inheritedTexts[key]);	
				}
				baseType = baseType.BaseType;
			}

			// The merged result becomes the single-entry control cache that SelectLanguage clears.
			_lastControlName = prefix;
			_lastControlTexts = allTexts;

			return allTexts;
		}

		#region Aktualizuj jednotlive vlastnosti controlu pomoci reflexe
		/// <summary>
		/// Aktualizuje into uvedene property daneho controlu (nebo nested controlu)
		/// </summary>
		/// <param name="control"></param>
		/// <param name="property">Zde se bude hledat 
		/// - property, Class.property
		/// - FieldName, Class.FieldName </param>
		/// <param name="text"></param>
		/// <returns></returns>
		private bool updateControlText(Control control, string property, string text)
		{			
			// The control is also the owner, so its own state decides which state-suffixed keys
			// apply.
			return updateControlText(control, control, property, text);
		}

		/// <summary>
		/// Interprets the property key. Forms are "Prop", "Prop::State" (state owners only),
		/// "Prop:Index", "Child.Prop", "tooltip" and "hint". A dot before any "::" sends the key
		/// down the child path; otherwise the control's own members are used. Any exception is
		/// swallowed and reported as false.
		/// </summary>
		private bool updateControlText(Control owner, Control control, string property, string text)
		{
			try
			{
				// Recursive calls for child objects pass the original owner, so the state check
				// below always uses the top-level control.
				if (owner == null)
					owner = control;
				Type type = control.GetType();
				// The first dot separates a child name from the rest, e.g. "lblName.Text".
				int pos = property.IndexOf('.');
				// upraveny zaznam nema za controlem tecku ( blizsi popis tagu - "Vyplneni textem" - "multiple controls properties localisation")
				int colonPos = -1;
				// provest jen pokud je atributem state localizible control
				if (owner is IStateLocalizableControl)
					colonPos = property.IndexOf("::");
				// The local branch handles keys without a dot and state keys whose dot lies after
				// "::", e.g. "Text::Mode.A", where the dot belongs to the state name.
				if (pos < 0 || (colonPos > 0 && pos > colonPos))
				{
					// neprovadej pokud jsou ouvozovky a neodpovida requested state
					string myStateString = string.Empty;
					// For a state owner with a non-empty state, a "::" key is split into property
					// and state name.
					if (owner is IStateLocalizableControl)
					{
						IStateLocalizableControl stateCtrl = (owner as IStateLocalizableControl);
						myStateString = stateCtrl.StateStringKey;
						// This nested if applies to the colonPos check that follows; with an empty
						// state the key is not split.
						if (!string.IsNullOrEmpty(myStateString))
						if (colonPos > 0)
						{
							// E.g. "Text::Edit" gives stateKey "Edit" and property "Text".
							string stateKey = property.Substring(colonPos + 2);
							property = property.Substring(0, colonPos);
							// The state is compared case-insensitively; a different state returns
							// false, which updateControlTexts counts as a failure.
							if (string.Compare(stateKey, myStateString, true) != 0)
								return false;
						}
					}

					// "tooltip" and "hint" both go to the ToolTip of the nearest form or user
					// control that has one.
					if (property.ToLower() == "tooltip" || property.ToLower() == "hint")
					{
						return setToolTip(control, text);
					}

					// Collection keys use a single colon: "Items:2" targets index 2, and
					// "Items:Apple" targets the item whose ToString equals "apple"
					// case-insensitively.
					string indexBy = null;
					// This is reached for "::" keys only when they were not split above; only the
					// first two segments of the split are used.
					if (property.Contains(":"))
					{
						string[] splitted = property.Split(':');
						property = splitted[0];
						indexBy = splitted[1];
					}
					
					// pokud se jedna o property control, aktualizuj
					PropertyInfo pi = type.GetProperty(property, BindingFlags.IgnoreCase | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.GetProperty);
					// The field search uses DeclaredOnly, so designer-generated private fields are
					// found on the exact type first.
					FieldInfo fi = null;
					// Fields are searched only when no property matched, case-insensitively.
					if (pi == null)
						// pokud se nitklika, vrati se i soukrome vlatnosti pokud jsou dedene
						fi = type.GetField(property, BindingFlags.IgnoreCase | BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.GetField);
					// For user controls the search continues on the base type, and on the base's
					// base unless the base is UserControl itself, so fields of up to two inherited
					// levels are found.
					if (fi == null && control is UserControl)
					{
						// hleda v parent user controlu
						fi = type.BaseType.GetField(property, BindingFlags.IgnoreCase | BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.GetField);
						// The BaseType.BaseType null check only matters for very shallow
						// hierarchies.
						if ( (fi == null) && (type.BaseType != typeof(UserControl)) && (type.BaseType.BaseType != null) )
							fi = type.BaseType.BaseType.GetField(property, BindingFlags.IgnoreCase | BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.GetField);
					}
					// nektere propertisy jsou Read-only, kdyz se jin nastavit aplikace je shodi
					if (pi != null)
					{
						// Propertiz je ReadOnly, ale je to Class
						if (pi.PropertyType.IsClass && pi.PropertyType != typeof(string))
						{
							// Class-typed properties other than string are not replaced; the
							// object they return is edited in place.
							object obj = pi.GetValue(control, null);
							// A list box collection needs an index or item text; without one the
							// code falls through to the checks below.
							if (obj is ListBox.ObjectCollection)
							{
								if (!string.IsNullOrEmpty(indexBy))
								{
									int index;
									// An out-of-range index throws, and the outer catch turns that
									// into false.
									if (int.TryParse(indexBy, out index))
									{
										(obj as ListBox.ObjectCollection)[index] = text;
										return true;
									}
									else
									{
										// find index by object
										ListBox.ObjectCollection col = obj as ListBox.ObjectCollection;
										// The first item whose text matches wins; no match returns
										// false.
										for (int i = 0; i < col.Count; i++)
										{
											object item = col[i];
											string itemtext = item.ToString();
											if (itemtext.ToLower() == indexBy.ToLower())
											{
												col[i] = text;
												return true;
											}
										}
										return false;
									}
								}
							}
							// Same index-or-text handling for combo box collections.
							if (obj is ComboBox.ObjectCollection)
							{
								if (!string.IsNullOrEmpty(indexBy))
								{
									int index;
									if (int.TryParse(indexBy, out index))
									{
										ComboBox.ObjectCollection col = obj as ComboBox.ObjectCollection;
										col[index] = text;
										return true;
									}
									else
									{
										// find index by object
										ComboBox.ObjectCollection col = obj as ComboBox.ObjectCollection;
										for (int i = 0; i < col.Count; i++)
										{
											object item = col[i];
											string itemtext = item.ToString();
											if (itemtext.ToLower() == indexBy.ToLower())
											{
												col[i] = text;
												return true;
											}
										}
										return false;
									}
								}
							}

							// A nested control gets the text on its Text property, or on Caption
							// when setting Text fails.
							if (obj is Control)
							{								
								if (obj is DataGridViewTextBoxColumn)
								{
									// headerText
									return updateControlText(owner, (Control)obj, "HeaderText", text);
								}
								// A nested control whose type is named AVLabeledEdit is given the
								// text through its "LabeledEdit" member instead of Text.
								if (obj.GetType().Name == "AVLabeledEdit")
									return updateControlText(owner, (Control)obj, "LabeledEdit", text);
								// Text is tried before Caption, and the first success ends the
								// search.
								if (updateControlText(owner, (Control)obj, "Text", text))
									return true;
								if (updateControlText(owner, (Control)obj, "Caption", text))
									return true;
							}
							// Any other class-typed property counts as not applied.
							return false;
						}
						else //property je obycejny Read/Write prvek
						{
							// pokud ReadOnly Property se nepokousej updatovat
							if (pi.CanWrite) // nutne updatovat aji neverejne propertisy!
								pi.SetValue(control, text, null);
							// Returns true even when the property is read-only and nothing was
							// written, so such keys do not count as failures.
							return true;
						}
					}
					// Fields are reached only when no property matched.
					if (fi != null)
					{
						// As with properties, class-typed fields other than string have the object
						// they hold updated, not the field itself.
						if (fi.FieldType.IsClass && fi.FieldType != typeof(string))
						{
							object obj = fi.GetValue(control);
							if (obj is Control)
							{
								if (obj is DataGridViewTextBoxColumn)
								{
									// headerText
									return updateControlText(owner, (Control)obj, "HeaderText", text);
								}
								if (obj.GetType().Name == "AVLabeledEdit")
									return updateControlText(owner, (Control)obj, "LabelText", text);
								if (updateControlText(owner, (Control)obj, "Text", text))
									return true;
								if (updateControlText(owner, (Control)obj, "Caption", text))
									return true;
								return false;
							}
							// Column fields get HeaderText, ColumnHeader fields get Text and
							// toolstrip item fields get Text, each through its own helper.
							if (obj is DataGridViewColumn)
							{
								return updateDataGridViewColumn((DataGridViewColumn)obj, "HeaderText", text);
							}
							// ColumnHeader supports only Text.
							if (obj is ColumnHeader)
							{
								return updateColumnHeader((ColumnHeader)obj, "Text", text);
							}
							// ToolStripItem fields receive Text.
							if (obj is ToolStripItem)
							{
								return updateToolstripItem((ToolStripItem)obj, "Text", text);
							}
							return false;
						}
						// podpora pro strings field
						if (fi.FieldType == typeof(string))
						{
							// A non-class, non-string field such as an int falls through to the
							// false below.
							fi.SetValue(control, text);
							return true;
						}
					}
					return false;
				}
				else // upraveny zaznam je za controlem tecka
				{
					// Only the first segment is resolved here, and the rest of the key is passed
					// down. E.g. "grid.colName.HeaderText" resolves "grid"; a Control child
					// receives "colName.HeaderText" and resolves again.
					string[] splits = property.Split('.');
					// getChildObject checks properties first, then fields of the type and its
					// direct base.
					object child = getChildObject(control, splits[0]); //ziskej child objekt (napr: nejake darlabel atd)
					if (child != null)
					{
						// Recursion keeps the original owner, so state suffixes on nested keys are
						// checked against the top-level control.
						if (child is Control) // pokud je child control, updatuj ho (pouze o jednu uroven)
						{
							// upravy pro dodatecne dodane entity do state localized controlu s tematem
							string childProp = property.Substring(splits[0].Length + 1);
							return updateControlText(owner, child as Control, childProp, text);
						}
						// Toolstrip items and grid columns take the rest of the key as a single
						// property name such as "Text" or "ToolTipText".
						if (child is ToolStripItem)
						{
							string childProp = property.Substring(splits[0].Length + 1);
							return updateToolstripItem(child as ToolStripItem, childProp, text);
						}
						// For grid columns the rest may be "Text", "HeaderText", "Header",
						// "ToolTipText" or "ToolTip".
						if (child is DataGridViewColumn)
						{
							string childProp = property.Substring(splits[0].Length + 1);
							return updateDataGridViewColumn(child as DataGridViewColumn, childProp, text);
						}
					}
				}
				// Reached when the child is missing or has an unsupported type.
				return false;
			}
			catch (Exception)
			{
				// Reflection, cast and index errors all become false, which updateControlTexts
				// counts as one failed key.
				return false;
			}
		}

		/// <summary>
		/// Supports only "text" and "tooltiptext", case-insensitively; anything else returns false.
		/// </summary>
		private bool updateToolstripItem(ToolStripItem tsItem, string property, string text)
		{
			try
			{
				Type type = tsItem.GetType();
				// The case-insensitive comparison lets keys such as "TEXT" or "Text" both match.
				if (property.ToLower() == "text")
				{
					tsItem.Text = text;
					return true;
				}
				if (property.ToLower() == "tooltiptext")
				{
					tsItem.ToolTipText = text;
					return true;
				}
				return false;
			}
			catch (Exception)
			{
				return false;
			}
		}

		/// <summary>
		/// Supports only "text", case-insensitively, which sets the header's Text.
		/// </summary>
		private bool updateColumnHeader(ColumnHeader columnHeader, string property, string text)
		{
			try
			{
				Type type = columnHeader.GetType();
				if (property.ToLower() == "text")
				{
					columnHeader.Text = text;
					return true;
				}
				return false;
			}
			catch (Exception)
			{
				return false;
			}
		}

		/// <summary>
		/// Maps several key spellings onto the two column properties that can be localized.
		/// </summary>
		private bool updateDataGridViewColumn(DataGridViewColumn column, string property, string text)
		{
			try
			{				
				Type type = column.GetType();
				// "text", "headertext" and "header" all set HeaderText.
				if (property.ToLower() == "text" || property.ToLower() == "headertext" || property.ToLower() == "header")
				{
					column.HeaderText = text;
					return true;
				}
				// "tooltiptext" and "tooltip" both set ToolTipText.
				if (property.ToLower() == "tooltiptext" || property.ToLower() == "tooltip")
				{
					column.ToolTipText = text;
					return true;
				}
				return false;
			}
			catch (Exception)
			{
				return false;
			}
		}
		#endregion

		/// <summary>
		/// Fails while no ancestor form or user control exposes a ToolTip, which includes any
		/// control that has no parent yet.
		/// </summary>
		private bool setToolTip(Control control, string text)
		{
			ToolTip tt = getParentFormToolTip(control);
			if (tt != null)
			{
				// The minimum display time grows with the text length.
				int texttime = getMinTooltipTimeout(text);
				tt.SetToolTip(control, text);
				// AutoPopDelay is only ever raised, so a ToolTip shared by several controls keeps
				// the longest time needed. E.g. a 120-character text needs 10000 ms and lifts a
				// 5000 ms delay to 10000.
				if (texttime > tt.AutoPopDelay)
					tt.AutoPopDelay = texttime;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Length thresholds: over 1000 chars gives 30000 ms, over 500 gives 15000, over 100 gives
		/// 10000, over 30 gives 8000, otherwise 5000; empty text gives 0, which never raises the
		/// delay.
		/// </summary>
		private int getMinTooltipTimeout(string text)
		{
			if (string.IsNullOrEmpty(text))
				return 0;
			if (text.Length > 1000)
				return 30000;
			if (text.Length > 500)
				return 15000;
			if (text.Length > 100)
				return 10000;
			if (text.Length > 30)
				return 8000;
			return 5000;
		}

		/// <summary>
		/// Walks up from the control itself; the first form or user control that exposes a non-null
		/// ToolTip wins, so a user control's own ToolTip takes precedence over its form's.
		/// </summary>
		private static ToolTip getParentFormToolTip(Control control)
		{
			// The walk ends when Parent is null, so an unparented control only checks itself.
			for (Control current = control; current != null; current = current.Parent)
			{
				if (current is Form || current is UserControl)
				{
					// Form and UserControl both derive from ContainerControl, so the cast always
					// succeeds here.
					ToolTip tt = findToolTipControl(current as ContainerControl);
					if (tt != null)
					{
						return tt;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Searches, in order: public instance properties (including inherited ones) of ToolTip
		/// type or a subclass, private fields declared on the type, then private fields declared on
		/// the immediate base type. Null values are skipped and null is returned when nothing is
		/// found.
		/// </summary>
		private static ToolTip findToolTipControl(ContainerControl control)
		{
			Type type = control.GetType();
			// Public properties include inherited ones, so these are found at any depth.
			PropertyInfo[] propInfos = type.GetProperties(BindingFlags.Instance | BindingFlags.Public);
			foreach (PropertyInfo pi in propInfos)
			{
				if (isTypeOf(pi.PropertyType, typeof(ToolTip)))
				{
					object value = pi.GetValue(control, null);
					if (value != null)
						return value as ToolTip;
				}
			}
			// DeclaredOnly with NonPublic finds designer-generated private fields of this exact
			// type.
			FieldInfo[] fieldInfos = type.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.NonPublic);
			foreach (FieldInfo fi in fieldInfos)
			{
				if (isTypeOf(fi.FieldType, typeof(ToolTip)))
				{
					object value = fi.GetValue(control);
					if (value != null)
						return value as ToolTip;
				}
			}
			//projde rekurzi user control / form
			if (type == typeof(UserControl) || type == typeof(Form) || type == typeof(object))
				return null;
			else
			{
				// Only one base level is searched, and not at all when the type is UserControl,
				// Form or object.
				fieldInfos = type.BaseType.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.NonPublic);
				foreach (FieldInfo fi in fieldInfos)
				{
					if (isTypeOf(fi.FieldType, typeof(ToolTip)))
					{
						object value = fi.GetValue(control);
						if (value != null)
							return value as ToolTip;
					}
				}
				return null;
			}			
		}

		/// <summary>
		/// Walks child's BaseType chain until it equals parent or runs out; interfaces are not
		/// considered.
		/// </summary>
		private static bool isTypeOf(Type child, Type parent)
		{
			if (child == parent)
				return true;
			if (child == null)
				return false;
			return isTypeOf(child.BaseType, parent);
		}

		#region getChildObject
		/// <summary>
		/// Resolves a child by name, case-insensitively: a property first, otherwise a field on the
		/// type or its direct base, e.g. a designer field "lblName". Returns null when nothing
		/// matches.
		/// </summary>
		private static object getChildObject(Control mainControl, string property)
		{
			Type type = mainControl.GetType();
			// Non-public properties are included, so internal accessors also resolve.
			PropertyInfo pi = type.GetProperty(property, BindingFlags.IgnoreCase | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.GetProperty);
			if (pi != null)
			{
				return pi.GetValue(mainControl, null);
			}
			else
			{
				// DeclaredOnly restricts this lookup to the exact type, which is why the base type
				// is checked separately.
				FieldInfo fi = type.GetField(property, BindingFlags.IgnoreCase | BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.GetField);
				// The base type is searched only for custom types, not for UserControl, Form or
				// object.
				if (fi == null && type != typeof(UserControl) && type != typeof(Form) && type != typeof(object))
				{
					// hleda v parent user controlu
					Type parent = type.BaseType;
					fi = parent.GetField(property, BindingFlags.IgnoreCase | BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.GetField);
				}

				if (fi != null)
				{
					return fi.GetValue(mainControl);
				}
				else
				{
					return null;
				}
			}
		}
		#endregion

		#region oldgets
        /// <summary>
        /// Odstrani prefix, pokud je v textu nalezen.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="prefix"></param>
        /// <returns></returns>
        private static string removePrefix(string value, string prefix)
		{
			// Strips the prefix and its dot, comparing case-insensitively; e.g. "MainForm.Title"
			// with prefix "mainform" gives "Title". Any other value is returned unchanged.
			if (value.ToLower().StartsWith(prefix.ToLower() + "."))
			{
				return value.Substring(prefix.Length + 1);							
			}
			return value;
		}
		#endregion
		
		#endregion
	}
}
