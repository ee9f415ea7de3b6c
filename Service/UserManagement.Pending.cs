/*
 * Service members whose work is written by the issues of the pages that call them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using UserPasswordSelfServiceCommon;
using UserPasswordSelfServiceInterface;

namespace UserPasswordSelfServiceService
{
    public partial class UserManagement
    {







        // IHelpDeskManagement
    }
}
