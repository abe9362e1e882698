/*
 * Builds the inputs for XSL transformations and counts imported records. Delimited strings of
 * parameter names, namespaces, values and types are split and turned into typed XsltParam values.
 * Assembly and type names are split in the same way, the assemblies are loaded, and the types are
 * instantiated as extension objects. Both lists are then bundled with input, template and output
 * paths in XslTransformationData, and XslTransformationList holds several such bundles. Apart from
 * this, TxtExportAttrs carries settings for text export, and RecordCounts keeps thread-safe
 * counters that also pass each increment down a chain of child counters, with one counter set per
 * object type held in RecordCountsByObjectType.
 */
using System;
using System.Text;
using System.Threading;
using System.Reflection;
using System.Xml.Xsl;
using System.Xml.XPath;
using System.Collections.Generic;
using System.IO;
using System.ComponentModel;


namespace Quaretix.InShop.DataTransfer
{
	/// <summary>
	/// Holds text export settings as plain get/set pairs. A new instance separates columns with
	/// ';', writes column labels and uses Encoding.Default.
	/// </summary>
	public class TxtExportAttrs
	{
		private string _IdiomSeparator = String.Empty;
		public string IdiomSeparator
		{
			get { return _IdiomSeparator; }
			set { _IdiomSeparator = value; }
		}

		private string _ColumnSeparator = ";";
		public string ColumnSeparator
		{
			get { return _ColumnSeparator; }
			set { _ColumnSeparator = value; }
		}

		private bool _ColumnLabelsEnabled = true;
		public bool ColumnLabelsEnabled
		{
			get { return _ColumnLabelsEnabled; }
			set { _ColumnLabelsEnabled = value; }
		}

		/// <summary>
		/// Encoding.Default follows the platform's default encoding, so the output bytes can differ
		/// between machines unless a caller sets an explicit encoding.
		/// </summary>
		private Encoding _OutputEncoding = Encoding.Default;
		public Encoding OutputEncoding
		{
			get { return _OutputEncoding; }
			set { _OutputEncoding = value; }
		}

	}//class TxtExportAttrs

	public static class ExtensionObjectAssemblyLoader
	{
		/// <summary>
		/// Loads an assembly either from a file or by display name, chosen by whether the trimmed
		/// text ends in ".dll".
		/// </summary>
		public static void LoadAssembly(string AssemblyName)
		{
			if (AssemblyName == null) 
				throw new ArgumentNullException("Assembly");
			// The name is trimmed and lowercased before the ".dll" test, so "X.DLL" also counts as
			// a file, and the lowercased text is what gets loaded.
			AssemblyName = AssemblyName.Trim().ToLower();
			if (AssemblyName.EndsWith(".dll"))
			{
				// Path.Combine returns the second argument unchanged when it is rooted. An
				// absolute path therefore loads from where it points, and a relative file name is
				// taken from the application base directory.
				AssemblyName = System.IO.Path.Combine(
					AppDomain.CurrentDomain.BaseDirectory,
					AssemblyName);
				Assembly.LoadFrom(AssemblyName);

			}
			else
				AppDomain.CurrentDomain.Load(AssemblyName);
		}
	}

	/// <summary>
	/// Pairs an object instance with the namespace URI under which an XSLT stylesheet can call its
	/// methods.
	/// </summary>
	public struct XsltExtensionObject
	{
		public string Namespace;
		public object ExtensionObject;

