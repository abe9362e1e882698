/*
 * A business object for a nest record that holds a text ID, data-processing conditions and a flag
 * for using the buying price list in price calculations. It can be loaded by primary key, or by an
 * identity string through LoadByIdentity, which reads with the nest module's
 * ReadNestDataByIdentify. On success the returned data's tables, prefix and primary key are
 * applied; any other status becomes an exception.
 */
using Quaretix.InShop.MicroCore;

using Quaretix.InShop.BusinessLayer.BusinessConfig;
using Quaretix.InShop.MicroCore.Bases;
using System.Data.SqlClient;
using System.Web.Caching;

namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// Zakladni objekt pro zastupovani systemu InShop
	/// </summary>
    public class Nest : BaseBusinessObject
    {
        /// <summary>
        /// Set in constructor bodies after the base constructor has run, or by CreateAttributes
        /// while still null. The ObjectData constructor sets nothing itself, so there the record
        /// exists only once CreateAttributes has run.
        /// </summary>
        private NestAttributes _Attributes;
        public int IDNest 
        {
            get
            {
                return _Attributes.IDNest;
            }
        }

        public string TextID
        {
            get
            {
                CheckAttributes("TextID");
                return _Attributes.TextID;
            }
            set
            {
                _Attributes.TextID = SetAttrribute(ref _Attributes.TextID, value);
            }
        }

        public string DataProcessingConditions
        {
            get
            {
                CheckAttributes("DataProcessingConditions");
                return _Attributes.DataProcessingConditions;
            }
            set
            {
                _Attributes.DataProcessingConditions = SetAttrribute(ref _Attributes.DataProcessingConditions, value);
            }
        }
        /// <summary>
        /// zda se pri vypoctu cen (marze pro zakaznika, slevovat atp) uvazuje i o ceniku nakupu
        /// </summary>
        public short UseBuyingPriceListInPriceCalculations
        {
            get
            {
                CheckAttributes("UseBuyingPriceListInPriceCalculations");
                return _Attributes.UseBuyingPriceListInPriceCalculations;
            }
            set
            {
                _Attributes.UseBuyingPriceListInPriceCalculations =
                    SetAttrribute(ref _Attributes.UseBuyingPriceListInPriceCalculations, value);
            }
        }

        /// <summary>
        /// Sets the save state to UNREAD and creates the attribute record before calling
        /// LoadByIdentity; a failed read throws out of the constructor.
        /// </summary>
        internal Nest(BusinessCore inBussinesCore, string NestIdentity)  : base(inBussinesCore)
		{
            _BusinessCore = inBussinesCore;
            _SaveState = EnumSaveState.UNREAD;
            _Attributes = new NestAttributes();
			LoadByIdentity(NestIdentity);
		}
 
		/// <summary>
		/// Creates the record and then calls LoadByPrimaryKey with the same key that was passed to
		/// the base constructor.
		/// </summary>
		public Nest(BusinessCore inBussinesCore, int PrimaryKey)  : base(inBussinesCore, PrimaryKey)
        {
            _Attributes = new NestAttributes();
			LoadByPrimaryKey(PrimaryKey);
		}

        internal Nest(BusinessCore inBussinesCore) : base(inBussinesCore)
        {
            _Attributes = new NestAttributes();
        }

        public Nest(BusinessCore inBusinessCore, ObjectData objData, string propertyName) : base(inBusinessCore, objData, propertyName)
        {

        }

        /// <summary>
        /// Creates the record only when none exists, so a record set by a constructor is kept.
        /// </summary>
        protected override void CreateAttributes()
        {
            if(_Attributes == null) _Attributes = new NestAttributes();
        }

        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

        protected override MicroCore.BaseModule Get_Module()
        {
            return _BusinessCore.MicroCore.Bases.Nest;
        }

		/// <summary>
		/// Reads through the procedure registered as "Identity" and passes its SqlName to the
		/// module. Only RESULT_STATE.INVOKE_OK counts as success. On success, the procedure's
		/// mapped tables replace the data's table list before the prefix and primary key are taken
		/// from it.
		/// </summary>
		protected void LoadByIdentity(string NestIdentity)
		{
            Quaretix.InShop.MicroCore.RESULT_STATE Status;
            BaseData objData = AssignDataToMicroCore();
            SimpleProcedure Procedure = GetProcedure("Identity");
            Status = ((NestModule)Get_Module()).ReadNestDataByIdentify
                (NestIdentity, ref objData, Procedure.SqlName);

            if (Status == Quaretix.InShop.MicroCore.RESULT_STATE.INVOKE_OK)
            {
                objData.Data.Tables = Procedure.MappedTables;
                _Prefix = GetDataPrefix(objData);
                SetPrimaryKey(objData.Data);
            }
            else throw _BusinessCore.GetExceptionByResult(Status);
		}
    }
}
