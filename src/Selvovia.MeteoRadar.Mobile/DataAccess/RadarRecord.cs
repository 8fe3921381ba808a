/*
 * SQLite row for one radar item, holding the same fields as FactoryItems so RadarRepository can
 * copy them one for one.
 */
using Selvovia.MeteoRadar.Mobile.Models;
using SQLite;

namespace Selvovia.MeteoRadar.Mobile.DataAccess
{
    [Table(TABLE_NAME)]
    public class RadarRecord : BaseRecord
    {
        /// <summary>
        /// Feeds both the Table attribute and RadarRepository.TableName, so DeleteAll empties the
        /// same table the mapping uses.
        /// </summary>
        public const string TABLE_NAME = "RadarRecord";
        public string Regione { get; set; }
        public string ImageFileName { get; set; }
        public string Descrizione { get; set; }
        public string Informazioni { get; set; }
        public bool IsProVersionItem { get; set; }
        public bool IsFavorite { get; set; }
        public FactoryItems.ItemTypeEnum ItemType { get; set; }
        public RadarFactory.RadarZoneEnum RadarZone { get; set; }
    }
}
