/*
 * Link row joining one UserInfo to one Department by required int ids.
 */
namespace WelvaNo.Model
{
    public class R_User_Department
    {
        public int id { get; set; }
        public int UserID { get; set; }
        public int DepartID { get; set; }
    
        public virtual Department Department { get; set; }
        public virtual UserInfo UserInfo { get; set; }
    }
}
