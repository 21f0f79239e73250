/*
 * Flat row combining a user's code and name with the same wage fields as Wage: year, month, type,
 * forty nullable decimal amounts and a mark. It has no navigation and no shared base with Wage, so
 * copying between the two must be done field by field.
 */
namespace WelvaNo.Model
{
    using System;
    
    public class R_User_Wage
    {
        public string UserCode { get; set; }
        public string UserName { get; set; }
        public int id { get; set; }
        public Nullable<int> UserID { get; set; }
        public Nullable<System.DateTime> ImportTime { get; set; }
        public Nullable<int> WageYear { get; set; }
        public Nullable<int> WageMonth { get; set; }
        public Nullable<int> WageType { get; set; }
        /// <summary>
        /// Decimal keeps amounts exact, so 0.1m + 0.2m equals 0.3m; nullable means an empty amount
        /// stays null rather than becoming 0.
        /// </summary>
        public Nullable<decimal> Wage1 { get; set; }
        /// <summary>
        /// When summing columns, lifted C# addition makes any null operand give null: Wage1 = 100
        /// and Wage2 = null sum to null, not 100, unless GetValueOrDefault is used.
        /// </summary>
        public Nullable<decimal> Wage2 { get; set; }
        public Nullable<decimal> Wage3 { get; set; }
        public Nullable<decimal> Wage4 { get; set; }
        public Nullable<decimal> Wage5 { get; set; }
        public Nullable<decimal> Wage6 { get; set; }
        public Nullable<decimal> Wage7 { get; set; }
        public Nullable<decimal> Wage8 { get; set; }
        public Nullable<decimal> Wage9 { get; set; }
        public Nullable<decimal> Wage10 { get; set; }
        public Nullable<decimal> Wage11 { get; set; }
        public Nullable<decimal> Wage12 { get; set; }
        public Nullable<decimal> Wage13 { get; set; }
        public Nullable<decimal> Wage14 { get; set; }
        public Nullable<decimal> Wage15 { get; set; }
        public Nullable<decimal> Wage16 { get; set; }
        public Nullable<decimal> Wage17 { get; set; }
        public Nullable<decimal> Wage18 { get; set; }
        public Nullable<decimal> Wage19 { get; set; }
        public Nullable<decimal> Wage20 { get; set; }
        public Nullable<decimal> Wage21 { get; set; }
        public Nullable<decimal> Wage22 { get; set; }
        public Nullable<decimal> Wage23 { get; set; }
        public Nullable<decimal> Wage24 { get; set; }
        public Nullable<decimal> Wage25 { get; set; }
        public Nullable<decimal> Wage26 { get; set; }
        public Nullable<decimal> Wage27 { get; set; }
        public Nullable<decimal> Wage28 { get; set; }
        public Nullable<decimal> Wage29 { get; set; }
        public Nullable<decimal> Wage30 { get; set; }
        public Nullable<decimal> Wage31 { get; set; }
        public Nullable<decimal> Wage32 { get; set; }
        public Nullable<decimal> Wage33 { get; set; }
        public Nullable<decimal> Wage34 { get; set; }
        public Nullable<decimal> Wage35 { get; set; }
        public Nullable<decimal> Wage36 { get; set; }
        public Nullable<decimal> Wage37 { get; set; }
        public Nullable<decimal> Wage38 { get; set; }
        public Nullable<decimal> Wage39 { get; set; }
        public Nullable<decimal> Wage40 { get; set; }
        public string Wmark { get; set; }
    }
}
