/*
 * Generic SQLite repository that stores model objects as records, leaving the mapping to a
 * subclass through the two convert methods and copyKeyFieldToModel. Every call goes through the
 * connection of the shared DbManager, converting models to records on the way in and records to
 * new models on the way out. The constructor must run before any query, because it creates the
 * table for the record type. Finds filter first in SQL with an expression, then in memory on the
 * converted models with a delegate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace Selvovia.MeteoRadar.Mobile.DataAccess
{
    public abstract class AbstractSimpleRepository<TModelItem, TDbItem> : ILocalDataRepository<TModelItem, TDbItem>
        where TModelItem : class, new() where TDbItem : BaseRecord, new()
    {
        protected DbManager _db;

        public AbstractSimpleRepository(DbManager db)
        {
            _db = db;
            // Blocks until the table exists, so every later method can assume it is there;
            // existing rows are left in place.
            _db.Conn.CreateTableAsync<TDbItem>().Wait();
        }

        public abstract string TableName { get; }

        public abstract void copyKeyFieldToModel(TDbItem dbItem, TModelItem modelItem);

        public abstract TModelItem convertDbItemToModelItem(TDbItem dbItem);

        public abstract TDbItem convertModelItemToDbItem(TModelItem modelItem);

        public async Task<TModelItem> Add(TModelItem item)
        {
            var dbItem = convertModelItemToDbItem(item);
            await _db.Conn.InsertAsync(dbItem);
            // InsertAsync writes the generated autoincrement key into dbItem only, so copying it
            // back is what gives the caller's object its new LocalId.
            copyKeyFieldToModel(dbItem, item);
            return item;
        }
        public async Task<int> AddRange(List<TModelItem> itemList)
        {
            var listOfDbItem = itemList.Select(x => convertModelItemToDbItem(x) as BaseRecord);
            return await _db.Conn.InsertAllAsync(listOfDbItem);
        }
        public async Task<List<TModelItem>> All()
        {
            var itemDbs = await _db.Conn.Table<TDbItem>().ToListAsync();
            return itemDbs.Select(x => convertDbItemToModelItem(x)).ToList();
        }
        public async Task<int> Delete(int localId)
        {
            // Only the key is set because the delete matches the row by primary key; the result is
            // the number of rows removed, 0 when no row has that id.
            var dbItem = new TDbItem() { LocalId = localId };
            return await _db.Conn.DeleteAsync(dbItem);
        }
        public async Task<int> DeleteAllAndAddRange(List<TModelItem> itemList)
        {
            // These are two separate steps, so if the insert fails the table stays empty.
            await _db.TruncateTable(TableName);
            return await AddRange(itemList);
        }
        public void Dispose()
        {
            
        }

        public async Task<List<TModelItem>> FindAsync(Expression<Func<TDbItem, bool>> predicateOnDbItem,Func<TModelItem, bool> predicateOnModelItem = null)
        {
            Expression<Func<TDbItem, object>> orderByOnDbItem = null;
            var orderByAscending = true;
            // object only fills the type parameter; with no ordering, rows come back in whatever
            // order SQLite returns them.
            return await this.FindAsync<Object>(predicateOnDbItem, predicateOnModelItem, orderByOnDbItem, orderByAscending);
        }

        public async Task<List<TModelItem>> FindAsync<TValue>(
            Expression<Func<TDbItem, bool>> predicateOnDbItem,
            Func<TModelItem, bool> predicateOnModelItem = null,
            Expression<Func<TDbItem, TValue>> orderByOnDbItem = null,
            bool orderByAscending = true)
        {

            var queryForDbItem = predicateOnDbItem == null ? _db.Conn.Table<TDbItem>() : _db.Conn.Table<TDbItem>().Where(predicateOnDbItem);
            //cambio dinamico del tipo di ordinamento
            if (orderByOnDbItem != null)
            {
                if (orderByAscending)
                    queryForDbItem = queryForDbItem.OrderBy(orderByOnDbItem);
                else
                    queryForDbItem = queryForDbItem.OrderByDescending(orderByOnDbItem);
            }
            // The model predicate runs only after all rows passing the SQL filter are loaded and
            // converted, so it narrows the result but not the rows read.
            var itemsDbResult = await queryForDbItem.ToListAsync();
            if (predicateOnModelItem == null)
            {
                var listOfModelItem = itemsDbResult.Select(x => convertDbItemToModelItem(x)).ToList();
                return listOfModelItem;
            }
            else
            {
                var listOfModelItem = itemsDbResult.Select(x => convertDbItemToModelItem(x)).Where(x => predicateOnModelItem(x)).ToList();
                return listOfModelItem;
            }
        }

        public async Task<TModelItem> Get(int localId)
        {
            // Returns null when no row has this key.
            var t = await _db.Conn.Table<TDbItem>().Where(x => x.LocalId == localId).FirstOrDefaultAsync();
            if (t == null)
                return null;
            else
            {
                return convertDbItemToModelItem(t);
            }
        }

        public async Task<TModelItem> Get(Func<TModelItem, bool> predicateOnModelItem = null, Func<TDbItem, bool> predicateOnDbItem = null)
        {

            // Both predicates are delegates, not expressions, so the whole table is loaded and
            // filtered in memory; with neither given, the first row read is returned.
            List<TDbItem> listDbItemResult = new List<TDbItem>();
            if (predicateOnDbItem == null)
            {
                listDbItemResult = await _db.Conn.Table<TDbItem>().ToListAsync();
            }
            else
            {
                listDbItemResult = (await _db.Conn.Table<TDbItem>().ToListAsync()).Where(predicateOnDbItem).ToList();
            }

            // The result is null here, and also when the model predicate matches nothing, through
            // FirstOrDefault.
            if (listDbItemResult.Count() == 0)
            {
                return null;
            }
            else
            {
                if (predicateOnModelItem == null)
                {
                    return listDbItemResult.Select(x => convertDbItemToModelItem(x)).FirstOrDefault();
                }
                else
                {
                    return listDbItemResult.Select(x => convertDbItemToModelItem(x)).Where(x => predicateOnModelItem(x)).FirstOrDefault();

                }

            }

        }

        public async Task DeleteAll()
        {
            await _db.TruncateTable(TableName);
        }

        public async Task<TModelItem> Update(TModelItem item)
        {
            var dbItem = convertModelItemToDbItem(item);
            await _db.Conn.UpdateAsync(dbItem);
            // Returns a new model built from the record, not the object passed in; a LocalId with
            // no matching row updates nothing, and nothing reports it.
            return convertDbItemToModelItem(dbItem);
        }
    }
}
