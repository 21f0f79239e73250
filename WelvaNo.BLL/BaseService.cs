/*
 * Generic base for the business services: each subclass picks its data-access object in
 * SetCurrentDal, and the query, paging, add, edit and delete methods forward to that CurrentDAL.
 * Add, edit and delete then commit through the session's SaveChanges.
 */
using System;
using System.Linq;
using WelvaNo.IBLL;
using WelvaNo.IDAL;
using WelvaNo.DALFactory;
using System.Linq.Expressions;

namespace WelvaNo.BLL
{
    public abstract class BaseService<T>  where T : class,new()
    {
        /// <summary>
        /// Each read of this property calls DBSessionFactory.CreateDBSession again, so callers
        /// fetch the session at every use.
        /// </summary>
        public IDBSession CurrentDBSession {
            get {
                return DBSessionFactory.CreateDBSession();
            }
        }

        public IBaseDAL<T> CurrentDAL { get; set; }

        /// <summary>
        /// Calls the subclass override before the subclass constructor body runs, so CurrentDAL is
        /// set before any other member is used.
        /// </summary>
        public BaseService() {
            SetCurrentDal();
        }

        //定义成抽象方法，允许不同子类的进行个性化配置。
        public abstract void SetCurrentDal();

        public IQueryable<T> LoadEntities(Expression<Func<T, bool>> whereLambda)
        {
            return CurrentDAL.LoadEntities(whereLambda);
        }
        public IQueryable<T> LoadPageEntities<s>(int pageIndex, int pageSize, out int totalCount, Expression<Func<T, bool>> whereLambda, Expression<Func<T, s>> orderbyLambda, bool isAsc)
        {
            return CurrentDAL.LoadPageEntities(pageIndex, pageSize, out totalCount, whereLambda, orderbyLambda, isAsc);
        }
        public T AddEntity(T entity)
        {
            // The SaveChanges result is not checked; the entity passed in is returned either way.
            CurrentDAL.AddEntity(entity);
            CurrentDBSession.SaveChanges();
            return entity;
        }
        public bool EditEntity(T entity)
        {
            CurrentDAL.EditEntity(entity);
            return CurrentDBSession.SaveChanges();
        }
        public bool DeleteEntity(T entity)
        {
            CurrentDAL.DeleteEntity(entity);
            return CurrentDBSession.SaveChanges();
        }



        


    }
}
