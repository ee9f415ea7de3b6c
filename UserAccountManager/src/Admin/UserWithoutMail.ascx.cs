/*
 * Code-behind of the UserWithoutMail user control, which the auto-enrolment page (AutoEnroll.aspx,
 * field ucResult) shows in its result pop-up. The page sets nothing on it, so the control is its
 * markup alone.
 */
namespace UserAccountManager.Admin
{
    public partial class UserWithoutMail : System.Web.UI.UserControl
    {
    }
}
