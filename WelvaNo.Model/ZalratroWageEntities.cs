/*
 * Entity Framework context exposing DbSets for the entity and flat row classes; DbContext fills
 * these properties when the context is constructed.
 */
namespace WelvaNo.Model
{
    using System.Data.Entity;
    using System.Data.Entity.Infrastructure;
    
    public class ZalratroWageEntities : DbContext
    {
        /// <summary>
        /// The name= form makes Entity Framework read the connection string of that name from the
        /// configuration file and throw if it is missing.
        /// </summary>
        public ZalratroWageEntities()
            : base("name=ZalratroWageEntities")
        {
        }
    
        /// <summary>
        /// Throwing here stops Code First from building a model from the classes, so the context
        /// works only with a connection string that carries its mapping metadata.
        /// </summary>
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            throw new UnintentionalCodeFirstException();
        }
    
        public virtual DbSet<AuthInfo> AuthInfoes { get; set; }
        public virtual DbSet<Department> Departments { get; set; }
        public virtual DbSet<EMail> EMails { get; set; }
        public virtual DbSet<Publicity> Publicities { get; set; }
        public virtual DbSet<R_Role_Auth> R_Role_Auth { get; set; }
        public virtual DbSet<R_User_Department> R_User_Department { get; set; }
        public virtual DbSet<R_User_Role> R_User_Role { get; set; }
        public virtual DbSet<Role> Roles { get; set; }
        public virtual DbSet<UserInfo> UserInfoes { get; set; }
        public virtual DbSet<Wage> Wages { get; set; }
        public virtual DbSet<Wage_ProContrast> Wage_ProContrast { get; set; }
        public virtual DbSet<R_User_Depart> R_User_Depart { get; set; }
        public virtual DbSet<R_User_Publicity> R_User_Publicity { get; set; }
        public virtual DbSet<R_User_Role_S> R_User_Role_S { get; set; }
        public virtual DbSet<R_User_Wage> R_User_Wage { get; set; }
    }
}
