/*
 * Signature of handlers for WebAdmin's LoginCompleted event, which receive the login outcome.
 */
namespace Quaretix.InShop.Designer.Modules.webadmin {

    public delegate void LoginCompletedEventHandler(object sender, LoginCompletedEventArgs e);
}
