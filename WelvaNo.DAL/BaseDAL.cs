/*
 * Generic EF data access over the context DBContextFactory returns; queries come back as
 * unexecuted IQueryable, and add, edit and delete only set entity state, so nothing is written
 * until that context saves.
 */
using System;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;

namespace WelvaNo.DAL
{
    public class BaseDAL<T> where T : class, new()
    {
        /// <summary>
        /// Fetched when the DAL is built, so DALs built in one call context share one context and
        /// its pending changes.
        /// </summary>
        DbContext Db = DBContextFactory.CreateDbContext();

        public IQueryable<T> LoadEntities(Expression<Func<T, bool>> whereLambda)
        {
            return Db.Set<T>().Where(whereLambda);
        }

        public IQueryable<T> LoadPageEntities<s>(int pageIndex, int pageSize, out int totalCount, Expression<Func<T, bool>> whereLambda, Expression<Func<T, s>> orderbyLambda, bool isAsc)
        {
            var temp = Db.Set<T>().Where(whereLambda);
            totalCount = temp.Count();
            temp = isAsc ? temp.OrderBy(orderbyLambda) : temp.OrderByDescending(orderbyLambda);
            // Pages start at 1: page 3 of size 10 skips 20 rows and takes 10, and totalCount
            // counts every match before paging.
            return temp.Skip((pageIndex - 1) * pageSize).Take(pageSize);
        }

        public T AddEntity(T entity)
        {
            Db.Entry(entity).State = EntityState.Added;
            return entity;
        }

        public void EditEntity(T entity)
        {
            Db.Entry(entity).State = EntityState.Modified;
        }

        public void DeleteEntity(T entity)
        {
            Db.Entry(entity).State = EntityState.Deleted;
        }
    }
}
