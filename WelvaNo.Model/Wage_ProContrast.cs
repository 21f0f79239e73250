/*
 * Entity row of three strings and a nullable Type, with no navigation to Wage or any other entity.
 */
namespace WelvaNo.Model
{
    using System;
    
    public class Wage_ProContrast
    {
        public int id { get; set; }
        public string WagePro { get; set; }
        public string ContrastTable { get; set; }
        public string Translation { get; set; }
        public Nullable<int> Type { get; set; }
    }
}
