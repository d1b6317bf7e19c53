/*
 * Declares the generic repository that both the cloud and the local stores in the example
 * implement. Every operation is asynchronous and comes with and without a CancellationToken.
 * Criteria are expression trees rather than delegates, so an implementation can inspect them. All
 * returns an IQueryable that can be filtered further.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;

namespace Telerik.TestStudio.Interfaces.Storage
{
    /// <summary>
    /// A collection of stored documents: query, add, update and delete.
    /// </summary>
    public interface IStorageRepository<T>
    {
        Task<IQueryable<T>> All();
        Task<IQueryable<T>> All(CancellationToken token);
        Task<IQueryable<T>> All(Expression<Func<T, bool>> criteria);
        Task<IQueryable<T>> All(Expression<Func<T, bool>> criteria, CancellationToken token);

        Task<T> GetById(string id);
        Task<T> GetById(string id, CancellationToken token);
        Task<T> GetSingle(Expression<Func<T, bool>> criteria);
        Task<T> GetSingle(Expression<Func<T, bool>> criteria, CancellationToken token);

        /// <summary>
        /// Add and Update each take either one entity or a sequence of them.
        /// </summary>
        Task Add(T entity);
        Task Add(T entity, CancellationToken token);
        Task Add(IEnumerable<T> entities);
        Task Add(IEnumerable<T> entities, CancellationToken token);

        Task Update(T entity);
        Task Update(T entity, CancellationToken token);
        Task Update(IEnumerable<T> entities);
        Task Update(IEnumerable<T> entities, CancellationToken token);

        Task Delete(T entity);
        Task Delete(T entity, CancellationToken token);
    }
}
