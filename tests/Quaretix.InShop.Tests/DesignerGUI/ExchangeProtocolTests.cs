/*
 * Each test writes an exchange protocol's XML to a temporary file, loads it with the
 * ExchangeProtocol constructor and checks what it reads. The first test covers the protocol-wide
 * flags, a subaction's own result and count, the first failed action's classified exception and an
 * action's unprocessed items. The second test checks how items are placed when two actions share a
 * name. The file is deleted right after the constructor, so every later assertion relies on what
 * the constructor has already read.
 */
using System.IO;
using Quaretix.InShop.Designer.GUI.ExchangeProtocol;
using Xunit;

namespace Quaretix.InShop.Tests.DesignerGUI
{
    public class ExchangeProtocolTests
    {
        /// <summary>
        /// Three actions, one per outcome: an export whose subaction and action both succeed, an
        /// import failing with a SqlException, and an orders action left WITHERRORS by one invalid
        /// item.
        /// </summary>
        const string Protocol = @"<PROTOCOL Run=""2024-05-02T10:00:00"" Manager_Version=""5.0"">
  <ACTION Name=""Export"" Time=""00:00:01"">
    <SUBACTION Name=""Products"" Id=""a1"" Time=""00:00:02"" Count=""10"" />
    <RESULT SubactionId=""a1"">SUCCESS</RESULT>
    <RESULT>SUCCESS</RESULT>
  </ACTION>
  <ACTION Name=""Import"" Time=""00:00:05"">
    <Exception Name=""System.Data.SqlClient.SqlException"">
      <Message>The INSERT statement conflicted with the FOREIGN KEY constraint ""FK_Orders_Accounts"". The conflict occurred in database ""shop"", table ""dbo.Accounts"", column 'intIDAccount'.</Message>
    </Exception>
    <RESULT>FAILED</RESULT>
  </ACTION>
  <ACTION Name=""Orders"" Time=""00:00:09"">
    <INVALIDITEMS><ITEM><strExternalID>O-17</strExternalID><strError>EExchangeItemMissing</strError><strAction>orders</strAction></ITEM></INVALIDITEMS>
    <RESULT>WITHERRORS</RESULT>
  </ACTION>
</PROTOCOL>";

        [Fact]
        public void ReadsTheActionsAndClassifiesTheirErrors()
        {
            string file = Path.GetTempFileName();
            File.WriteAllText(file, Protocol);
            ExchangeProtocol protocol = new ExchangeProtocol(file, null);
            File.Delete(file);

            Assert.True(protocol.WasError);
            Assert.True(protocol.WithErrorItems);
            Assert.False(protocol.Cancelled);
            // the subaction's own result, counted apart from its action's
            ProtocolSubaction subaction = (ProtocolSubaction)protocol.Section.Actions[0].items[0];
            Assert.Equal(ProtocolItem.ResultEnum.SUCCESS, subaction.Result);
            Assert.Equal(10, subaction.Count);
            // the failed action's exception, recognised by the pattern file, with the values it names
            Assert.Equal("Import", protocol.Section.FirstFailedActionName);
            ProtocolException ex = protocol.Section.firstException;
            Assert.Equal(ErrorTypeEnum.FOREIGNKEYCONSTRAINTVIOLATIONINSERT, ex.knownErrorType);
            // The remark names the constraint, database and table from the message, but not its
            // column.
            Assert.Equal("Constraint: FK_Orders_Accounts, Database: shop, Table: dbo.Accounts", ex.errorRemark);
            // the unprocessed item goes to its action (by name, in any case)
            Assert.Equal("O-17", protocol.Section.Actions[2].errorItems[0].ExternalID);
        }

        [Fact]
        public void TwoActionsOfOneNameWithErrors_LoadAndTheirItemsGoToTheFirst()
        {
            string file = Path.GetTempFileName();
            // Both actions are named Orders, and each holds one invalid item and ends WITHERRORS.
            File.WriteAllText(file, @"<PROTOCOL Run=""2024-05-02T10:00:00"">
  <ACTION Name=""Orders"" Time=""00:00:01""><INVALIDITEMS><ITEM><strExternalID>O-1</strExternalID><strAction>orders</strAction></ITEM></INVALIDITEMS><RESULT>WITHERRORS</RESULT></ACTION>
  <ACTION Name=""Orders"" Time=""00:00:02""><INVALIDITEMS><ITEM><strExternalID>O-2</strExternalID><strAction>orders</strAction></ITEM></INVALIDITEMS><RESULT>WITHERRORS</RESULT></ACTION>
</PROTOCOL>");
            ExchangeProtocol protocol = new ExchangeProtocol(file, null);
            File.Delete(file);

            Assert.True(protocol.WithErrorItems);
            // O-2 belongs to the second Orders action in the file, yet it is expected in the first
            // action's list, after O-1.
            Assert.Equal(new[] { "O-1", "O-2" }, protocol.Section.Actions[0].errorItems.ConvertAll(i => i.ExternalID));
        }
    }
}
