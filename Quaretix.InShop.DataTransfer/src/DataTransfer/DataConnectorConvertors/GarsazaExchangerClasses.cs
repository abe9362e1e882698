namespace DataTransfer.DataConnectorConvertors
{
    using System.CodeDom.Compiler;
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;

    [GeneratedCode("System.Web.Services", "4.8.3752.0")]
    public delegate void GetServerMoneySvrGarbageCompletedEventHandler(object sender, GetServerMoneySvrGarbageCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "4.8.3752.0")]
    public delegate void IsServerConvertRequireCompletedEventHandler(object sender, IsServerConvertRequireCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "4.8.3752.0")]
    public delegate void LoginCompletedEventHandler(object sender, LoginCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "4.8.3752.0")]
    public delegate void LogOutCompletedEventHandler(object sender, LogOutCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "4.8.3752.0")]
    public delegate void ServerConvertCompletedEventHandler(object sender, ServerConvertCompletedEventArgs e);
}
