/*
 * Entity row for a message between two users; SendID and RecipientID are plain nullable ints with
 * no navigation, so the names are stored beside them.
 */
namespace WelvaNo.Model
{
    using System;
    
    public class EMail
    {
        public int id { get; set; }
        public string Title { get; set; }
        public string Con { get; set; }
        public Nullable<int> SendID { get; set; }
        public string SendName { get; set; }
        public Nullable<int> RecipientID { get; set; }
        public string RecipientName { get; set; }
        public Nullable<System.DateTime> Subtime { get; set; }
    }
}
