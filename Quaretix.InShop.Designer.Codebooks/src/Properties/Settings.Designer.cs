namespace Quaretix.InShop.Designer.Codebooks.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "15.9.0.0")]
    internal sealed class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        [global::System.Configuration.DefaultSettingValueAttribute("http://devshop.example/inshop/webservices/exchange.asmx")]
        public string Codebooks_cz_inshop_www_ExchangeLogin {
            get {
                return ((string)(this["Codebooks_cz_inshop_www_ExchangeLogin"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        [global::System.Configuration.DefaultSettingValueAttribute("https://services.example/ProtocolSender/GuiExceptions.asmx")]
        public string Codebooks_cz_inshop_ProtocolSender_GuiExceptionsService {
            get {
                return ((string)(this["Codebooks_cz_inshop_ProtocolSender_GuiExceptionsService"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        [global::System.Configuration.DefaultSettingValueAttribute("http://shop-a.example/inshop/WebServices/GlobalRestrictions.asmx")]
        public string Codebooks_MSGlobalRestrictions_GlobalRestrictions {
            get {
                return ((string)(this["Codebooks_MSGlobalRestrictions_GlobalRestrictions"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        [global::System.Configuration.DefaultSettingValueAttribute("http://shop-a.example/inshop/webservices/dashboardservices.asmx")]
        public string Codebooks_dashboardservices_DashBoardServices {
            get {
                return ((string)(this["Codebooks_dashboardservices_DashBoardServices"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        [global::System.Configuration.DefaultSettingValueAttribute("http://shop-b.example/inshop/webservices/napostu.asmx")]
        public string Codebooks_napostuservice_NaPostuWebService {
            get {
                return ((string)(this["Codebooks_napostuservice_NaPostuWebService"]));
            }
        }
    }
}
