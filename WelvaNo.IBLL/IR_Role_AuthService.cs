/*
 * Extends the base service with a bulk add for a role id and two delete overloads.
 */
using System.Collections.Generic;
using WelvaNo.Model;

namespace WelvaNo.IBLL
{
    public interface IR_Role_AuthService : IBaseService<R_Role_Auth>
    {
        bool AddEntities(int roleID, List<int> list);
        bool DeleteEntities(int roleID);
        bool DeleteEntities(int roleID, List<int> list);
    }
}
