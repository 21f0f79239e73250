/*
 * Entity row linked to at most one UserInfo through the nullable UserID.
 */
namespace WelvaNo.Model
{
    using System;
    
    public class Publicity
    {
        public int id { get; set; }
        public string Title { get; set; }
        public string Con { get; set; }
        public Nullable<int> UserID { get; set; }
        public Nullable<System.DateTime> Subtime { get; set; }
    
        /// <summary>
        /// Serialized along with the Publicity; the loop ends there because UserInfo ignores its
        /// Publicities set.
        /// </summary>
        public virtual UserInfo UserInfo { get; set; }
    }
}
