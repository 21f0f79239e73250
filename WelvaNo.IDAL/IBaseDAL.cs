/*
 * The contract BaseDAL implements: filtered and paged IQueryable queries, plus add, edit and
 * delete, of which only add returns the entity.
 */
using System;
using System.Linq;
using System.Linq.Expressions;

namespace WelvaNo.IDAL
{
    public interface IBaseDAL<T> where T : class, new()
    {
        IQueryable<T> LoadEntities(Expression<Func<T, bool>> whereLambda);
        IQueryable<T> LoadPageEntities<s>(int pageIndex, int pageSize, out int totalCount, Expression<Func<T, bool>> whereLambda, Expression<Func<T, s>> orderbyLambda, bool isAsc);
        T AddEntity(T entity);
        void EditEntity(T entity);
        void DeleteEntity(T entity);
    }
}
