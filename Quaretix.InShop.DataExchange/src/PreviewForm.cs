/*
 * Shows the mailing preview dialog, loaded at run time as MailingPreviewForm from the
 * MailingPreview assembly, and records the answer: Result is true only on OK, and OnlyTest and
 * TestRecipients are copied only in that case.
 */
using System;

namespace Quaretix.InShop.DataExchange
{
	public class PreviewForm
	{
		public bool Result=false;
		public bool OnlyTest = false;
		public string TestRecipients = string.Empty;
		public string Url;
		public void ShowPreviewForm()
		{
		    IMailingPreviewForm formImp =  null;
		    System.Runtime.Remoting.ObjectHandle oh = Activator.CreateInstance("MailingPreview", "Quaretix.InShop.DataExchange.MailingPreviewForm");
            if (oh!=null)
                formImp = oh.Unwrap() as IMailingPreviewForm;
            
            formImp.ShopUrl=this.Url;
			if (System.Windows.Forms.DialogResult.OK == formImp.ShowDialog())
			{
				Result=true;
				if (formImp.OnlyTest)
				{
					OnlyTest=true;
					TestRecipients = formImp.TestRecipients;
				}
			}
		}
	}
}
