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





        public List<string> GetUserSchemaAttributes() { throw new NotImplementedException(); }
        public List<string> GetEnrolledOrUnenrolledUsersFormUsersList(List<string> users, string domain, bool enrolled) { throw new NotImplementedException(); }
        public List<string> GetUsersWithoutMailList(List<string> users, string gal1Path, string gal2Path) { throw new NotImplementedException(); }


        public int StartTask(string taskName, string operation, object[] args) { throw new NotImplementedException(); }
        public LongRunningTaskStatus GetStatus(int taskId) { throw new NotImplementedException(); }
        public void StopTask(int taskId) { throw new NotImplementedException(); }

        // IHelpDeskManagement
    }
}
