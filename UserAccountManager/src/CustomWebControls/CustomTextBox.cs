using System;
using System.Web.UI.WebControls;
using System.Web.UI;
namespace CustomWebControls
{
	public class CustomTextBox : TextBox 
	{
		protected override void AddAttributesToRender(HtmlTextWriter writer)
		{
			if (this.TextMode == TextBoxMode.Password)
			{
				// Make sure we set the surrounding form so we are sure we will post correctly
				if (this.Page != null)
					this.Page.VerifyRenderingInServerForm(this);

				
					// The base class renders the name and the password type; the typed text is
					// rendered as the value
					string strValue = this.Text;
					if (strValue.Length > 0)
						writer.AddAttribute(HtmlTextWriterAttribute.Value, strValue);
				

                base.AddAttributesToRender(writer);
			}
			else
			{
				base.AddAttributesToRender(writer);
			}
		}
	}
}
