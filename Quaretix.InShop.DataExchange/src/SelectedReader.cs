/*
 * The collection is built lazily on first use by Collection, Count, GetObject or their async
 * forms. The selected ids are always applied to it as its InStrArgs, so every later read sees only
 * those objects. The sync and async paths share _Objects, so whichever runs first builds it once.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.BusinessLayer.DataExchangeConfig;

namespace Quaretix.InShop.DataExchange
{
	/// <summary>
	/// Reads the objects of one ISObject type that the user selected, by their unique ids: the
	/// type's collection (with the bound objects of the exchange config when given) restricted to
	/// those ids.
	/// </summary>
	public class SelectedReader : IObjectReader
	{
		private readonly BusinessCore _BusinessCore;
		private readonly ExchConfig _ExchConfig;
		private readonly string[] _UIDs;
		private readonly int _ISObjectType;
		private BasicCollection _Objects;

		public SelectedReader(BusinessCore inBusinessCore, string[] uids, int inISObjectType, List<DefaultProps> defProps)
		{
			_BusinessCore = inBusinessCore;
			// Changes the export mode of the core passed in, which affects every later use of that
			// core.
			_BusinessCore.ExportMode = BusinessLayer.BusinessConfig.EnumExportMode.OnlyPublicProperties;
			_UIDs = uids;
			_ISObjectType = inISObjectType;
			DefaultProps = defProps;
		}

		public SelectedReader(ExchConfig exchCfg, BusinessCore inBusinessCore, string[] uids, int inISObjectType, List<DefaultProps> defProps)
			: this(inBusinessCore, uids, inISObjectType, defProps)
		{
			_ExchConfig = exchCfg;
		}

		public List<DefaultProps> DefaultProps { get; set; }

		private void PrepareObjects()
		{
			// Without an exchange config the plain collection of the type is used; with one, the
			// bound collection built from the config and DefaultProps.
			_Objects = _ExchConfig == null
				? _BusinessCore.GetCollectionByISObjectType(_ISObjectType)
				: _BusinessCore.GetBindCollectionWithAllISObjects(_ExchConfig, _ISObjectType, DefaultProps);
			_Objects.DynamicSql.InStrArgs = _UIDs;
		}

		private async Task PrepareObjectsAsync()
		{
			// The plain collection is fetched synchronously even here; only the bound one has an
			// async form.
			_Objects = _ExchConfig == null
				? _BusinessCore.GetCollectionByISObjectType(_ISObjectType)
				: await _BusinessCore.GetBindCollectionWithAllISObjectsAsync(_ExchConfig, _ISObjectType, DefaultProps);
			_Objects.DynamicSql.InStrArgs = _UIDs;
		}

		public BasicCollection Collection
		{
			get
			{
				if (_Objects == null) PrepareObjects();
				return _Objects;
			}
		}

		public BaseBusinessObject GetObject(int index)
		{
			if (_Objects == null) PrepareObjects();
			return _Objects[index] as BaseBusinessObject;
		}

		public async Task<BaseBusinessObject> GetObjectAsync(int index)
		{
			if (_Objects == null) await PrepareObjectsAsync();
			// index counts within the objects restricted to the selected ids.
			return await _Objects.GetObjectAsync(index) as BaseBusinessObject;
		}

		public int Count
		{
			get
			{
				if (_Objects == null) PrepareObjects();
				return _Objects.Count;
			}
		}

		public async Task<int> GetCountAsync()
		{
			if (_Objects == null) await PrepareObjectsAsync();
			return await _Objects.GetCountAsync();
		}

		public void ChangeExchangeConfig(Exporter.ExportConfigEventArgs args)
		{
		}

		public void ClearItemFromMemory(int index)
		{
			// Expects the collection to exist already, so some read must come first.
			_Objects.ClearItemFromMemory(index);
		}
	}
}
