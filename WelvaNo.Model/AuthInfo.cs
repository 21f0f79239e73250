/*
 * Entity row for the AuthInfo table, linked to roles through R_Role_Auth rows; the constructor
 * starts that collection as an empty set.
 */
namespace WelvaNo.Model
{
    using System;
    using System.Collections.Generic;
    
    public class AuthInfo
    {
        public AuthInfo()
        {
            this.R_Role_Auth = new HashSet<R_Role_Auth>();
        }
    
        public int id { get; set; }
        public Nullable<int> Parid { get; set; }
        public string Name { get; set; }
        public Nullable<short> DelFlag { get; set; }
        public string Url { get; set; }
        public string ActionMethodName { get; set; }
        public string ControllerName { get; set; }
        public string Sort { get; set; }
        public Nullable<System.DateTime> ModifiedTime { get; set; }
    
        /// <summary>
        /// Json.NET skips this set, so serializing an AuthInfo stops here instead of looping
        /// through R_Role_Auth back to it.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public virtual ICollection<R_Role_Auth> R_Role_Auth { get; set; }
    }
}
