using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace Selvovia.MeteoRadar.Mobile.DataAccess
{
    /// <summary>
    /// Maps model items to SQLite rows; both types need a parameterless constructor so instances
    /// can be built from rows.
    /// </summary>
    public interface ILocalDataRepository<TModelItem, TDbItem> : IDisposable
        where TModelItem : class, new() 
        where TDbItem :class, new()
    {
        // Modifica elemento
        Task<TModelItem> Update(TModelItem item);

        // Cancella elemento
        Task<int> Delete(int id);
        // Aggiunge un elemento
        Task<TModelItem> Add(TModelItem item);
        // Trova elemento per ID
        Task<TModelItem> Get(int id);
        // Trova elemento per predicato
        Task<TModelItem> Get(Func<TModelItem, bool> predicateOnModelItem = null, Func<TDbItem, bool> predicateOnDbItem = null);
        // Trova tutti gli elementi della tabella
        Task<List<TModelItem>> All();
        // trova gli elementi che corrispondono al predicato
        Task<List<TModelItem>> FindAsync(Expression<Func<TDbItem, bool>> predicateOnDbItem,
                                  Func<TModelItem, bool> predicateOnModelItem = null);
        // trova gli elementi che corrispondono al predicato ed applica un filtro al risultato
        Task<List<TModelItem>> FindAsync<TValue>(Expression<Func<TDbItem, bool>> predicateOnDbItem,
                                                Func<TModelItem, bool> predicateOnModelItem = null,
                                                Expression<Func<TDbItem, TValue>> orderByOnDbItem = null,
                                                bool orderByAscending = true);

        // Aggiunge un elenco di elementi
        Task<int> AddRange(List<TModelItem> itemList);

        // Svuota la tabella e aggiunge l'elenco di elementi passato
        Task<int> DeleteAllAndAddRange(List<TModelItem> itemList);

        // Svuota tabella
        Task DeleteAll();

        // Converte il db in un entità di modello
        TModelItem convertDbItemToModelItem(TDbItem dbItem);

        // Converte il singolo elemento in un db
        TDbItem convertModelItemToDbItem(TModelItem modelItem);
    }
}
