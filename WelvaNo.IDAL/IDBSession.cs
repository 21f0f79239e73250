/*
 * Contract for a data session that exposes the EF context, one settable DAL property per entity
 * type, and a SaveChanges returning bool.
 */
using System.Data.Entity;

namespace WelvaNo.IDAL
{
    /// <summary>
    /// 数据会话层接口
    /// </summary>
    public interface IDBSession
    {
        DbContext Db { get; }
        /// <summary>
        /// Returns bool, unlike DbContext.SaveChanges, which returns the number of affected rows.
        /// </summary>
        bool SaveChanges();
        IAuthInfoDAL AuthInfoDAL { get; set; }
        IDepartmentDAL DepartmentDAL { get; set; }
        IEMailDAL EMailDAL { get; set; }
        IPublicityDAL PublicityDAL { get; set; }
        IR_Role_AuthDAL R_Role_AuthDAL { get; set; }
        IR_User_DepartDAL R_User_DepartDAL { get; set; }
        IR_User_DepartmentDAL R_User_DepartmentDAL { get; set; }
        IR_User_PublicityDAL R_User_PublicityDAL { get; set; }
        IR_User_RoleDAL R_User_RoleDAL { get; set; }
        IR_User_Role_SDAL R_User_Role_SDAL { get; set; }
        IR_User_WageDAL R_User_WageDAL { get; set; }
        IRoleDAL RoleDAL { get; set; }
        IUserInfoDAL UserInfoDAL { get; set; }
        IWageDAL WageDAL { get; set; }
        IWage_ProContrastDAL Wage_ProContrastDAL { get; set; }
    }
}
