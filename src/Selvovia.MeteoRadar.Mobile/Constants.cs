/*
 * Holds the app-wide constant naming the database file.
 */
namespace Selvovia.MeteoRadar
{
    public class AppConstants
    {
        /// <summary>
        /// A bare file name with no directory part.
        /// </summary>
        public const string DB_FILE_NAME = "database.db3";
    }
}
