using System;
using System.Collections.Generic;
using Quaretix.InShop.Misc.General;

namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// Which objects write an ISObject change log, read from the "LOGGING" settings section,
	/// subsection "CHANGELOG": a key per object class name (e.g. "Product" = true) or "ALL" for
	/// every class. Without the section nothing is logged.
	/// </summary>
	internal class ChangeLogSetting
	{
		public const string SUBSECTION = "CHANGELOG";
		public const string ALL_KEY = "ALL";

		private readonly GlobalSettSubSection _subSection;
		private readonly Dictionary<Type, bool> _enabled = new Dictionary<Type, bool>();

		public ChangeLogSetting(GlobalSettSection section)
		{
			if (section != null)
				_subSection = section.FindSubSection(SUBSECTION);
		}

		public bool IsLoggingEnabled(ISObjectBase forObject)
		{
			if (_subSection == null || forObject == null) return false;
			Type type = forObject.GetType();
			lock (_enabled)
			{
				bool enabled;
				if (!_enabled.TryGetValue(type, out enabled))
				{
					enabled = StaticFunctions.ConvertToBool(_subSection.GetSettValue(type.Name, null), false) || StaticFunctions.ConvertToBool(_subSection.GetSettValue(ALL_KEY, null), false);
					_enabled[type] = enabled;
				}
				return enabled;
			}
		}
	}
}
