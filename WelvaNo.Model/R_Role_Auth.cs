/*
 * Link row joining one Role to one AuthInfo by required int ids, with a navigation reference to
 * each side.
 */
namespace WelvaNo.Model
{
    public class R_Role_Auth
    {
        public int id { get; set; }
        public int RoleID { get; set; }
        public int AuthID { get; set; }
    
        public virtual AuthInfo AuthInfo { get; set; }
        public virtual Role Role { get; set; }
    }
}
