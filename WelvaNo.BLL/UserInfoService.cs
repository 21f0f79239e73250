/*
 * Business service for UserInfo records, bound to the session's UserInfoDAL, with a batch insert
 * that queues each user and commits once.
 */
using System.Collections.Generic;
using WelvaNo.IBLL;
using WelvaNo.IDAL;
using System.Linq.Expressions;
using WelvaNo.Model;

namespace WelvaNo.BLL
{
    public class UserInfoService : BaseService<UserInfo>, IUserInfoService
    {
        public override void SetCurrentDal()
        {
            CurrentDAL = CurrentDBSession.UserInfoDAL;
        }
        /// <summary>
        /// 批量添加用户
        /// </summary>
        /// <param name="UserInfoList"></param>
        /// <returns></returns>
        public bool AddEntities(List<UserInfo> UserInfoList)
        {
            if (UserInfoList.Count== 0)
            {
                return true;
            }
            // Users are added in list order with no duplicate check; the result is whatever
            // SaveChanges returns.
            foreach (UserInfo uTemp in UserInfoList)
            {
                CurrentDBSession.UserInfoDAL.AddEntity(uTemp);
            }
            return CurrentDBSession.SaveChanges();
        }
    }


}
