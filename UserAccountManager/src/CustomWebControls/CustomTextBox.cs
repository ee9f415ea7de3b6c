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

				
					string uniqueID = this.UniqueID;
					if (uniqueID != null)
						writer.AddAttribute(HtmlTextWriterAttribute.Name, uniqueID);

					// Render with respect to the TextBoxMode.Password
					writer.AddAttribute(HtmlTextWriterAttribute.Type, "text");

					// Redner Text Attribute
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