		public static XsltExtensionObject Create(string Assembly,
			string ExtensionObjectType, string ExtensionObjectNamespace)
		{
			// The optional assembly is loaded before the type is resolved, and a null or empty
			// Assembly skips loading. A null or empty type name is rejected just after.
			if (!string.IsNullOrEmpty(Assembly))
			{
				ExtensionObjectAssemblyLoader.LoadAssembly(Assembly);
			}
			if (string.IsNullOrEmpty(ExtensionObjectType))
			{
				throw new Exception("Empty Extension object type!");
			}
			XsltExtensionObject Result = new XsltExtensionObject();

			// With throwOnError set to false, Type.GetType returns null instead of throwing. An
			// unqualified name is looked up only in the calling assembly and mscorlib, so types
			// elsewhere need an assembly-qualified name.
			Type ExtObjType = Type.GetType(
				ExtensionObjectType.Trim(), false);
			if (ExtObjType == null)
				throw new Exception("Invalid Extension object type: " 
					+ ExtensionObjectType);
			// Passing true lets a non-public parameterless constructor be used. A type with no
			// parameterless constructor makes this call throw.
			Result.ExtensionObject = Activator.CreateInstance(ExtObjType, true);
			Result.Namespace = ExtensionObjectNamespace;
			return Result;
		}//static Create
	}//struct XsltExtensionObject

	public struct XsltParam
	{
		public string Name;
		public string Namespace;
		public object Value;

		/// <summary>
		/// Creates instance of this structure for passing to XSL transformation function.
		/// </summary>
		/// <param name="XsltParamName">Name of the parameter.</param>
		/// <param name="XsltParamNamespace">Namespace of the parameter.</param>
		/// <param name="XsltParamValue">Parameter value.</param>
		/// <param name="XsltParamType">C# type that represents XSLT parameter type</param>
		/// <returns>XsltParam structure.</returns>
		public static XsltParam Create(string XsltParamName, string XsltParamNamespace,
			string XsltParamValue, string XsltParamType)
		{
			XsltParam Result = new XsltParam();
			Result.Name = XsltParamName;
			Result.Namespace = XsltParamNamespace;
			// The type text must be something Type.GetType can resolve, such as System.Int32 or
			// System.String. An unknown name gives null and the exception below.
			Type ParamType = Type.GetType(XsltParamType, false);
			if (ParamType == null)
				throw new Exception("Invalid XSLT parameter type: "
					+ XsltParamType);
			// Convert.ChangeType parses the text with the current culture. For example, "42" with
			// System.Int32 stores a boxed int 42, while "abc" with the same type throws
			// FormatException.
			Result.Value = Convert.ChangeType(XsltParamValue, ParamType);
			return Result;
		}//static Create
	}//struct XsltParam

	public class XsltParamsList : List<XsltParam>
	{
		public XsltParamsList() : base() { }

		public XsltParamsList(XsltParam[] Params) : base(Params) { }

		/// <summary>
		/// Builds typed parameters from four parallel delimited strings, where entry i of each
		/// string describes parameter i. A null or empty ParameterNames yields an empty list
		/// without looking at the other strings.
		/// </summary>
		public static XsltParamsList Create(string ParameterNames,
			string ParameterNamespaces, string ParameterValues,
			string ParameterTypes, params char[] SplitCharacters)
		{
			XsltParamsList Result = new XsltParamsList();
			if (!string.IsNullOrEmpty(ParameterNames))
			{
				// StringSplitOptions.None keeps empty entries, so positions stay aligned across
				// all four strings and an empty slot stays empty instead of shifting later ones.
				// An empty SplitCharacters array makes Split break on white space.
				string[] Names = ParameterNames.Split(
					SplitCharacters, StringSplitOptions.None);
				
				// A null string becomes one empty entry, which passes the count checks only when
				// exactly one name is given.
				string[] Namespaces = (ParameterNamespaces ?? string.Empty).Split(
					SplitCharacters, StringSplitOptions.None);
	
				string[] Values = (ParameterValues ?? string.Empty).Split(
					SplitCharacters, StringSplitOptions.None);
				
				string[] Types = (ParameterTypes ?? string.Empty).Split(
					SplitCharacters, StringSplitOptions.None);
				
				// All four splits must give the same count. Otherwise the method throws before any
				// parameter is created.
				if (Names.Length != Namespaces.Length)
					throw new Exception("Parameter's names and namespaces count is not equal.");
				if (Names.Length != Values.Length)
					throw new Exception("Parameter's names and values count is not equal.");
				if (Names.Length != Types.Length)
					throw new Exception("Parameter's names and types count is not equal.");

				// Example with ';': names "a;b", namespaces ";", values "1;x" and types
				// "System.Int32;System.String" give a=1 (int) and b="x", both with an empty
				// namespace.
				for (int i = 0; i < Names.Length; i++)
				{
					XsltParam Param = XsltParam.Create(Names[i].Trim(), Namespaces[i].Trim(), 
						Values[i].Trim(), Types[i].Trim());
					Result.Add(Param);
				}
			}
			return Result;
		}//static Create
	}//class XsltParamsList

