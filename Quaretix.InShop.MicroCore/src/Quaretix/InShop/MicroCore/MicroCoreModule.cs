using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using Quaretix.InShop.BusinessLayer.BusinessConfig;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.MicroCore.Bases;
using Quaretix.InShop.MicroCore.Catalogue;
using Quaretix.InShop.MicroCore.Orders;
using Quaretix.InShop.MicroCore.Users;
using Quaretix.InShop.Misc.Cache;
using Quaretix.InShop.Misc.General;
using Quaretix.InShop.Misc.Logging;

namespace Quaretix.InShop.MicroCore
{
	/// <summary>
	/// Entry to the micro-core: the data modules of every business object, grouped as the
	/// business layer reaches them (Bases, Users, Catalogue, Orders ...), over one DBEngine.
	/// </summary>
	public class MicroCoreModule
	{
		private DBEngine _DBEngine;
		private LogObject _LogObject;
		private CacheManager _Cache;
		private Hashtable _ConfigTable;
		private BusinessLayerConfig _Config;

		private Dictionary<string, KeyValuePair<string, Dictionary<string, int>>> _ColumnMappings = new Dictionary<string, KeyValuePair<string, Dictionary<string, int>>>();
		private Dictionary<string, int> _KeyLocks = new Dictionary<string, int>();

		public MicroCoreModule(DBEngine inDBEngine, LogObject inLogObject, CacheManager inCache, Hashtable inConfigTable)
		{
			_DBEngine = inDBEngine;
			_LogObject = inLogObject;
			_Cache = inCache;
			_ConfigTable = inConfigTable;

			Bases = new BasesModule(this);
			Users = new UsersModule(this);
			Catalogue = new CatalogueModule(this);
			Orders = new OrdersModule(this);
			GlobalSettings = new GlobalSettingsModule(this);
			LangDependant = new BaseModule(this);
			Language = new BaseModule(this);
		}

		public BasesModule Bases { get; private set; }
		public UsersModule Users { get; private set; }
		public CatalogueModule Catalogue { get; private set; }
		public OrdersModule Orders { get; private set; }
		public GlobalSettingsModule GlobalSettings { get; private set; }
		public BaseModule LangDependant { get; private set; }
		public BaseModule Language { get; private set; }

		/// <summary>
		/// The last failure any module reported.
		/// </summary>
		public Exception LastException { get; set; }

		public string LastError { get; set; }

		internal DBEngine DBEngine
		{
			get { return _DBEngine; }
		}

		/// <summary>
		/// The business config, as the business core keeps it in the cache, or read from the
		/// "ConfigPath" directory. Modules look up here the procedures no caller names.
		/// </summary>
		internal BusinessLayerConfig Config
		{
			get
			{
				if (_Config == null)
				{
					object obj = _Cache == null ? null : _Cache.Get(CacheObjectTypes.BsConfig, "", 0, 0, 0, 0, 0);
					if (obj is BusinessLayerConfig)
						_Config = (BusinessLayerConfig)obj;
					else
						_Config = new BusinessLayerConfig((string)_ConfigTable["ConfigPath"]);
				}
				return _Config;
			}
		}

		public void WriteError(Exception e, int level)
		{
			WriteError(e, level, null, null);
		}

		public void WriteError(Exception e, int level, string source)
		{
			WriteError(e, level, source, null);
		}

		public void WriteError(Exception e, int level, string source, string context)
		{
			if (_LogObject != null)
				_LogObject.WriteMessage(CreateErrorRequest(e, level, source, context));
		}

		public async Task WriteErrorAsync(Exception e, int level)
		{
			if (_LogObject != null)
				await _LogObject.WriteMessageAsync(CreateErrorRequest(e, level, null, null));
		}

		private static MessageLogRequest CreateErrorRequest(Exception e, int level, string source, string context)
		{
			string message = string.IsNullOrEmpty(source) ? e.Message : source + ": " + e.Message;
			string details = string.IsNullOrEmpty(context) ? e.ToString() : context + Environment.NewLine + e.ToString();
			return new MessageLogRequest(level, 0, message, details);
		}

		/// <summary>
		/// Counts opens of a key name, so nested open/close pairs keep it open until the last close.
		/// </summary>
		public void LockKey(string keyName)
		{
			lock (_KeyLocks)
			{
				int count;
				_KeyLocks.TryGetValue(keyName, out count);
				_KeyLocks[keyName] = count + 1;
			}
		}

		public void UnlockKey(string keyName)
		{
			lock (_KeyLocks)
			{
				int count;
				if (_KeyLocks.TryGetValue(keyName, out count))
				{
					if (count > 1) _KeyLocks[keyName] = count - 1;
					else _KeyLocks.Remove(keyName);
				}
			}
		}

		public bool IsLockedKey(string keyName)
		{
			lock (_KeyLocks)
			{
				return _KeyLocks.ContainsKey(keyName);
			}
		}

		/// <summary>
		/// Column mapping of a query's result, kept per query text so rows of the same query share
		/// one dictionary (callers add their own lookup keys to it). A result with other columns
		/// gets a new one.
		/// </summary>
		internal Dictionary<string, int> GetColumnMapping(string query, System.Data.Common.DbDataReader reader)
		{
			string[] names = new string[reader.FieldCount];
			for (int i = 0; i < names.Length; i++)
				names[i] = reader.GetName(i).ToLower();
			string signature = string.Join("|", names);
			lock (_ColumnMappings)
			{
				KeyValuePair<string, Dictionary<string, int>> known;
				if (_ColumnMappings.TryGetValue(query, out known) && known.Key == signature)
					return known.Value;
				Dictionary<string, int> mapping = new Dictionary<string, int>();
				for (int i = 0; i < names.Length; i++)
				{
					if (!mapping.ContainsKey(names[i])) mapping.Add(names[i], i);
				}
				_ColumnMappings[query] = new KeyValuePair<string, Dictionary<string, int>>(signature, mapping);
				return mapping;
			}
		}

		public void ClearColumnMapping()
		{
			lock (_ColumnMappings)
			{
				_ColumnMappings.Clear();
			}
		}

		/// <summary>
		/// MD5 of the UTF-8 text as 32 upper-case hex digits.
		/// </summary>
		public static void CreateHashMD5(string input, ref string hash)
		{
			hash = StringUtils.getMD5Hash(input).ToUpperInvariant();
		}
	}
}
