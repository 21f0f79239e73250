/*
 * Extends the base service with one edit taking a role id and an id list.
 */
using System.Collections.Generic;
using WelvaNo.Model;

namespace WelvaNo.IBLL
{
    public interface IR_User_Role_SService : IBaseService<R_User_Role_S>
    {
        bool EditEntities(int RoleID, List<int> RuIDList);
    }
}
