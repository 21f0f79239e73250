/*
 * Link row joining one UserInfo to one Role by required int ids, with a reference to each.
 */
namespace WelvaNo.Model
{
    public class R_User_Role
    {
        public int id { get; set; }
        public int UserID { get; set; }
        public int RoleID { get; set; }
    
        public virtual Role Role { get; set; }
        public virtual UserInfo UserInfo { get; set; }
    }
}