	public class XsltExtensionObjectsList : List<XsltExtensionObject>
	{
		public XsltExtensionObjectsList() : base() { }

		public XsltExtensionObjectsList(XsltExtensionObject[] Objects)
			: base(Objects) { }

		/// <summary>
		/// Loads every listed assembly first and then creates one extension object per type name,
		/// paired by position with the namespace list.
		/// </summary>
		public static XsltExtensionObjectsList Create(string Assembly,
			string ExtensionObjectType, string ExtensionObjectNamespace,
			params char[] SplitCharacters)
		{
			if (!string.IsNullOrEmpty(Assembly))
			{
				// Empty entries are dropped here, so "a.dll;;b.dll" loads two assemblies. All of
				// them are loaded before any type is created.
				string[] Assemblies = Assembly.Split(
					SplitCharacters, StringSplitOptions.RemoveEmptyEntries);
				foreach (string Assem in Assemblies)
					ExtensionObjectAssemblyLoader.LoadAssembly(Assem);
			}

			XsltExtensionObjectsList Result = new XsltExtensionObjectsList();
			if (!string.IsNullOrEmpty(ExtensionObjectType))
			{
				// Types and namespaces keep empty entries, so the two lists stay aligned by
				// position. A null namespace string becomes one empty entry, which matches only a
				// single type.
				string[] EOClasses = ExtensionObjectType.Split(
					SplitCharacters, StringSplitOptions.None);
				string[] EONamespaces = (ExtensionObjectNamespace ?? string.Empty).Split(
					SplitCharacters, StringSplitOptions.None);
				if (EOClasses.Length != EONamespaces.Length)
					throw new Exception("extension object's types and namespaces count is not equal.");

				for (int i = 0; i < EOClasses.Length; i++)
				{
					// Null is passed as the assembly because loading already happened above. The
					// type text is trimmed inside Create, but the namespace is used exactly as
					// split, spaces included.
					XsltExtensionObject EO = XsltExtensionObject.Create(null,
						EOClasses[i], EONamespaces[i]);
					Result.Add(EO);
				}
			}

			return Result;
		}//static Create
	}//class XsltExtensionObjectsList

	/// <summary>
	/// Describes one transformation: an input file, an XSLT template, an output file, and the
	/// parameters and extension objects passed to the template.
	/// </summary>
	public class XslTransformationData
	{
		public string Name;
		public string Description;
		public string InputFile;
		public string TransformationTemplate;
		public string OutputFile;
		
		/// <summary>
		/// These readonly lists are set only by constructors. The parameterless and five-argument
		/// constructors leave both null, and the two overloads that take only parameters leave
		/// ExtensionObjects null.
		/// </summary>
		public readonly XsltParamsList TemplateParams;
		public readonly XsltExtensionObjectsList ExtensionObjects;

        public XslTransformationData() : base () {
            
        }

		public XslTransformationData(string Name, string Description,
			string InputFile, string TransformationTemplate, string OutputFile)
			: this()
		{
			this.Name = Name;
			this.Description = Description;
		    this.InputFile = InputFile;
		    this.TransformationTemplate = TransformationTemplate;
		    this.OutputFile = OutputFile;
		}

	    public XslTransformationData(string Name, string Description,
			string InputFile, string TransformationTemplate, string OutputFile,
			XsltParam[] TemplateParams)
			: this(Name, Description, InputFile, TransformationTemplate, OutputFile)
		{
			// The array is copied into a new list, so later changes to the caller's array do not
			// reach this object.
			this.TemplateParams = TemplateParams == null ? 
				new XsltParamsList() : new XsltParamsList(TemplateParams);
		}

