/*
 * Loads INI-style settings either from a text INI file through the IniFileHelper parent or, when
 * that file is absent, from the DAT table of the same name with a .dat extension. A DAT load fills
 * the parent's section dictionary with bracketed section names. After that, TrySetValue on this
 * class writes each change through to the DAT table at once, and Save does nothing. For a text INI
 * file, edits stay in memory until Save is called.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;

using Quaretix.InShop.DataConnectors;

namespace Mon2kdbeExecutor.MoneyConnectors
{
    class MoneyDatIniFileHelper: IniFileHelper
    {
        public MoneyDatIniFileHelper(string iniFile)
            : this(iniFile, null)
        {
        }
        private bool _isDatFile = false;
        /// <summary>
        /// A null encoding loads with the parent's one-argument Load. When iniFile does not exist,
        /// its extension is swapped: settings.ini in a folder becomes settings.dat in the same
        /// folder. LoadDat throws FileNotFoundException if that file is missing too.
        /// </summary>
        public MoneyDatIniFileHelper(string iniFile, Encoding encoding)
        {
            if (File.Exists(iniFile))
            {
                if (encoding != null)
                {
                    base.Load(iniFile, encoding);
                }
                else
                {
                    base.Load(iniFile);
                }
                _isDatFile = false;
            }
            else
            {
                // Je to zaroven soubor s konfiguraci a datovy soubor.
                // Pridame priponu .dat a hledame dat soubor
                string directory = Path.GetDirectoryName(iniFile);
                string filename = Path.GetFileNameWithoutExtension(iniFile) + ".dat";
                string dataFilename = Path.Combine(directory, filename);
                LoadDat(dataFilename);
            }
        }

        public bool IsDatFile
        {
            get => _isDatFile;
        }

        public void LoadDat(string path)
        {
            if (!File.Exists(path))
                throw new FileNotFoundException(string.Format("Soubor {0} nebyl nalezen.", path));

            try
            {

				// _path is the file that TrySetValue later reopens. The section dictionary is
				// replaced here, so a second LoadDat discards earlier sections. Its
				// case-insensitive comparer makes [firma] and [FIRMA] one section.
				_isDatFile = true;
				//устанавливаем путь к файлу
                _path = path;
				//создаем хранилище секций
                sections = new Dictionary<string, Section>(StringComparer.CurrentCultureIgnoreCase);
				//читаем файл
                using (MoneyDatFileAccessForIni datli = new MoneyDatFileAccessForIni(path))
                {
                    List<MoneyDatRow> tableRows=datli.getAllRows();
                    foreach (TableRow row in tableRows)
                    {
                        // The section name is wrapped in brackets so that the keys match those
                        // the parent class builds for plain INI files.
                        string sSection = "[" + row.Section + "]";
                        string sVariable = row.Variable;
                        // A null Value from the table is stored as an empty string.
                        string sValue = row.Value != null ? row.Value : String.Empty;

                        base.TrySetValue(sSection, sVariable, sValue);
                    }
                }

            }
            catch (Exception e)
            {
                // The path is added to the exception's Data, and the same exception is rethrown
                // with its stack trace intact.
                e.Data["IniFilePath"] = path;
                throw;
            }
        }

        /// <summary>
        /// Declared with new rather than override, so only calls made through a
        /// MoneyDatIniFileHelper reference reach this write-through; calls through an IniFileHelper
        /// reference use the parent's version. The in-memory value is set first. For DAT files, the
        /// brackets are then stripped ("[Firma]" becomes "Firma"), and a fresh table handle is
        /// opened and disposed for each call.
        /// </summary>
        public new void TrySetValue(string sectionName, string variable, string value)
        {
            base.TrySetValue(sectionName, variable, value);
            if (_isDatFile)
            {
                if (sectionName.StartsWith("[")&& sectionName.EndsWith("]"))
                    sectionName = sectionName.Substring(1, sectionName.Length - 2);
                using (MoneyDatFileAccessForIni datli = new MoneyDatFileAccessForIni(_path))
                {
                    datli.WriteValue(sectionName, variable, value);
                }
            }
        }

        /// <summary>
        /// Text INI files are saved by the parent with the given encoding. For DAT files this
        /// returns without writing, since TrySetValue has already stored each change.
        /// </summary>
        public new void Save(Encoding encoding = null)
        {
            if (!_isDatFile)
                base.Save(encoding);
        }

    }
}
