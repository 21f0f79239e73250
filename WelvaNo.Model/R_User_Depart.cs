/*
 * Flat row pairing user fields with a department id and name and no navigation properties, so it
 * reads and serializes as one record; it is registered as its own DbSet in ZalratroWageEntities.
 */
namespace WelvaNo.Model
{
    using System;
    
    public class R_User_Depart
    {
        public int id { get; set; }
        public string UserCode { get; set; }
        public string UserName { get; set; }
        public string UserIdCard { get; set; }
        public string UserPhone { get; set; }
        public Nullable<int> UState { get; set; }
        public string Usex { get; set; }
        public string Umark { get; set; }
        public Nullable<int> UserID { get; set; }
        public Nullable<int> DepartID { get; set; }
        public string DepartName { get; set; }
    }
}
