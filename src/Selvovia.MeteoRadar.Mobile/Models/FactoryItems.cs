/*
 * Describes one selectable radar or forecast entry shown in lists. Only IsFavorite raises change
 * notifications; every other property is a plain setting fixed when the factories build the item.
 */
using GalaSoft.MvvmLight;

namespace Selvovia.MeteoRadar.Mobile.Models
{
    public class FactoryItems : ObservableObject
    {
        public enum ItemTypeEnum
        {
            Radar, Previsioni
        }

        private bool _isFavorite = false;

        public int LocalId { get; set; }
        public string Regione { get; set; }
        public string ImageFileName { get; set; }
        public string Descrizione { get; set; }
        public string Informazioni { get; set; }
        public bool IsProVersionItem { get; set; }
        public bool IsFavorite
        {
            get => this._isFavorite;
            // Set from ObservableObject raises PropertyChanged only when the new value differs, so
            // assigning the same value again notifies no one.
            set => this.Set(ref this._isFavorite, value);
        }
        public ItemTypeEnum ItemType { get; set; }
        /// <summary>
        /// Any ItemType other than Previsioni, including Radar, yields the text "Radar".
        /// </summary>
        public string ItemTypeString => this.ItemType == ItemTypeEnum.Previsioni ? "Previsioni" : "Radar";
        public RadarFactory.RadarZoneEnum RadarZone { get; set; }

        /// <summary>
        /// This is the inverse of IsProVersionItem: pro items report false and free items report
        /// true.
        /// </summary>
        public bool IsItemEnabled
        {
            get
            {
                if (this.IsProVersionItem)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }
    }
}
