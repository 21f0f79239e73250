/*
 * Flat row listing a user's name and code beside a role id and name, with nullable ids and no
 * navigation.
 */
namespace WelvaNo.Model
{
    using System;
    
    public class R_User_Role_S
    {
        public int id { get; set; }
        public string UserName { get; set; }
        public Nullable<int> UserID { get; set; }
        public Nullable<int> RoleID { get; set; }
        public string RoleName { get; set; }
        public string UserCode { get; set; }
    }
}
