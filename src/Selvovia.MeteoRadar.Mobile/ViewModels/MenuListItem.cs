/*
 * Describes one entry of the side menu: its label, icon image, menu type, whether it is enabled,
 * and whether a notification badge shows. Callers set a count as text in TextToNotify, and
 * NotificationPresent follows from it. Both flags raise change notifications through
 * ObservableObject.
 */
namespace Selvovia.MeteoRadar.Mobile.ViewModels
{
    using GalaSoft.MvvmLight;

    using System;

    public class MenuListItem : ObservableObject
    {
        /// <summary>
        /// Identifies which page a menu entry stands for; MenuViewModel keys its item dictionary on
        /// it.
        /// </summary>
        public enum MenuItemTypeEnum
        {
            // Radar
            RadarSelectNordEst,
            RadarSelectNordOvest,
            RadarSelectCentro,
            RadarSelectItalia,
            // Preferiti
            Favorites,
            // Previsioni
            Previsioni,
            // Info
            Info,
            RadarPage
        }

        //Backing Fields

        private string _textToNotify;
        private bool _notificationPresent;
        private bool _isItemEnabled;

        //Constructor

        public MenuListItem(string descrizione, string icona, MenuItemTypeEnum type, bool notificationPresent, bool isItemEnabled)
        {
            this.Descrizione = descrizione;
            this.Icona = icona;
            this.Type = type;
            this.NotificationPresent = notificationPresent;
            this.IsItemEnabled = isItemEnabled;
        }

        //Properties

        public string Descrizione { get; set; }
        public string Icona { get; set; }
        public MenuItemTypeEnum Type { get; set; }
        public string TextToNotify
        {
            get { return this._textToNotify; }
            set
            {
                this.Set(ref this._textToNotify, value);
                // Null, empty or "0" hides the badge, while "3" shows it; the text is stored
                // before the flag is updated.
                if (string.IsNullOrEmpty(this._textToNotify) || this._textToNotify == "0")
                {
                    this.NotificationPresent = false;
                }
                else
                {
                    this.NotificationPresent = true;
                }
            }
        }
        public bool NotificationPresent
        {
            get { return this._notificationPresent; }
            private set { this.Set(ref this._notificationPresent, value); }
        }

        /// <summary>
        /// Only the constructor sets it, so an entry's enabled state is fixed once it is created.
        /// </summary>
        public bool IsItemEnabled
        {
            get { return this._isItemEnabled; }
            private set { this.Set(ref this._isItemEnabled, value); }
        }
    }
}
