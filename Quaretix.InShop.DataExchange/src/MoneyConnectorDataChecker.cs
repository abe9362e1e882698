/*
 * Decides whether a data exchange may proceed with respect to Money connector keys kept on the web
 * server. LoadStamps fetches the keys the web service lists and drops those already recorded
 * locally in SVR_GARBAGE; the remainder counts as unhandled. CheckData passes when none remain or,
 * in a context check, when the chosen direction, mode and export types make those keys irrelevant.
 * MarkLocalDataAsCheck writes the remaining keys to SVR_GARBAGE after a qualifying export, so
 * later checks no longer see them.
 */
using System;
using System.Collections.Generic;
using Quaretix.InShop.BusinessLayer;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using Quaretix.InShop.DataTransfer;

namespace Quaretix.InShop.DataExchange
{
    public class MoneyConnectorDataChecker : IDataChecker
    {
        private const string DbPrefix = "MONEYCONNECTORCONVERTOR_";

        private BusinessCore businessCore;
        private UserData userData;
        private bool _isEnable;
        private string _name;

        public MoneyConnectorDataChecker(BusinessCore businessCore, UserData userData)
        {
            this.businessCore = businessCore;
            this.userData = userData;
        }

        #region IDataChecker Members

        public string Name
        {
            // Falls back to the class name when no name was set, so an empty string also yields
            // the class name.
            get { return string.IsNullOrEmpty(_name) ? GetType().Name : _name; }
            set { _name = value; }
        }

        public bool IsEnable
        {
            get { return _isEnable; }
            set { _isEnable = value; }
        }

        public string FailedReason
        {
            get
            {
                return "Je nutno stáhnout zákazníky a katalog v módu datové vyměny Vše.";
            }
        }

        public bool CheckData(bool isContextCheck)
        {
            // Example: a DOWNLOAD in Total mode with ExportType "Customers,Catalogue" returns true
            // at once, while the same export in a non-Total mode falls through to the server
            // lookup. Type matching is case-insensitive through ToLower.
            if (isContextCheck)
            {
                //kdyz se neodesila nasi data zadne omezeni zpracovani
                if ((userData.ExchangeDirect == (int)EnumExchangeDirect.DOWNLOAD || userData.ExchangeDirect == (int)EnumExchangeDirect.SYNCHRONISATION) && userData.ExchangeMode == EnumExchangeMode.Total
                    && !string.IsNullOrEmpty(userData.ExportType)
                    && userData.ExportType.ToLower().Contains("customers") && userData.ExportType.ToLower().Contains("catalogue"))
                    return true;
                // Upload or synchronisation with neither customers nor catalogue exported also passes.
                if ((userData.ExchangeDirect == (int)EnumExchangeDirect.UPLOAD || userData.ExchangeDirect == (int)EnumExchangeDirect.SYNCHRONISATION) && (string.IsNullOrEmpty(userData.ExportType)
                    || (!userData.ExportType.ToLower().Contains("customers") && !userData.ExportType.ToLower().Contains("catalogue"))))
                    return true;
            }
            // Without a context check, or when neither rule matched, only an empty list of
            // unhandled keys lets the exchange proceed; an unset web address also yields an empty
            // list.
            return LoadStamps().Count == 0;
        }

        public void MarkLocalDataAsCheck()
        {
            // Stamps are recorded as handled only when both customers and catalogue were exported
            // in a direction other than upload.
            if (userData.ExchangeDirect != (int)EnumExchangeDirect.UPLOAD && !string.IsNullOrEmpty(userData.ExportType)
                && userData.ExportType.ToLower().Contains("customers") && userData.ExportType.ToLower().Contains("catalogue"))
            {
                // Each key gets its own insert stamped with the current server time, so the next
                // LoadStamps removes it from the pending list.
                foreach (string key in LoadStamps())
                {
                    businessCore.DBEngineMod.ExecuteNonQuery(CommandType.Text, "INSERT INTO SVR_GARBAGE (strKey, strValue) VALUES (@key, GETDATE())",
                        new SqlParameter("@key", key));
                }
            }
        }

        #endregion

        private List<string> LoadStamps()
        {
            List<string> result = new List<string>();
            // A web address that is empty or only the scheme means there is no server to ask, so
            // nothing counts as pending.
            if (string.IsNullOrEmpty(userData.ConfigTable.WWWAddress) || userData.ConfigTable.WWWAddress == "http://")
                return result;

            global::DataTransfer.DataConnectorConvertors.MoneyConnectorConvertor webMoneyConnect = new global::DataTransfer.DataConnectorConvertors.MoneyConnectorConvertor();
            // 7200000 ms is two hours.
            webMoneyConnect.Timeout = 7200000;
            webMoneyConnect.CookieContainer = new System.Net.CookieContainer();
            webMoneyConnect.Proxy = userData.ConfigTable.ProxySettings.WWWProxy;
            webMoneyConnect.Url = userData.ConfigTable.getWebServiceUrl("MoneyConnectorConvertor.asmx");
            global::DataTransfer.DataConnectorConvertors.RequestResult loginResult = webMoneyConnect.Login(userData.ServerUser, userData.ServerPassword);
            if (!string.IsNullOrEmpty(loginResult.Error))
                throw new Exception(string.Format("Web login : {0}", loginResult.Error));

            result = new List<string>(webMoneyConnect.GetServerMoneySvrGarbage());
            // Only local keys starting with DbPrefix are read. List.Remove drops one matching
            // occurrence per local row, so a key the server lists twice needs two local rows to
            // disappear.
            using (DbDataReader rd = businessCore.DBEngineMod.ExecuteReader(CommandType.Text, string.Format("SELECT strKey FROM SVR_GARBAGE WHERE strKey Like '{0}%'", DbPrefix)))
            {
                while (rd.Read())
                {
                    result.Remove(rd.GetString(0));
                }
            }
            webMoneyConnect.LogOut();
            return result;
            
        }
    }
}
