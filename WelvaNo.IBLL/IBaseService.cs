/*
 * Service contract with the same query and add members as IBaseDAL, except that edit and delete
 * return bool instead of void.
 */
using System;
using System.Linq;
using System.Linq.Expressions;

namespace WelvaNo.IBLL
{
    public interface IBaseService<T> where T : class, new()
    {
        IQueryable<T> LoadEntities(Expression<Func<T, bool>> whereLambda);
        IQueryable<T> LoadPageEntities<s>(int pageIndex, int pageSize, out int totalCount, Expression<Func<T, bool>> whereLambda, Expression<Func<T, s>> orderbyLambda, bool isAsc);
        T AddEntity(T entity);
        bool EditEntity(T entity);
        bool DeleteEntity(T entity);
    }
}
