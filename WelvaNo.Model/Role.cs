/*
 * Entity row for a role, linked to permissions through R_Role_Auth and to users through
 * R_User_Role; both sets start empty in the constructor.
 */
namespace WelvaNo.Model
{
    using System;
    using System.Collections.Generic;
    
    public class Role
    {
        public Role()
        {
            this.R_Role_Auth = new HashSet<R_Role_Auth>();
            this.R_User_Role = new HashSet<R_User_Role>();
        }
    
        public int id { get; set; }
        public string RoleCode { get; set; }
        public string RoleName { get; set; }
        public Nullable<short> DelFlag { get; set; }
        public Nullable<System.DateTime> SubTime { get; set; }
        public Nullable<System.DateTime> ModifiedOn { get; set; }
        public string Sort { get; set; }
        public string RMark { get; set; }
    
        /// <summary>
        /// Both link sets are skipped by Json.NET, so a Role serializes as its own columns only.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public virtual ICollection<R_Role_Auth> R_Role_Auth { get; set; }
        [Newtonsoft.Json.JsonIgnore]
        public virtual ICollection<R_User_Role> R_User_Role { get; set; }
    }
}
