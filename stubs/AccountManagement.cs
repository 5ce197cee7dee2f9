// Stand-in for System.DirectoryServices.AccountManagement (Active Directory), which Mono does not
// have: the current user's principal, whose display name is the signed-in user's name.
using System;

namespace System.DirectoryServices.AccountManagement
{
    public class UserPrincipal
    {
        public static UserPrincipal Current => new UserPrincipal { DisplayName = Environment.UserName };

        public string DisplayName { get; private set; }
    }
}
