/*
 * Base for SQLite records, supplying the auto-incremented integer key LocalId.
 */
using SQLite;

namespace Selvovia.MeteoRadar.Mobile.DataAccess
{
    public class BaseRecord
    {
        [PrimaryKey, AutoIncrement]
        public int LocalId { get; set; }
        public BaseRecord()
        {
        }
    }
}
