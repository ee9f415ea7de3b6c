/*
 * Fills the mail text box on the first request with a query string value, so the address shows before
 * OK or Cancel is pressed.
 */
namespace UserAccountManager.Admin.Schedules
{
  using System;
  using System.Web.UI;
  using System.Web.UI.WebControls;

  /// <summary>
  /// This class represents the Code Behind class of the AddMailAddress web user control.
  /// </summary>
  public partial class AddMailAddress : UserControl
  {
    #region Methods

    /// <summary>
    /// This is the initial setup of the website and gets called at each new request.
    /// </summary>
    /// <param name="sender">This is the control that fired the event.  The object that raised the event.</param>
    /// <param name="e">This is the event because of which the event method fired.</param>
    protected void Page_Load(object sender, EventArgs e)
    {
      // Runs only on the first request, keeping any typed text on postbacks; a missing key gives null,
      // leaving the box empty.
      if (!this.IsPostBack)
      {
        this.tbMail.Text = Request.QueryString[aQSS7fFi4R2sm6MPls.rmoCFk73NInM98RqPB.HBd7lfG1g(83696)];
      }
    }

    #endregion
  }
}
