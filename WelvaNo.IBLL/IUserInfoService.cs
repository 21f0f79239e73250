/*
 * Extends the base service with adding a whole list of UserInfo.
 */
using System.Collections.Generic;
using WelvaNo.Model;

namespace WelvaNo.IBLL
{
    public interface IUserInfoService : IBaseService<UserInfo>
    {
        bool AddEntities(List<UserInfo> UserInfoList);
    }
}
