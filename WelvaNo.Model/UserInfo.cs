/*
 * Entity row for a user, linked to publicities, departments and roles through three collections
 * that the constructor starts empty so items can be added at once.
 */
namespace WelvaNo.Model
{
    using System;
    using System.Collections.Generic;
    
    public class UserInfo
    {
        public UserInfo()
        {
            this.Publicities = new HashSet<Publicity>();
            this.R_User_Department = new HashSet<R_User_Department>();
            this.R_User_Role = new HashSet<R_User_Role>();
        }
    
        public int id { get; set; }
        public string UserCode { get; set; }
        public string UserName { get; set; }
        public string UserPwd { get; set; }
        public string UserIdCard { get; set; }
        public string UserPhone { get; set; }
        public Nullable<int> UState { get; set; }
        public string Usex { get; set; }
        public string Umark { get; set; }
    
        /// <summary>
        /// All three sets are ignored by Json.NET, so a serialized UserInfo holds only its own
        /// columns and does not loop back through the link rows.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public virtual ICollection<Publicity> Publicities { get; set; }
        [Newtonsoft.Json.JsonIgnore]
        public virtual ICollection<R_User_Department> R_User_Department { get; set; }
        [Newtonsoft.Json.JsonIgnore]
        public virtual ICollection<R_User_Role> R_User_Role { get; set; }
    }
}
