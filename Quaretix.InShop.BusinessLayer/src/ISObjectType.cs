using System;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.MicroCore.Bases;
using Quaretix.InShop.BusinessLayer.BusinessConfig;

// generovano 21.07.2011 15:15:39
namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// Zakladni trida reprezentantu typu informaci o objektech. IDISObjectType
	/// je jejim primarnim klicem. 
	/// <para>
	/// Jak reprezentanti typu informaci, tak reprezentanti objektu jsou
	/// read-only. 
	/// </para>
	/// </summary>
	public class ISObjectType : BaseBusinessObject
	{
		#region Attributes
		/// <summary>
		/// All attribute values live in this holder; the base class reads and writes them through
		/// the Attributes override below.
		/// </summary>
		private ISObjectTypeAttributes _Attributes = new ISObjectTypeAttributes();
		
		/// <summary>
		/// Attribut primarniho klice.
		/// </summary>
		public Int32 IDISObjectType
		{
			get
			{ return _Attributes.IDISObjectType; }
		}
		/// <summary>
		/// Atribut: ma objekt tohoto typu akci "EXECUTE"
		/// </summary>
		public bool EXECUTEEnabled
		{
			get
			{
				// The check runs before the field is read, so a read on a type whose data has not
				// been loaded goes through the base class first. Every getter here follows this
				// order.
				CheckAttributes("EXECUTEEnabled");
				return _Attributes.EXECUTEEnabled;
			}
		}
		
		/// <summary>
		/// Atribut: ma objekt tohoto typu akci "ACCESS"
		/// </summary>
		public bool ACCESSEnabled
		{
			get
			{
				CheckAttributes("ACCESSEnabled");
				return _Attributes.ACCESSEnabled;
			}
		}
		
		/// <summary>
		/// Atribut: ma objekt tohoto typu akci "READ"
		/// </summary>
		public bool READEnabled
		{
			get
			{
				CheckAttributes("READEnabled");
				return _Attributes.READEnabled;
			}
		}
		
		/// <summary>
		/// Atribut: ma objekt tohoto typu akci "CHANGE"
		/// </summary>
		public bool CHANGEEnabled
		{
			get
			{
				CheckAttributes("CHANGEEnabled");
				return _Attributes.CHANGEEnabled;
			}
		}
		
		/// <summary>
		/// Atribut: ma objekt tohoto typu akci "CHANGERIGHTS"
		/// </summary>
		public bool CHANGERIGHTSEnabled
		{
			get
			{
				CheckAttributes("CHANGERIGHTSEnabled");
				return _Attributes.CHANGERIGHTSEnabled;
			}
		}
		
		/// <summary>
		/// Atribut: ma objekt tohoto typu akci "WRITE"
		/// </summary>
		public bool WRITEEnabled
		{
			get
			{
				CheckAttributes("WRITEEnabled");
				return _Attributes.WRITEEnabled;
			}
		}
		
		/// <summary>
		/// Atribut: ma objekt tohoto typu akci "DELETE"
		/// </summary>
		public bool DELETEEnabled
		{
			get
			{
				CheckAttributes("DELETEEnabled");
				return _Attributes.DELETEEnabled;
			}
		}
		/// <summary>
		/// Popisu typu IS objektu
		/// </summary>
		public string Description
		{
			get
			{ 
				CheckAttributes("Description");
				return _Attributes.Description; 
			}
		}
		/// <summary>
		/// Meno konfik políčka používaného na editáciu
		/// </summary>
		public string ConfigName
		{
			get
			{ 
				CheckAttributes("ConfigName");
				return _Attributes.ConfigName;
			}
		}
		/// <summary>
		/// Názov skupiny konfik políčka používaného na editáciu
		/// </summary>
		public string ConfigCollection
		{
			get
			{ 
				CheckAttributes("ConfigCollection");
				return _Attributes.ConfigCollection;
			}
		}

        /// <summary>
        /// The base class serializes and validates through this override, so it has to return the
        /// same instance that the getters read.
        /// </summary>
        protected override BaseAttributes Attributes
        {
            get { return this._Attributes; }
        }

		#endregion //Attributes
		#region Constructors 
		
		/// <summary>
		/// Konstruktor pro jiz naloadovany typ objektu
		/// </summary>
		/// <param name="inBusinessCore">odkaz na zakladni objekt business layer</param>
		/// <param name="IDISObjectType">primarni klic</param>
		public ISObjectType(BusinessCore inBusinessCore, int IDISObjectType)
			: base(inBusinessCore, IDISObjectType)
		{ 
			
		}
		/// <summary>
		/// Konstruktor nacitajici typ objektu podle nazvu.
		/// </summary>
		/// <param name="inBusinessCore">odkaz na zakladni objekt business layer</param>
		/// <param name="name">nazev typu objektu</param>
		public ISObjectType(BusinessCore inBusinessCore, string name)
			: base(inBusinessCore)
		{
			// Unlike the other constructors, this one reads from the database at once. A failed
			// read throws out of the constructor, so no half-built instance is returned.
			LoadByName(name);
		}
		/// <summary>
		/// Inicializační konstruktor podle spadnutych dat
		/// </summary>
		/// <param name="inBusinessCore">odkaz na zakladni objekt business layer</param>
		/// <param name="Data">mikrojadru objekt s daty</param>
		/// <param name="Property">klic indexace pro data v mikrojadru</param>
		public ISObjectType(BusinessCore inBusinessCore, ObjectData Data, string Property)
			: base(inBusinessCore, Data, Property)
		{ 
			
		}

		#endregion //Constructors
		#region Loaders
		/// <summary>
		/// Nacitani atributu podle Name
		/// </summary>
		/// <param name="Name">hledane Name</param>
		protected void LoadByName(string Name)
		{
			RESULT_STATE result;
			BaseData inOutData = AssignDataToMicroCore();
			// The lookup by name uses the stored procedure registered under "READBYCONFIGNAME";
			// the same key supplies the table map below, so the two must stay paired.
			result = _BusinessCore.MicroCore.Bases.ISObjectType.ReadISObjectTypeByname(Name,
																						ref inOutData,
																						GetProcedure(
																							"READBYCONFIGNAME").
																							SqlName);
			if (result == RESULT_STATE.DB_RES_OK)
			{
				BusinessConfig.MappedTableList map = GetProcedure("READBYCONFIGNAME").MappedTables;
				// The table map has to be attached before the prefix and the primary key are taken
				// from the data, because both steps read from these mapped tables.
				inOutData.Data.Tables = map;
                this._Prefix = GetDataPrefix(inOutData);
				// The key is set last, after the data and prefix are in place, so that the object
				// is only identified once its attributes are readable.
				SetPrimaryKey(inOutData.Data);
			}
			else
			{
				// Any result other than DB_RES_OK becomes the exception that the business core
				// maps for that result; nothing is retried here.
				throw _BusinessCore.GetExceptionByResult(result);
			}
		}
		#endregion // Loaders
    }
}