		public XslTransformationData(string Name, string Description,
			string InputFile, string TransformationTemplate, string OutputFile,
			XsltParamsList TemplateParams)
			: this(Name, Description, InputFile, TransformationTemplate, 
				OutputFile)
		{
			// The caller's list instance is kept, not copied, so the caller and this object share
			// one list.
			this.TemplateParams = TemplateParams == null ? 
				new XsltParamsList() : TemplateParams;
		}

		public XslTransformationData(string Name, string Description,
			string InputFile, string TransformationTemplate, string OutputFile, 
			XsltParam[] TemplateParams, XsltExtensionObject[] ExtensionObjects)
			: this(Name, Description, InputFile, TransformationTemplate, OutputFile,
				TemplateParams)
		{
			this.ExtensionObjects = ExtensionObjects == null ?
				new XsltExtensionObjectsList() :
				new XsltExtensionObjectsList(ExtensionObjects);
		}

		public XslTransformationData(string Name, string Description,
			string InputFile, string TransformationTemplate, string OutputFile,
			XsltParamsList TemplateParams, XsltExtensionObjectsList ExtensionObjects)
			: this(Name, Description, InputFile, TransformationTemplate, OutputFile,
				TemplateParams)
		{
			this.ExtensionObjects = ExtensionObjects == null ?
				new XsltExtensionObjectsList() :
				ExtensionObjects;
		}

        /// <summary>
        /// Reads pair number i from a flat array laid out as key0, value0, key1, value1 and so on.
        /// </summary>
        private static bool ReadKeyValue(object[] Params, int i, out string Key, out object Value)
        {
            // Example: with 4 elements, i = 1 passes (4 > 3) and reads indexes 2 and 3, while i =
            // 2 fails (4 > 5 is false) and returns null outputs.
            if (Params.Length > 2 * i + 1)
            {
                // A key that is not a string makes this cast throw InvalidCastException. A null
                // key comes back as null.
                Key = (string)Params[2 * i];
                Value = Params[2 * i + 1];
                return true;
            }
            else
            {
                Key = null;
                Value = null;
                return false;
            }
        }

    }

	public class XslTransformationList : List<XslTransformationData>
	{
		public XslTransformationList() : base() { }
	}

    /// <summary>
    /// Thread-safe import counters. Each increment uses Interlocked and is then repeated on
    /// ChildCounter, so one call updates every counter down the chain.
    /// </summary>
    public class RecordCounts : IGetProgressDetailLegend
    {
        private int addedCount = 0;
        private int newCount = 0;
        /// <summary>
        /// The "current" counters track new and existing records since the last ResetCurrent, while
        /// newCount and existingCount keep running totals.
        /// </summary>
        private int currentNewCount = 0;
        private int ignoredNewCount = 0;
        private int existingCount = 0;
        private int currentExistingCount = 0;
        private int editedCount = 0;
        private int deletedCount = 0;
        private int clearedCount = 0;
        private int unchangedCount = 0;
        private int uncompletedCount = 0;
        private int failedEditCount = 0;
        private int ignoredEditingCount = 0;
        private int failedDeleteCount = 0;
        private int failedAddCount = 0;
        private int ignoredDeletingCount = 0;
        public int TotalCountInFile = 0;
        public int OriginalCountInDB = 0;

