/*
 * Menu indexes of the admin master (Admin/Header.master, links 0 Home, 1 Admin, 2 SelfService,
 * 3 HelpDesk, 4 SelfUpdate, 5 Reports, 6 License, then the admin pages' entries from 7 on) that
 * admin option pages select.
 */
namespace UserPasswordSelfServiceCommon
{
    public enum LeftSelectedPage
    {
        ADMIN_OPT = 1,
        SPECIAL_INS = 8
    }
}
