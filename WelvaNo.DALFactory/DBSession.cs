/*
 * Groups every data-access object behind one IDBSession, so callers reach all tables through a
 * single session and commit through it. Each DAL property is filled lazily: the first read asks
 * AbstractFactory for an instance and keeps it in a private field. Later reads return that same
 * object, and the setter lets another implementation take its place. Db and SaveChanges both go
 * through DBContextFactory.CreateDbContext, so whether DAL work and the save share one context
 * depends on that factory. DBSessionFactory hands out one DBSession per call context.
 */
using WelvaNo.IDAL;
using WelvaNo.DAL;
using System.Data.Entity;
namespace WelvaNo.DALFactory
{
    /// <summary>
    /// 数据会话层
    /// </summary>
    public class DBSession : IDBSession      
    {
        /// <summary>
        /// Nothing is cached here; every read of Db calls DBContextFactory.CreateDbContext again.
        /// </summary>
        public DbContext Db
        {
            get { return DBContextFactory.CreateDbContext(); }
        }

        /// <summary>
        /// Returns true only when at least one row was written. With no pending changes
        /// Db.SaveChanges returns 0 and the result is false. Exceptions from the save are not
        /// caught here.
        /// </summary>
        public bool SaveChanges()
        {
            return Db.SaveChanges() > 0;
        }
        private IAuthInfoDAL _AuthInfoDAL;

        public IAuthInfoDAL AuthInfoDAL
        {
            get {
                // This is a null check rather than a flag, so a null factory result is retried on
                // the next read. Setting the property to null also forces a fresh instance.
                if (_AuthInfoDAL == null)
                {
                    _AuthInfoDAL = AbstractFactory.CreateAuthInfoDAL();
                }
                return _AuthInfoDAL;
            }
            // A value assigned here is returned by every later read until it is replaced or set to
            // null.
            set { _AuthInfoDAL = value; }
        }
        private IDepartmentDAL _DepartmentDAL;

        public IDepartmentDAL DepartmentDAL
        {
            get {
                // Same lazy pattern as AuthInfoDAL. The instance lives as long as this DBSession,
                // which DBSessionFactory keeps per call context.
                if (_DepartmentDAL == null)
                {
                    _DepartmentDAL = AbstractFactory.CreateDepartmentDAL();
                }
                return _DepartmentDAL;
            }
            set { _DepartmentDAL = value; }
        }
        private IEMailDAL _EMailDAL;

        public IEMailDAL EMailDAL
        {
            get {
                if (_EMailDAL == null)
                {
                    _EMailDAL = AbstractFactory.CreateEMailDAL();
                }
                return _EMailDAL;
            }
            set { _EMailDAL = value; }
        }
        private IPublicityDAL _PublicityDAL;

        public IPublicityDAL PublicityDAL
        {
            get {
                if (_PublicityDAL == null)
                {
                    _PublicityDAL = AbstractFactory.CreatePublicityDAL();
                }
                return _PublicityDAL;
            }
            set { _PublicityDAL = value; }
        }
        private IR_Role_AuthDAL _R_Role_AuthDAL;

        public IR_Role_AuthDAL R_Role_AuthDAL
        {
            get {
                if (_R_Role_AuthDAL == null)
                {
                    _R_Role_AuthDAL = AbstractFactory.CreateR_Role_AuthDAL();
                }
                return _R_Role_AuthDAL;
            }
            set { _R_Role_AuthDAL = value; }
        }
        private IR_User_DepartDAL _R_User_DepartDAL;

        public IR_User_DepartDAL R_User_DepartDAL
        {
            get {
                if (_R_User_DepartDAL == null)
                {
                    // R_User_DepartDAL and R_User_DepartmentDAL are separate properties, each
                    // backed by its own factory method and class name.
                    _R_User_DepartDAL = AbstractFactory.CreateR_User_DepartDAL();
                }
                return _R_User_DepartDAL;
            }
            set { _R_User_DepartDAL = value; }
        }
        private IR_User_DepartmentDAL _R_User_DepartmentDAL;

