namespace UserAccountManager.Admin.Schedules
{
  using System.Web.UI.WebControls;

  public partial class AddMailAddress
  {
    protected Panel Panel1;

    protected Label lblAddress;

    protected TextBox tbMail;

    protected Button btnMailOK;

    protected Button btnMailCancel;
  }
}
