/*
 * Runs an import on the remote side through a DataTransporter. For each enabled configuration node
 * it sends a REQ_ISIMPORT request carrying the object type, action name, data file and node. After
 * all nodes it sends REQ_END2ISIMPORT and reads the transporter's ImportStatus DataSet. Progress
 * arrives through the transporter's OnProcessingWWWRequest event, whose handler copies counters
 * from XML attributes into the matching ImportObjectTable entry and advances the base cursor with
 * Next. initRequest is cleared before each request and set once Next has run for it, so each
 * request moves the cursor at most once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Data;

using Quaretix.InShop.DataTransfer;
using Quaretix.InShop.DataExchange;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.DataConnectors;

using static Quaretix.InShop.DataExchange.MainExchanger;

namespace Quaretix.InShop.DataExchange
{
    internal class RemoteImportAction : BaseExchangeAction 
    {
        private UserData _Data;
        private ExchangeConfig _ExchCfg;
        private DataTransporter _Transfer;
        private List<ImportObjectTable> _Table;
        private DataSet _Errors;
        private bool initRequest = false;



        public RemoteImportAction(DataTransporter Transfer, UserData data, ExchangeConfig exchCfg)
        {
            _Transfer = Transfer;
            _Data = data;
            _ExchCfg = exchCfg;
            // The handler is attached for the lifetime of the action but acts only while
            // _IsRunning.
            _Transfer.OnProcessingWWWRequest +=new DataTransporter.ProcessingWWWRequest(_Transfer_OnProcessingWWWRequest);
           
        }
        /// <summary>
        ///  Připraví řídící proměnné akce a připraví objekty pro reportování.
        /// </summary>
        protected override void Load()
        {
        
            _Count = _ExchCfg.Configuration.ChildNodes.Count;
            if (_Table == null) _Table = CreateImportObjectTable(_ExchCfg);
            base.Load ();
        }
        /// <summary>
        ///  Připraví informační struktury pro reportování.
        /// </summary>
        public List<ImportObjectTable> Table
        {
            get
            {
                if (_Table == null) _Table = CreateImportObjectTable(_ExchCfg);
                return _Table;
            }
        }
        /// <summary>
        ///  Připraví informační struktury pro reportování.
        /// </summary>
        private List<ImportObjectTable> CreateImportObjectTable(ExchangeConfig exchCfg)
        {
            // Disabled nodes get an entry too, so table indices follow the same configuration
            // order that _Cursor walks.
            List<ImportObjectTable> table = new List<ImportObjectTable>(exchCfg.Configuration.ChildNodes.Count);
            foreach (XmlNode node in exchCfg.Configuration)
            {
                ImportObjectTable imp = new ImportObjectTable(node.Name);
                imp.Description = (string)Quaretix.InShop.Misc.General.StaticFunctions.GetAttributeValue(node, "Description", typeof(string), node.Name);
                table.Add(imp);
            }
            return table;
        }
        /// <summary>
        ///  Vrací informace o proběhlém exportu, číselné hodnoty o výsledku importu jednotlivých 
        ///  kolekcí
        /// </summary>
        public DataSet Errors
        {
            get
            {
                return _Errors;
            }
        }
        /// <summary>
        /// Hlavní metoda vlastní činnosti import. 
        /// Vstupem je konfigurace importu
        /// </summary>
        /// <returns></returns>
        protected override EnumFinishState ProcessAction()
        {
          
            string currISObAlias = "";
            Hashtable htbParam = new Hashtable();

            //načitani atributu zaznamu, které se vkládají, po každem hodu se aktualizují
            foreach (XmlNode node in _ExchCfg.Configuration)
            {

                if (Cancel) return EnumFinishState.Canceled;
                // Cleared so that the first transporter callback for this node advances the cursor
                // to it.
                initRequest = false; 
                bool isdisabled = getIsDisabledNode(node);
             
                if (!isdisabled)
                {
                    currISObAlias = (string)Misc.General.StaticFunctions.GetAttributeValue(node, "ISOBJECTTYPE", typeof(string), node.Name);
                    // One hashtable is reused across nodes and cleared before the four parameters
                    // for the current node are added.
                    htbParam.Clear();
                    htbParam.Add("ISObjectType", currISObAlias);
                    htbParam.Add("ActionName", node.Name) ;
                    htbParam.Add("DataFile", node.Name + ".xml");
                    htbParam.Add("Config", node);
                    // The list is created on first use and appended to, never cleared, here.
                    if (_Data.RemotelyImportedFiles == null)
                        _Data.RemotelyImportedFiles = new List<string>();
                    _Data.RemotelyImportedFiles.Add(node.Name + ".xml");
                    _Transfer.SendWWWRequest(DataTransporter.EnumWWWAction.REQ_ISIMPORT, htbParam);
                    // After the request returns, finish is reported using the State the handler
                    // last stored for the current entry; -1 means no callback has advanced the
                    // cursor yet.
                    if (_Cursor > -1) RunFinishSubAction((EnumFinishState)_Table[_Cursor].State);    
                }
                else
                {
                    // The cursor is stepped by hand because no callback arrives for a skipped
                    // node. Nodes that were disabled only temporarily, which LocalExportAction
                    // does after an empty change export, have IsDisabled set back to false.
                    _Cursor++;
                    // opětovné zapnutí disabled exchange configu - pro případ něčeho nedotaženého
                    if (getIsTempDisabledNode(node))
                    {
                        Quaretix.InShop.Misc.General.StaticFunctions.SetAttributeValue(node, "IsDisabled", false);
                    }
                }
               
            } //celkový import
           
            // Tables[1] of the returned status is treated as the error table; zero rows gives
            // Success, any rows give PartialSuccess.
            _Transfer.SendWWWRequest(DataTransporter.EnumWWWAction.REQ_END2ISIMPORT, null);
            //vrací se DataSet, se složkou _Errors obsahující chyby a SuccessRows - počet úspěšných operací zvlášť pro updaty i inserty  
            _Errors = (DataSet)_Transfer.ImportStatus;
            _Data.ResultData=_Errors;
            _Data.ErrorTable = _Errors.Tables[1];
            
            if (_Errors.Tables[1].Rows.Count == 0) return EnumFinishState.Success;
            else return EnumFinishState.PartialSuccess;
            
            
        }

        /// <summary>
        /// Matches each returned child node to a table entry by case-insensitive name. A missing
        /// attribute keeps the entry's current value, except that MAXPROGRESS falls back to
        /// int.MinValue and STATE falls back to 0.
        /// </summary>
        public void _Transfer_OnProcessingWWWRequest(XmlNode UserData, Guid subactionId)
        {
            if (_IsRunning)
            {

                //v případě explicitní zadání zadného souhru - v UserData node. Při importu má aktivní importní soubor jen jeden node
                if (UserData != null)
                {
                    foreach (XmlNode node in UserData.ChildNodes)
                    {
                        for (int i = 0; i < _Table.Count; i++)
                        {
                            if (String.Compare(node.Name, _Table[i].ConfigName, true) == 0)
                            {
                                _Table[i].CountForInsert = (int)Quaretix.InShop.Misc.General.StaticFunctions.GetAttributeValue(node, "INSERTCOUNT", typeof(int), _Table[i].CountForInsert);
                                _Table[i].CountForUpdate = (int)Quaretix.InShop.Misc.General.StaticFunctions.GetAttributeValue(node, "UPDATECOUNT", typeof(int), _Table[i].CountForUpdate);
                                _Table[i].SuccessInserted = (int)Quaretix.InShop.Misc.General.StaticFunctions.GetAttributeValue(node, "INSERTSUCCESS", typeof(int), _Table[i].SuccessInserted);
                                _Table[i].SuccessUpdate = (int)Quaretix.InShop.Misc.General.StaticFunctions.GetAttributeValue(node, "UPDATESUCCESS", typeof(int), _Table[i].SuccessUpdate);
                                _Table[i].UnSuccessInserted = (int)Quaretix.InShop.Misc.General.StaticFunctions.GetAttributeValue(node, "INSERTUNSUCCESS", typeof(int), _Table[i].UnSuccessInserted);
                                _Table[i].UnSuccessUpdate = (int)Quaretix.InShop.Misc.General.StaticFunctions.GetAttributeValue(node, "UPDATEUNSUCCESS", typeof(int), _Table[i].UnSuccessUpdate);
                                _Table[i].Inserted = (int)Quaretix.InShop.Misc.General.StaticFunctions.GetAttributeValue(node, "INSERTED", typeof(int), _Table[i].UnSuccessInserted);
                                _Table[i].Updated = (int)Quaretix.InShop.Misc.General.StaticFunctions.GetAttributeValue(node, "UPDATED", typeof(int), _Table[i].UnSuccessUpdate);
                                _Table[i].MaxProgress = (int)Quaretix.InShop.Misc.General.StaticFunctions.GetAttributeValue(node, "MAXPROGRESS", typeof(int), int.MinValue);
                                _Table[i].Position = (int)Quaretix.InShop.Misc.General.StaticFunctions.GetAttributeValue(node, "POSITION", typeof(int), _Table[i].Position);
                                _Table[i].State = (int)Quaretix.InShop.Misc.General.StaticFunctions.GetAttributeValue(node, "STATE", typeof(int), 0);
                                break;
                            }
                        }
                    }//end foreach
                
                    // On the first callback of a request, an entry whose MaxProgress is still
                    // int.MinValue stops the handler without advancing. Otherwise the previous
                    // entry's state becomes Success when it had no failed inserts or updates, and
                    // PartialSuccess when it had any (for example 0 failed inserts and 2 failed
                    // updates). The state stays None before the first entry.
                    if (!initRequest)
                    {
                        if (_Table[Cursor + 1].MaxProgress == int.MinValue) return;
                        CurrentGuid = _Table[Cursor + 1].Guid;

                        EnumFinishState finState = EnumFinishState.None;
                        if (Cursor > -1) {
                            if ((_Table[Cursor].UnSuccessInserted == 0) && (_Table[Cursor].UnSuccessUpdate==0))	finState=EnumFinishState.Success;
					        else finState = EnumFinishState.PartialSuccess;
                        }

                        Next(_Table[Cursor + 1].ConfigName, _Table[Cursor + 1].MaxProgress, finState, out _Cancel);

                        initRequest = true;

                    }

                    // Later callbacks for the same request only report the current entry's
                    // Position as progress.
                    if (initRequest) Progress(_Table[_Cursor].Position, string.Empty, out _Cancel);

                }//if UserData <> null
            }//end if IsRunning
        }




    }
}
