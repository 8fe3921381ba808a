/*
 * Binds the generic repository to FactoryItems models and RadarRecord rows by supplying the table
 * name and field-by-field copies in both directions. Every insert, update, delete and query in the
 * base class passes through these three mapping methods, so any field added to the model must also
 * be added to both conversions and to RadarRecord, or it will not be stored.
 */
using Selvovia.MeteoRadar.Mobile.Models;

namespace Selvovia.MeteoRadar.Mobile.DataAccess
{
    public class RadarRepository : AbstractSimpleRepository<FactoryItems, RadarRecord>
    {
        public override string TableName => RadarRecord.TABLE_NAME;

        public RadarRepository(DbManager db) : base(db)
        {
        }

        /// <summary>
        /// Called by Add right after the insert, so the model gets the key that SQLite generated.
        /// </summary>
        public override void copyKeyFieldToModel(RadarRecord dbItem, FactoryItems modelItem)
        {
            modelItem.LocalId = dbItem.LocalId;
        }

        public override FactoryItems convertDbItemToModelItem(RadarRecord dbItem)
        {
            return new FactoryItems()
            {
                LocalId = dbItem.LocalId,
                Descrizione = dbItem.Descrizione,
                Regione = dbItem.Regione,
                ImageFileName = dbItem.ImageFileName,
                Informazioni = dbItem.Informazioni,
                IsFavorite = dbItem.IsFavorite,
                IsProVersionItem = dbItem.IsProVersionItem,
                RadarZone= dbItem.RadarZone,
                ItemType = dbItem.ItemType,
            };
        }

        /// <summary>
        /// LocalId is carried over so that Update and Delete reach the existing row; on Add it is
        /// replaced by the generated key.
        /// </summary>
        public override RadarRecord convertModelItemToDbItem(FactoryItems modelItem)
        {
            return new RadarRecord
            {
                LocalId = modelItem.LocalId,
                Descrizione = modelItem.Descrizione,
                Regione = modelItem.Regione,
                ImageFileName = modelItem.ImageFileName,
                Informazioni = modelItem.Informazioni,
                IsFavorite = modelItem.IsFavorite,
                IsProVersionItem = modelItem.IsProVersionItem,
                RadarZone = modelItem.RadarZone,
                ItemType = modelItem.ItemType,
            };
        }
    }
}