        public int NewCount
        {
            get { return newCount; }
        }
        public int CurrentNewCount
        {
            get { return currentNewCount; }
        }
        public int AddedCount
        {
            get { return addedCount; }
        }
        public int IgnoredNewCount
        {
            get { return ignoredNewCount; }
        }
        public int FailedAddCount
        {
            get { return failedAddCount; }
        }
        public int ExistingCount
        {
            get { return existingCount; }
        }
        public int CurrentExistingCount
        {
            get { return currentExistingCount; }
        }
        public int EditedCount
        {
            get { return editedCount; }
        }
        public int UnchangedCount
        {
            get { return unchangedCount; }
        }
        public int FailedEditCount
        {
            get { return failedEditCount; }
        }
        public int DeletedCount
        {
            get { return deletedCount; }
        }
        public int FailedDeleteCount
        {
            get { return failedDeleteCount; }
        }
        public int ClearedCount
        {
            get { return clearedCount; }
        }
        public int IgnoredEditingCount
        {
            get { return ignoredEditingCount; }
        }
        public int IgnoredDeletingCount
        {
            get { return ignoredDeletingCount; }
        }
        public int AllIgnoredCount
        {
            get { return ignoredDeletingCount + ignoredEditingCount + ignoredNewCount; }
        }
        
        /// <summary>
        /// Increments both the running total and the current count of existing records, then
        /// forwards to the child.
        /// </summary>
        public void IncExistingCount()
        {
            Interlocked.Increment(ref existingCount);
            Interlocked.Increment(ref currentExistingCount);
            if (ChildCounter != null) ChildCounter.IncExistingCount();
        }
        public void IncDeletedCount()
        {
            Interlocked.Increment(ref deletedCount);
            if (ChildCounter != null) ChildCounter.IncDeletedCount();
        }
        public void IncClearedCount()
        {
            Interlocked.Increment(ref clearedCount);
            if (ChildCounter != null) ChildCounter.IncClearedCount();
        }
        public void IncEditedCount()
        {
            Interlocked.Increment(ref editedCount);
            if (ChildCounter != null) ChildCounter.IncEditedCount();
        }
        public void IncAddedCount()
        {
            Interlocked.Increment(ref addedCount);
            if (ChildCounter != null) ChildCounter.IncAddedCount();
        }
        public void IncUnchangedCount()
        {
            IncUnchangedCount(true);
        }
        public void IncUncompletedCount()
        {
            IncUncompletedCount(true);
        }
        /// <summary>
        /// With withChild set to false, only this counter changes and the child chain is left
        /// alone. The parameterless overloads pass true.
        /// </summary>
        public void IncUnchangedCount(bool withChild)
        {
            Interlocked.Increment(ref unchangedCount);
            if (withChild && ChildCounter != null) ChildCounter.IncUnchangedCount();
        }
        public void IncUncompletedCount(bool withChild)
        {
            Interlocked.Increment(ref uncompletedCount);
            if (withChild && ChildCounter != null) ChildCounter.IncUncompletedCount();
        }
        public void IncFailedEditCount()
        {
            Interlocked.Increment(ref failedEditCount);
            if (ChildCounter != null) ChildCounter.IncFailedEditCount();
        }
        public void IncIgnoredEditingCount()
        {
            Interlocked.Increment(ref ignoredEditingCount);
            if (ChildCounter != null) ChildCounter.IncIgnoredEditingCount();
        }
        public void IncFailedDeleteCount()
        {
            Interlocked.Increment(ref failedDeleteCount);
            if (ChildCounter != null) ChildCounter.IncFailedDeleteCount();
        }
        public void IncFailedAddCount()
        {
            Interlocked.Increment(ref failedAddCount);
            if (ChildCounter != null) ChildCounter.IncFailedAddCount();
        }
        public void IncIgnoredNewCount()
        {
            Interlocked.Increment(ref ignoredNewCount);
            if (ChildCounter != null) ChildCounter.IncIgnoredNewCount();
        }
        public void IncIgnoredDeletingCount()
        {
            Interlocked.Increment(ref ignoredDeletingCount);
            if (ChildCounter != null) ChildCounter.IncIgnoredDeletingCount();
        }
        public void IncNewCount()
        {
            Interlocked.Increment(ref newCount);
            Interlocked.Increment(ref currentNewCount);
            if (ChildCounter != null) ChildCounter.IncNewCount();
        }

