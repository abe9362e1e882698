namespace Quaretix.InShop.Designer.Modules.ExchangeService {
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public enum EnumModuleStatus {
        
        /// <remarks/>
        ENABLED,
        
        /// <remarks/>
        DISABLED,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public enum AsyncActionStateEnum {
        
        /// <remarks/>
        NOT_STARTED,
        
        /// <remarks/>
        RUNNING,
        
        /// <remarks/>
        CANCELLING,
        
        /// <remarks/>
        ABORTING,
        
        /// <remarks/>
        FINISHED,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public enum AsyncActionResultStateEnum {
        
        /// <remarks/>
        SUCCESS,
        
        /// <remarks/>
        CANCELLED,
        
        /// <remarks/>
        ABORTED,
        
        /// <remarks/>
        ERROR,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public enum EnumAGServiceStatus {
        
        /// <remarks/>
        NOT_SET,
        
        /// <remarks/>
        MODULE_NOT_REGISTERED,
        
        /// <remarks/>
        INACTIVE,
        
        /// <remarks/>
        ACTIVE,
    }
}
