/*
 * Lists the categories that an exchange exception can be classified into when its text matches one
 * of the marker rules that ProtocolException loads.
 */
namespace Quaretix.InShop.Designer.GUI.ExchangeProtocol
{
    /// <summary>
    /// Rozpoznane typy chyb ve vymene
    /// </summary>
    public enum ErrorTypeEnum
    {
        /// <summary>
        /// This is the first member, so it is the default value, and an exception that matches no
        /// rule keeps it. A matching rule whose type is UNKNOWN is reported as OTHERKNOWNERROR
        /// instead.
        /// </summary>
        UNKNOWN,
        EDBITMNOTEXISTS,
        EEXCHANGEITEMMISSING,
        PRIMARYKEYVIOLATION,
        DUPLICATECATALOGUENUMBER,
        DUPLICATEEXTERNALID,
        EDELETELASTCATEGORIZATION,
        EDELETELASTDEPARTMENT,
        EACCOUNTALREADYEXISTS,
        INVALIDNULLVALUE,
        UPDATINGMISSINGORDER,
        ACCOUNTHASORDERS,
        FOREIGNKEYCONSTRAINTVIOLATIONINSERT,
        FOREIGNKEYCONSTRAINTVIOLATIONUPDATE,
        FOREIGNKEYCONSTRAINTVIOLATIONDELETE,
        OTHERDBERROR,
        OTHERKNOWNERROR,
        CONFLICTINGUPDATE,
        EACTIVESAVERULEINCATEGORY,
        EACTIVESAVERULEINSUBCATEGORY,
        EUSEDSAVERULEINCATEGORY,
        EUSEDSAVERULEINSUBCATEGORY,
        EACTIVESAVERULEINPROPERTY,
        EUSEDSAVERULEINPROPERTY
    }
}
