/*
 * Keeps one DBSession per logical call context under the key dbSession. The first call creates and
 * stores it, and later calls in that context reuse it.
 */
using WelvaNo.IDAL;
using System.Runtime.Remoting.Messaging;

namespace WelvaNo.DALFactory
{
    public class DBSessionFactory
    {
        public static IDBSession CreateDBSession()
        {
            //每当前线程的CallContext都拿到一个IDBSession
            IDBSession dbSession = (IDBSession)CallContext.GetData("dbSession");
            if (dbSession == null)
            {
                dbSession = new DBSession();
                CallContext.SetData("dbSession", dbSession);
            }
            return dbSession;
        }

    }
}