        public IR_User_DepartmentDAL R_User_DepartmentDAL
        {
            get {
                if (_R_User_DepartmentDAL == null)
                {
                    _R_User_DepartmentDAL = AbstractFactory.CreateR_User_DepartmentDAL();
                }
                return _R_User_DepartmentDAL;
            }
            set { _R_User_DepartmentDAL = value; }
        }
        private IR_User_PublicityDAL _R_User_PublicityDAL;

        public IR_User_PublicityDAL R_User_PublicityDAL
        {
            get {
                if (_R_User_PublicityDAL == null)
                {
                    _R_User_PublicityDAL = AbstractFactory.CreateR_User_PublicityDAL();
                }
                return _R_User_PublicityDAL;
            }
            set { _R_User_PublicityDAL = value; }
        }
        private IR_User_RoleDAL _R_User_RoleDAL;

        public IR_User_RoleDAL R_User_RoleDAL
        {
            get {
                if (_R_User_RoleDAL == null)
                {
                    _R_User_RoleDAL = AbstractFactory.CreateR_User_RoleDAL();
                }
                return _R_User_RoleDAL;
            }
            set { _R_User_RoleDAL = value; }
        }
        private IR_User_Role_SDAL _R_User_Role_SDAL;

        public IR_User_Role_SDAL R_User_Role_SDAL
        {
            get {
                if (_R_User_Role_SDAL == null)
                {
                    _R_User_Role_SDAL = AbstractFactory.CreateR_User_Role_SDAL();
                }
                return _R_User_Role_SDAL;
            }
            set { _R_User_Role_SDAL = value; }
        }
        private IR_User_WageDAL _R_User_WageDAL;

        public IR_User_WageDAL R_User_WageDAL
        {
            get {
                if (_R_User_WageDAL == null)
                {
                    _R_User_WageDAL = AbstractFactory.CreateR_User_WageDAL();
                }
                return _R_User_WageDAL;
            }
            set { _R_User_WageDAL = value; }
        }
        private IRoleDAL _RoleDAL;

        public IRoleDAL RoleDAL
        {
            get {
                if (_RoleDAL == null)
                {
                    _RoleDAL = AbstractFactory.CreateRoleDAL();
                }
                return _RoleDAL;
            }
            set { _RoleDAL = value; }
        }
        private IUserInfoDAL _UserInfoDAL;

        public IUserInfoDAL UserInfoDAL
        {
            get {
                if (_UserInfoDAL == null)
                {
                    // Creation goes through AbstractFactory, so the concrete class is whichever
                    // UserInfoDAL type the configured assembly and namespace hold.
                    _UserInfoDAL = AbstractFactory.CreateUserInfoDAL();//创建IUserInfoDAL接口类型下类UserInfoDAL的实例化对象_UserInfoDAL
                }
                return _UserInfoDAL;
            }
            set { _UserInfoDAL = value; }
        }
        private IWageDAL _WageDAL;

        public IWageDAL WageDAL
        {
            get {
                if (_WageDAL == null)
                {
                    _WageDAL = AbstractFactory.CreateWageDAL();
                }
                return _WageDAL;
            }
            set { _WageDAL = value; }
        }
        private IWage_ProContrastDAL _Wage_ProContrastDAL;

        public IWage_ProContrastDAL Wage_ProContrastDAL
        {
            get {
                if (_Wage_ProContrastDAL == null)
                {
                    // This is the last of the lazily created DAL properties. Adding a DAL type
                    // needs a field, a property like this one, and a matching Create method in
                    // AbstractFactory.
                    _Wage_ProContrastDAL = AbstractFactory.CreateWage_ProContrastDAL();
                }
                return _Wage_ProContrastDAL;
            }
            set { _Wage_ProContrastDAL = value; }
        }
    }
}