        /// <summary>
        /// Counts only the records seen since the last ResetCurrent. Added, edited and other
        /// outcomes are not included.
        /// </summary>
        public int Current
        {
            get { return CurrentExistingCount + CurrentNewCount; }
        }
        /// <summary>
        /// Builds the current count followed by non-zero details in a fixed order: added, edited,
        /// deleted, unchanged, ignored, failed. For example, Current 10 with 3 added and 2 edited
        /// gives "10 (+3, ~2)", and with one failed add it gives "10 (+3, ~2, Chyby: 1)".
        /// </summary>
        public override string ToString()
        {
            string Result = string.Empty;
            string Details = string.Empty;
            Result = Current.ToString();
            string CountSeparator = ", ";
            if (AddedCount > 0)
                Details = Details + "+" + AddedCount.ToString();
            if (EditedCount > 0)
            {
                if (!string.IsNullOrEmpty(Details))
                    Details += CountSeparator;
                Details = Details + "~" + EditedCount.ToString();
            }
            if (DeletedCount > 0)
            {
                if (!string.IsNullOrEmpty(Details))
                    Details += CountSeparator;
                Details = Details + "×" + DeletedCount.ToString();
            }
            if (UnchangedCount > 0)
            {
                if (!string.IsNullOrEmpty(Details))
                    Details += CountSeparator;
                Details = Details + "=" + UnchangedCount.ToString();
            }
            if (AllIgnoredCount > 0)
            {
                if (!string.IsNullOrEmpty(Details))
                    Details += CountSeparator;
                Details = Details + "*" + AllIgnoredCount.ToString();
            }
            // Failures are summed across add, delete and edit into one figure.
            int AllFailed = failedAddCount + failedDeleteCount + failedEditCount;
            if (AllFailed > 0)
            {
                if (!string.IsNullOrEmpty(Details))
                    Details += CountSeparator;
                Details = Details + "Chyby: " + AllFailed.ToString();
            }
            if (!string.IsNullOrEmpty(Details))
            {
                Details = "(" + Details + ")";
                Result = Result + " " + Details;
            }
            return Result;
        }
        /// <summary>
        /// Plain assignments, not Interlocked, zero the current counters here and in every child.
        /// Totals are kept.
        /// </summary>
        public void ResetCurrent()
        {
            currentExistingCount = 0;
            currentNewCount = 0;
            if (ChildCounter != null) ChildCounter.ResetCurrent();
        }
        /// <summary>
        /// The next counter in the chain. Every increment method except the withChild false
        /// overloads also calls it.
        /// </summary>
        public RecordCounts ChildCounter
        {
            get;
            set;
        }

        /// <summary>
        /// Legend text for the +, ×, ~ and = symbols that ToString writes.
        /// </summary>
        public string Legend
        {
            get
            {

                return "+ Přidané, × Odstraněné, ~ Změněné, = Nezměněné";
            }

        }
    }

    /// <summary>
    /// Maps an integer object type to its own RecordCounts.
    /// </summary>
    public class RecordCountsByObjectType : Dictionary<int, RecordCounts>
    {

	    /// <summary>
	    /// Returns the counters for a type, creating and storing a fresh RecordCounts on first use.
	    /// </summary>
	    private RecordCounts getByType(int type)
		{
			if (ContainsKey(type)) 
				return base[type];
			else
			{
				RecordCounts aCounts = new RecordCounts();
				this.Add(type,aCounts);
				return aCounts;
			}
		}

        /// <summary>
        /// Pre-creates counters for a type so it is present as a key before any increment. An
        /// existing entry is left untouched.
        /// </summary>
        public void EnsureObjectType(int IDISObjectType)
        {
            if (!ContainsKey(IDISObjectType))
            {
                RecordCounts aCounts = new RecordCounts();
                this.Add(IDISObjectType, aCounts);
            }
        }

        /// <summary>
        /// The get-only indexer hides the base one, so a lookup through this type creates missing
        /// entries. Through a base Dictionary reference, the base indexer runs instead and throws
        /// KeyNotFoundException for a missing key.
        /// </summary>
        public new RecordCounts this[int IDISObjectType]
		{
			get
			{
				return getByType(IDISObjectType);
			}
        }
    }
}
