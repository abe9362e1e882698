namespace Quaretix.InShop.DataExchange
{
    /// <summary>
    /// Form to control preview of every single mailing message and following send.
    /// </summary>
    public interface IMailingPreviewForm
    {
        /// <summary>
        /// Shop Url when using final servers - there could be prefix www or domain without www.
        /// </summary>
		string ShopUrl { get; set; }

        /// <summary>
        /// True = mailing only testing send.
        /// </summary>
        bool OnlyTest { get; set; }

        /// <summary>
        /// Email address for testing senf - accept more recipients separated by ;
        /// </summary>
        string TestRecipients { get; set; }

        /// <summary>
        /// Show dialog itself.
        /// </summary>
        /// <returns>Cancel(back) - ok(send) values.</returns>
        System.Windows.Forms.DialogResult ShowDialog();

    }
}
