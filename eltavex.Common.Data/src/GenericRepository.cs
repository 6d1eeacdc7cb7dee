using System.Linq;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using Microsoft.EntityFrameworkCore;
using eltaVex.Common.Entities;
using System.ComponentModel;
using System.Transactions;

namespace eltavex.Common.Data
{
    /// <summary>
    /// Every public method first calls a SetContext overload, which replaces _context with a new
    /// LocalDbContext for the chosen database: default, tenant, or tenant application. A context
    /// passed to the constructor is therefore replaced before any query runs. Entities tracked by
    /// one call are not tracked by the next. The totalCount field only receives the out value of
    /// Get overloads that don't expose it to the caller.
    /// </summary>
    public class GenericRepository<T> where T : class
    {
        protected LocalDbContext _context;
        private int totalCount = 0;

        public GenericRepository(LocalDbContext context)
        {
            try
            {
                _context = context;
            }
            catch (System.Exception)
            {
                throw;
            }

        }
        /// <summary>
        /// Leaves _context null; every method sets it through SetContext before use.
        /// </summary>
        public GenericRepository()
        {
                                             
        }

        private void SetContext()
        {
            try
            {
                // The default database is chosen by ProductConfig here, not by DefaultConfig.
                string ConnectionString = ProductConfig.GetConnectionString();
               
                var optionsBuilder = new DbContextOptionsBuilder<LocalDbContext>();
                         
                optionsBuilder.UseSqlServer(ConnectionString);

                _context = new LocalDbContext(optionsBuilder.Options);
            }
            catch (System.Exception)
            {
                throw;
            }

        }

        /// <summary>
        /// Connects to the tenant's eServiceJobConnString with the provider's default command
        /// timeout.
        /// </summary>
        private void SetContext(string tenantCode)
        {
            try
            {
                TenantData tenantData = new TenantData();
                tenantData = TenantHelper.Instance.GetTenantData(tenantCode);

                string ConnectionString = tenantData.eServiceJobConnString;
               
                var optionsBuilder = new DbContextOptionsBuilder<LocalDbContext>();
                         
                optionsBuilder.UseSqlServer(ConnectionString);

                _context = new LocalDbContext(optionsBuilder.Options);
            }
            catch (System.Exception)
            {
                throw;
            }


        }

