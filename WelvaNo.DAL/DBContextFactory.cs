/*
 * Returns the EF context kept in the call context under "dbContext", creating and storing one when
 * the slot is empty, so callers sharing that call context share one context.
 */
using System.Data.Entity;
using System.Runtime.Remoting.Messaging;
using WelvaNo.Model;

namespace WelvaNo.DAL
{
    /// <summary>
    /// 负责创建EF数据操作上下文实例,必须保证线程内唯一
    /// </summary>
    public class DBContextFactory
    {
        public static DbContext CreateDbContext()
        {
            DbContext dbContext = (DbContext)CallContext.GetData("dbContext");
            if (dbContext == null)
            {
                dbContext = new ZalratroWageEntities();
                CallContext.SetData("dbContext", dbContext);
            }
            return dbContext;
        }
    }
}
