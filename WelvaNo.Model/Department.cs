/*
 * Entity row for a department, tied to users through R_User_Department rows kept in a set that
 * starts empty.
 */
namespace WelvaNo.Model
{
    using System;
    using System.Collections.Generic;
    
    public class Department
    {
        public Department()
        {
            this.R_User_Department = new HashSet<R_User_Department>();
        }
    
        public int id { get; set; }
        public string DepartName { get; set; }
        public Nullable<System.DateTime> ModifiedTime { get; set; }
    
        /// <summary>
        /// Left out of JSON output to avoid a cycle through the link rows.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public virtual ICollection<R_User_Department> R_User_Department { get; set; }
    }
}
