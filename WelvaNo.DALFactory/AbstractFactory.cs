/*
 * Builds each data-access object by reflection, so configuration picks the concrete implementation
 * instead of it being compiled in. The two appSettings values are read once, when the class is
 * first used. Each public Create method appends a fixed class name to NameSpace and passes the
 * full name to CreateInstance. CreateInstance loads the AssemblyPath assembly and instantiates
 * that type. The object is returned as the matching IDAL interface, and DBSession calls these
 * methods to fill its properties.
 */
using System.Configuration;
using System.Reflection;
using WelvaNo.IDAL;
namespace WelvaNo.DALFactory
{
    /// <summary>
    /// DAL抽象工厂
    /// </summary>
    public class AbstractFactory
    {
        /// <summary>
        /// 读取配置文件数据
        /// </summary>
        private static readonly string AssemblyPath = ConfigurationManager.AppSettings["AssemblyPath"];
        /// <summary>
        /// Both values are captured once during type initialization, so later edits to the config
        /// file are not seen. A missing key leaves the field null.
        /// </summary>
        private static readonly string NameSpace = ConfigurationManager.AppSettings["NameSpace"];

        /// <summary>
        /// 通过类型名称创建对象
        /// </summary>
        /// <param name="className">完整的类型名称</param>
        /// <returns></returns>
        private static object CreateInstance(string className)
        {
            // Assembly.Load takes an assembly name, not a file path, and runs again on every
            // Create call. A null AssemblyPath makes it throw ArgumentNullException.
            Assembly assembly = Assembly.Load(AssemblyPath); //加载程序集
            // CreateInstance calls the public parameterless constructor. It returns null instead
            // of throwing when the assembly has no type with this exact, case-sensitive name.
            return assembly.CreateInstance(className);//创建className类型指定的对象
        }
        /// <summary>
        /// 创建AuthInfoDal数据操作对象
        /// </summary>
        /// <returns>返回IDAL层 IAuthInfoDAL接口，准备创建AuthInfoDAL对象</returns>
        public static IAuthInfoDAL CreateAuthInfoDAL()
        {
            // With NameSpace set to A.B, typeName becomes A.B.AuthInfoDAL. Every method below
            // follows the same pattern, changing only the suffix.
            string typeName = NameSpace + ".AuthInfoDAL";
            // The as cast yields null, not an exception, when the created object does not
            // implement IAuthInfoDAL. Callers therefore get null both for a missing type and for a
            // wrong one.
            return CreateInstance(typeName) as IAuthInfoDAL;
        }
        public static IDepartmentDAL CreateDepartmentDAL()
        {
            string typeName = NameSpace + ".DepartmentDAL";
            return CreateInstance(typeName) as IDepartmentDAL;
        }
        public static IEMailDAL CreateEMailDAL()
        {
            string typeName = NameSpace + ".EMailDAL";
            return CreateInstance(typeName) as IEMailDAL;
        }
        public static IPublicityDAL CreatePublicityDAL()
        {
            string typeName = NameSpace + ".PublicityDAL";
            return CreateInstance(typeName) as IPublicityDAL;
        }
        public static IR_Role_AuthDAL CreateR_Role_AuthDAL()
        {
            string typeName = NameSpace + ".R_Role_AuthDAL";
            return CreateInstance(typeName) as IR_Role_AuthDAL;
        }
        public static IR_User_DepartDAL CreateR_User_DepartDAL()
        {
            string typeName = NameSpace + ".R_User_DepartDAL";
            return CreateInstance(typeName) as IR_User_DepartDAL;
        }
        public static IR_User_DepartmentDAL CreateR_User_DepartmentDAL()
        {
            string typeName = NameSpace + ".R_User_DepartmentDAL";
            return CreateInstance(typeName) as IR_User_DepartmentDAL;
        }
        public static IR_User_PublicityDAL CreateR_User_PublicityDAL()
        {
            string typeName = NameSpace + ".R_User_PublicityDAL";
            return CreateInstance(typeName) as IR_User_PublicityDAL;
        }
        public static IR_User_RoleDAL CreateR_User_RoleDAL()
        {
            string typeName = NameSpace + ".R_User_RoleDAL";
            return CreateInstance(typeName) as IR_User_RoleDAL;
        }
        public static IR_User_Role_SDAL CreateR_User_Role_SDAL()
        {
            string typeName = NameSpace + ".R_User_Role_SDAL";
            return CreateInstance(typeName) as IR_User_Role_SDAL;
        }
        public static IR_User_WageDAL CreateR_User_WageDAL()
        {
            string typeName = NameSpace + ".R_User_WageDAL";
            return CreateInstance(typeName) as IR_User_WageDAL;
        }
        public static IRoleDAL CreateRoleDAL()
        {
            string typeName = NameSpace + ".RoleDAL";
            return CreateInstance(typeName) as IRoleDAL;
        }
        public static IUserInfoDAL CreateUserInfoDAL()
        {
            string typeName = NameSpace + ".UserInfoDAL";
            return CreateInstance(typeName) as IUserInfoDAL;
        }
        public static IWageDAL CreateWageDAL()
        {
            string typeName = NameSpace + ".WageDAL";
            return CreateInstance(typeName) as IWageDAL;
        }
        public static IWage_ProContrastDAL CreateWage_ProContrastDAL()
        {
            string typeName = NameSpace + ".Wage_ProContrastDAL";
            return CreateInstance(typeName) as IWage_ProContrastDAL;
        }
    }
}