        /// <summary>
        /// Only this overload raises the command timeout, to 120 seconds; default and tenant
        /// contexts keep the provider default.
        /// </summary>
        private void SetContext(string tenantCode, string app)
        {
            try
            {
                TenantData tenantData = new TenantData();
                tenantData = TenantHelper.Instance.GetTenantData(tenantCode);

                string ConnectionString = tenantData.GetAppConnectionstring(app);

                var optionsBuilder = new DbContextOptionsBuilder<LocalDbContext>();
                
                optionsBuilder.UseSqlServer(ConnectionString, sqlServerOptions => sqlServerOptions.CommandTimeout(120));

                _context = new LocalDbContext(optionsBuilder.Options);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Gets all entities from table T
        /// </summary>
        /// <returns>entities collection</returns>
        public IEnumerable<T> GetAll()
        {
            try
            {
                var options = new TransactionOptions
                {
                    IsolationLevel = System.Transactions.IsolationLevel.ReadUncommitted
                };

                // The rows are read inside the scope, so the read-uncommitted isolation applies.
                using (var ts = new TransactionScope(TransactionScopeOption.Required, options))
                {
                    SetContext();
                    var query = _context.Set<T>().ToList();
                    ts.Complete();
                    ts.Dispose();
                    return query;
                }
            }
            catch (System.Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Gets all entities from table T
        /// </summary>
        /// <returns>entities collection</returns>
        public IEnumerable<T> GetAll(string tenantCode)
        {
            try
            {
                var options = new TransactionOptions
                {
                    IsolationLevel = System.Transactions.IsolationLevel.ReadUncommitted
                };

                using (var ts = new TransactionScope(TransactionScopeOption.Required, options))
                {
                    SetContext(tenantCode);
                    var query = _context.Set<T>().ToList();
                    ts.Complete();
                    ts.Dispose();
                    return query;
                }
            }
            catch (System.Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Gets all entities from table T by app name
        /// </summary>
        /// <returns>entities collection</returns>
        public IEnumerable<T> GetAll(string tenantCode, string app)
        {
            try
            {
                var options = new TransactionOptions
                {
                    IsolationLevel = System.Transactions.IsolationLevel.ReadUncommitted
                };

                using (var ts = new TransactionScope(TransactionScopeOption.Required, options))
                {
                    SetContext(tenantCode, app);
                    var query = _context.Set<T>().ToList();
                    ts.Complete();
                    ts.Dispose();
                    return query;
                }
            }
            catch (System.Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Gets all entities from table T
        /// </summary>
        /// <returns>entities collection</returns>
        public IEnumerable<T> Get()
        {
            return Get(null, out totalCount);
        }

        /// <summary>
        /// Gets all entities from table T for a tenant
        /// </summary>
        /// <returns>entities collection</returns>
        public IEnumerable<T> Get(string tenantCode)
        {
            return Get(tenantCode, null, out totalCount);
        }

        /// <summary>
        /// Gets all entities from table T for a tenant app
        /// </summary>
        /// <returns>entities collection</returns>
        public IEnumerable<T> Get(string tenantCode, string app)
        {
            return Get(tenantCode, app, null, out totalCount);
        }

        /// <summary>
        /// Gets list of records using filter expression
        /// </summary>
        /// <param name="filter">filter criteria</param>
        /// <returns>entities collections</returns>
        public IEnumerable<T> Get(Expression<Func<T, bool>> filter = null)
        {
            return Get(null, out totalCount, filter);
        }

        /// <summary>
        /// Gets list of records using filter expression
        /// </summary>
        /// <param name="filter">filter criteria</param>
        /// <returns>entities collections</returns>
        public IEnumerable<T> Get(string tenantCode, Expression<Func<T, bool>> filter = null)
        {
            return Get(tenantCode, null, out totalCount, filter);
        }

        /// <summary>
        /// Gets list of records using filter expression
        /// </summary>
        /// <param name="filter">filter criteria</param>
        /// <returns>entities collections</returns>
        public IEnumerable<T> Get(string tenantCode, string app, Expression<Func<T, bool>> filter = null)
        {
            return Get(tenantCode, app, null, out totalCount, filter);
        }

        /// <summary>
        /// Gets list of records using filter, sortings and paging
        /// </summary>
        /// <param name="sortExpressions">sorting expression</param>
        /// <param name="totalCount">total count of records, for paging</param>
        /// <param name="filter">filter expression</param>
        /// <param name="pageNumber">page number for grid</param>
        /// <param name="pageSize">page size for grid, set to 0 to get all</param>
        /// <returns>enitites collection</returns>
        public IEnumerable<T> Get(SortExpression<T> sortExpressions, out int totalCount, Expression<Func<T, bool>> filter = null, int? pageNumber = null, int? pageSize = null)
        {
            SetContext();

            IQueryable<T> query = _context.Set<T>();

            if (filter != null)
            {
                query = query.Where(filter);
            }
            // totalCount is the row count of the filtered rows, taken before paging.
            totalCount = query.Count();

            // Sorting and skipping happen only with a sort expression and with neither pageNumber
            // nor pageSize equal to 0. A null value counts as non-zero here. A pageNumber needs a
            // pageSize: with pageSize null, pageSize.Value throws InvalidOperationException.
            if (sortExpressions != null && pageNumber != 0 && pageSize != 0)
            {
                IOrderedQueryable<T> orderedQuery = null;

                if (sortExpressions.SortDirection == ListSortDirection.Ascending)
                {
                    orderedQuery = query.OrderBy(sortExpressions.SortBy);
                }
                else
                {
                    orderedQuery = query.OrderByDescending(sortExpressions.SortBy);
                }

                if (pageNumber.HasValue)
                {
                    // Pages start at 1. For example, pageNumber 3 with pageSize 20 skips 40 rows,
                    // so the Take below returns rows 41 to 60.
                    query = orderedQuery.Skip((pageNumber.Value - 1) * pageSize.Value);
                }
            }

            // Take applies even without a sort expression, so pageSize alone returns the first
            // pageSize rows in database order. A pageSize of null or 0 returns every matching row.
            if (pageSize != 0 && pageSize.HasValue)
            {
                query = query.Take(pageSize.Value);
            }

            // The query is returned unexecuted; each enumeration runs it again against this call's
            // context.
            return query;
        }

        /// <summary>
        /// Gets list of records using filter, sortings and paging
        /// </summary>
        /// <param name="sortExpressions">sorting expression</param>
        /// <param name="totalCount">total count of records, for paging</param>
        /// <param name="filter">filter expression</param>
        /// <param name="pageNumber">page number for grid</param>
        /// <param name="pageSize">page size for grid, set to 0 to get all</param>
        /// <returns>enitites collection</returns>
        public IEnumerable<T> Get(string tenantCode, SortExpression<T> sortExpressions, out int totalCount, Expression<Func<T, bool>> filter = null, int? pageNumber = null, int? pageSize = null)
        {
            SetContext(tenantCode);

            IQueryable<T> query = _context.Set<T>();

            if (filter != null)
            {
                query = query.Where(filter);
            }
            totalCount = query.Count();

            // Same paging rules as the default-database overload: pages start at 1, and pageNumber
            // needs pageSize.
            if (sortExpressions != null && pageNumber != 0 && pageSize != 0)
            {
                IOrderedQueryable<T> orderedQuery = null;

                if (sortExpressions.SortDirection == ListSortDirection.Ascending)
                {
                    orderedQuery = query.OrderBy(sortExpressions.SortBy);
                }
                else
                {
                    orderedQuery = query.OrderByDescending(sortExpressions.SortBy);
                }

                if (pageNumber.HasValue)
                {
                    query = orderedQuery.Skip((pageNumber.Value - 1) * pageSize.Value);
                }
            }

            if (pageSize != 0 && pageSize.HasValue)
            {
                query = query.Take(pageSize.Value);
            }

            return query;
        }

        /// <summary>
        /// Gets list of records using filter, sortings and paging
        /// </summary>
        /// <param name="sortExpressions">sorting expression</param>
        /// <param name="totalCount">total count of records, for paging</param>
        /// <param name="filter">filter expression</param>
        /// <param name="pageNumber">page number for grid</param>
        /// <param name="pageSize">page size for grid, set to 0 to get all</param>
        /// <returns>enitites collection</returns>
        public IEnumerable<T> Get(string tenantCode, string app, SortExpression<T> sortExpressions, out int totalCount, Expression<Func<T, bool>> filter = null, int? pageNumber = null, int? pageSize = null)
        {
            SetContext(tenantCode, app);

            IQueryable<T> query = _context.Set<T>();

            if (filter != null)
            {
                query = query.Where(filter);
            }
            totalCount = query.Count();

            // Same paging rules as the default-database overload, but commands here may run for up
            // to 120 seconds.
            if (sortExpressions != null && pageNumber != 0 && pageSize != 0)
            {
                IOrderedQueryable<T> orderedQuery = null;

                if (sortExpressions.SortDirection == ListSortDirection.Ascending)
                {
                    orderedQuery = query.OrderBy(sortExpressions.SortBy);
                }
                else
                {
                    orderedQuery = query.OrderByDescending(sortExpressions.SortBy);
                }

                if (pageNumber.HasValue)
                {
                    query = orderedQuery.Skip((pageNumber.Value - 1) * pageSize.Value);
                }
            }

            if (pageSize != 0 && pageSize.HasValue)
            {
                query = query.Take(pageSize.Value);
            }

            return query;
        }

        /// <summary>
        /// Method to get the count of the entity objects
        /// </summary>
        /// <returns>entity object count</returns>
        public int GetCount()
        {
            SetContext();
            // Counts every row of T; no filter is possible here.
            return _context.Set<T>().Count();
        }

        /// <summary>
        /// Method to get the count of the entity objects
        /// </summary>
        /// <returns>entity object count</returns>
        public int GetCount(string tenantCode)
        {
            SetContext(tenantCode);
            return _context.Set<T>().Count();
        }

        /// <summary>
        /// Method to get the count of the entity objects
        /// </summary>
        /// <returns>entity object count</returns>
        public int GetCount(string tenantCode, string app)
        {
            SetContext(tenantCode, app);
            return _context.Set<T>().Count();
        }

        /// <summary>
        /// Gets entity by Id
        /// </summary>
        /// <param name="id">value id</param>
        /// <returns>entity</returns>
        public T GetbyId(int id)
        {
            try
            {
                SetContext();
                // Find returns null when no row has this key. Since the context was just created,
                // nothing is tracked yet, so Find always queries the database. The int id must
                // match the key type of T.
                return _context.Set<T>().Find(id);
            }
            catch (System.Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Gets entity by Id
        /// </summary>
        /// <param name="id">value id</param>
        /// <returns>entity</returns>
        public T GetbyId(int id, string tenantCode)
        {
            try
            {
                SetContext(tenantCode);
                return _context.Set<T>().Find(id);
            }
            catch (System.Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Gets entity by Id
        /// </summary>
        /// <param name="id">value id</param>
        /// <returns>entity</returns>
        public T GetbyId(int id, string tenantCode, string app)
        {
            try
            {
                SetContext(tenantCode, app);
                return _context.Set<T>().Find(id);
            }
            catch (System.Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Inserts an entity into the database
        /// </summary>
        /// <param name="t">entity</param>
        /// <returns>inserted entity</returns>
        public T Insert(T t)
        {
            try
            {
                var options = new TransactionOptions
                {
                    IsolationLevel = System.Transactions.IsolationLevel.ReadUncommitted
                };

                // Only the default-database Insert runs Add and SaveChanges inside a
                // ReadUncommitted TransactionScope; the tenant overloads save without one.
                using (var ts = new TransactionScope(TransactionScopeOption.Required, options))
                {
                    SetContext();
                    _context.Set<T>().Add(t);
                    _context.SaveChanges();
                    ts.Complete();
                    ts.Dispose();
                    // After SaveChanges, Entity Framework has written store-generated key values
                    // back onto t, so callers can read the new id from the returned entity.
                    return t;
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Inserts an entity into the database
        /// </summary>
        /// <param name="t">entity</param>
        /// <returns>inserted entity</returns>
        public T Insert(T t, string tenantCode)
        {
            try
            {
                SetContext(tenantCode);
                _context.Set<T>().Add(t);
                _context.SaveChanges();


                return t;
            }
            catch (System.Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Inserts an entity into the database
        /// </summary>
        /// <param name="t">entity</param>
        /// <returns>inserted entity</returns>
        public T Insert(T t, string tenantCode, string app)
        {
            try
            {
                SetContext(tenantCode, app);
                _context.Set<T>().Add(t);
                _context.SaveChanges();


                return t;
            }
            catch (System.Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Inserts a list of entities into the database
        /// </summary>
        /// <param name="t">entity</param>
        /// <returns>inserted entity</returns>
        public List<T> InsertRange(List<T> t)
        {
            try
            {
                var options = new TransactionOptions
                {
                    IsolationLevel = System.Transactions.IsolationLevel.ReadUncommitted
                };

                using (var ts = new TransactionScope(TransactionScopeOption.Required, options))
                {
                    SetContext();
                    // All entities are saved by one SaveChanges call, so an empty list saves
                    // nothing and returns the same empty list.
                    _context.Set<T>().AddRange(t);
                    _context.SaveChanges();
                    ts.Complete();
                    ts.Dispose();
                    return t;
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Inserts a list of entities into the database
        /// </summary>
        /// <param name="t">entity</param>
        /// <returns>inserted entity</returns>
        public List<T> InsertRange(List<T> t, string tenantCode)
        {
            try
            {
                SetContext(tenantCode);
                _context.Set<T>().AddRange(t);
                _context.SaveChanges();


                return t;
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Inserts a list of entities into the database
        /// </summary>
        /// <param name="t">entity</param>
        /// <returns>inserted entity</returns>
        public List<T> InsertRange(List<T> t, string tenantCode, string app)
        {
            try
            {
                SetContext(tenantCode, app);
                _context.Set<T>().AddRange(t);
                _context.SaveChanges();


                return t;
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Delete and entity from the database
        /// </summary>
        /// <param name="t">entity</param>
        /// <returns>inserted entity</returns>
        public List<T> DeleteRange(List<T> t)
        {
            try
            {
                SetContext();
                // RemoveRange attaches entities this new context doesn't track and marks them
                // Deleted, so each entity only needs a valid key. The same list is returned.
                _context.Set<T>().RemoveRange(t);
                _context.SaveChanges();


                return t;
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Delete and entity from the database
        /// </summary>
        /// <param name="t">entity</param>
        /// <returns>inserted entity</returns>
        public List<T> DeleteRange(List<T> t, string tenantCode)
        {
            try
            {
                SetContext(tenantCode);
                _context.Set<T>().RemoveRange(t);
                _context.SaveChanges();


                return t;
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Delete and entity from the database
        /// </summary>
        /// <param name="t">entity</param>
        /// <returns>inserted entity</returns>
        public List<T> DeleteRange(List<T> t, string tenantCode, string app)
        {
            try
            {
                SetContext(tenantCode, app);
                _context.Set<T>().RemoveRange(t);
                _context.SaveChanges();


                return t;
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Updates and entity in the database with the new values
        /// </summary>
        /// <param name="t">entity</param>
        /// <param name="id">entity id</param>
        /// <returns>updated entity</returns>
        public T Update(T t, int id)
        {
            try
            {
                var options = new TransactionOptions
                {
                    IsolationLevel = System.Transactions.IsolationLevel.ReadUncommitted
                };

                using (var ts = new TransactionScope(TransactionScopeOption.Required, options))
                {
                    SetContext();
                    // Returns null both for a null t and, below, when no row has this id, so
                    // callers can't tell the two cases apart. A new context is still created when
                    // t is null.
                    if (t == null)
                        return null;

                    // id selects the row; t's own key is not used for the lookup.
                    T exist = _context.Set<T>().Find(id);
                    if (exist != null)
                    {
                        // Copies t's property values onto the tracked row by property name. t
                        // itself is never tracked, and the method returns the tracked row, not t.
                        _context.Entry(exist).CurrentValues.SetValues(t);
                        _context.SaveChanges();
                    }
                    ts.Complete();
                    ts.Dispose();
                    return exist;
                }
            }
            catch (System.Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Updates and entity in the database with the new values
        /// </summary>
        /// <param name="t">entity</param>
        /// <param name="id">entity id</param>
        /// <returns>updated entity</returns>
        public T Update(T t, int id, string tenantCode)
        {
            try
            {
                SetContext(tenantCode);
                // Same rules as the default-database Update, without a TransactionScope.
                if (t == null)
                    return null;

                T exist = _context.Set<T>().Find(id);
                if (exist != null)
                {
                    _context.Entry(exist).CurrentValues.SetValues(t);
                    _context.SaveChanges();
                }

                return exist;
            }
            catch (System.Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Updates and entity in the database with the new values
        /// </summary>
        /// <param name="t">entity</param>
        /// <param name="id">entity id</param>
        /// <returns>updated entity</returns>
        public T Update(T t, int id, string tenantCode, string app)
        {
            try
            {
                SetContext(tenantCode, app);
                if (t == null)
                    return null;

                T exist = _context.Set<T>().Find(id);
                if (exist != null)
                {
                    _context.Entry(exist).CurrentValues.SetValues(t);
                    _context.SaveChanges();
                }

                return exist;
            }
            catch (System.Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Updates the list of entities
        /// </summary>
        /// <param name="t">list of entities</param>
        public List<T> UpdateRange(List<T> t)
        {
            try 
            {
                SetContext();
                // UpdateRange marks each entity Modified, so all of its columns are written. An
                // entity with an unset store-generated key is marked Added instead and is
                // inserted.
                _context.UpdateRange(t);
                _context.SaveChanges();

                return t;
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Updates the list of entities
        /// </summary>
        /// <param name="t">list of entities</param>
        public List<T> UpdateRange(List<T> t, string tenantCode)
        {
            try 
            {
                SetContext(tenantCode);
                _context.UpdateRange(t);
                _context.SaveChanges();

                return t;
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Updates the list of entities
        /// </summary>
        /// <param name="t">list of entities</param>
        public List<T> UpdateRange(List<T> t, string tenantCode, string app)
        {
            try 
            {
                SetContext(tenantCode, app);
                _context.UpdateRange(t);
                _context.SaveChanges();

                return t;
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Deletes and entity from the database
        /// </summary>
        /// <param name="id">entity id</param>
        public void Delete(int id)
        {
            try
            {
                SetContext();
                // Loads the row first, so deleting takes one query and then one delete command.
                T t = _context.Set<T>().Find(id);
                // If no row has this id, Find returns null, Remove throws, and nothing is deleted.
                _context.Set<T>().Remove(t);
                _context.SaveChanges();
            }
            catch (System.Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Deletes and entity from the database
        /// </summary>
        /// <param name="id">entity id</param>
        public void Delete(int id, string tenantCode)
        {
            try
            {
                SetContext(tenantCode);
                T t = _context.Set<T>().Find(id);
                _context.Set<T>().Remove(t);
                _context.SaveChanges();
            }
            catch (System.Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Deletes and entity from the database
        /// </summary>
        /// <param name="id">entity id</param>
        public void Delete(int id, string tenantCode, string app)
        {
            try
            {
                SetContext(tenantCode, app);
                T t = _context.Set<T>().Find(id);
                _context.Set<T>().Remove(t);
                _context.SaveChanges();
            }
            catch (System.Exception)
            {
                throw;
            }
        }
    }
}
