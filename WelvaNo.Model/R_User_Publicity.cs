/*
 * Flat row with a user name next to publicity fields; it carries two separate int keys, pid and
 * id, and no navigation.
 */
namespace WelvaNo.Model
{
    using System;
    
    public class R_User_Publicity
    {
        public int pid { get; set; }
        public string UserName { get; set; }
        public int id { get; set; }
        public string Title { get; set; }
        public string Con { get; set; }
        public Nullable<int> UserID { get; set; }
        public Nullable<System.DateTime> Subtime { get; set; }
    }
}
