/*
 * Lists the records of one category for a selection page: the radar records of a chosen zone, or
 * all forecast records. Callers set ItemType, plus RadarZone for radar, before calling LoadData,
 * which queries the repository with those values. Each of those setters also refreshes TitlePage,
 * which maps the pair to a MenuViewModel label. UpdateRadarRecord toggles the favorite flag of a
 * listed record, saves it, and reports failures through AlertMessageEvent.
 */
namespace Selvovia.MeteoRadar.Mobile.ViewModels
{
    using Selvovia.MeteoRadar.Mobile.DataAccess;
    using Selvovia.MeteoRadar.Mobile.Models;

    using GalaSoft.MvvmLight;
    using GalaSoft.MvvmLight.Ioc;

    using Plugin.Geolocator;
    using Plugin.Geolocator.Abstractions;

    using System;
    using System.Linq;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Threading.Tasks;

    using Xamarin.Forms;

    public class RadarSelectViewModel : ViewModelBase
    {
        private RadarRepository _radarRepository;
        private ObservableCollection<FactoryItems> _itemList;
        /// <summary>
        /// Read by LoadData and TitlePage only when ItemType is Radar.
        /// </summary>
        private RadarFactory.RadarZoneEnum _radarZone;
        private FactoryItems.ItemTypeEnum _itemType;
        private bool _isRefreshing;

        public event Action<string> AlertMessageEvent;
        private void notifyAlertMessage(string message)
        {
            this.AlertMessageEvent?.Invoke(message);
        }

        /// <summary>
        /// Leaves the repository null; it exists for the new() constraint of
        /// ViewModelLocator.GetViewModel.
        /// </summary>
        public RadarSelectViewModel()
        {
        }

        [PreferredConstructor]
        public RadarSelectViewModel(RadarRepository radarRepository)
        {
            // Dependency Injection dal costruttore
            this._radarRepository = radarRepository;
        }

        public ObservableCollection<FactoryItems> ItemList
        {
            get { return _itemList; }
            set { Set<ObservableCollection<FactoryItems>>(ref this._itemList, value); }
        }

        public RadarFactory.RadarZoneEnum RadarZone
        {
            get { return _radarZone; }
            set
            {
                Set<RadarFactory.RadarZoneEnum>(ref this._radarZone, value);
                // TitlePage has no backing field, so bindings learn of its change only through
                // this explicit notification.
                RaisePropertyChanged(() => this.TitlePage);
            }
        }

        public FactoryItems.ItemTypeEnum ItemType
        {
            get { return _itemType; }
            set
            {
                Set<FactoryItems.ItemTypeEnum>(ref this._itemType, value);
                // For the same reason as in RadarZone, since the title depends on both values.
                RaisePropertyChanged(() => this.TitlePage);
            }
        }

        public bool IsRefreshing
        {
            get { return this._isRefreshing; }
            set { Set<bool>(ref this._isRefreshing, value); }
        }

        /// <summary>
        /// Built anew on each get; IsRefreshing is true around LoadData so the refresh state holds
        /// for the whole query.
        /// </summary>
        public Command RefreshCommand
        {
            get
            {
                return new Command(async () =>
                {
                    this.IsRefreshing = true;
                    await this.LoadData();
                    this.IsRefreshing = false;
                });
            }
        }

        /// <summary>
        /// Radar with ItaliaCentro gives "ITALIA CENTRO", and Previsioni gives "PREVISIONI"
        /// whatever the zone. An unmapped zone or any other item type gives an empty title.
        /// </summary>
        public string TitlePage
        {
            get
            {
                string titlePage = "";

                if (this.ItemType == FactoryItems.ItemTypeEnum.Radar)
                {
                    switch (this.RadarZone)
                    {
                        case RadarFactory.RadarZoneEnum.ItaliaNordEst:
                            titlePage = MenuViewModel.ITEM_DESC_RADAR_ITALIA_NORDEST;
                            break;
                        case RadarFactory.RadarZoneEnum.ItaliaNordOvest:
                            titlePage = MenuViewModel.ITEM_DESC_RADAR_ITALIA_NORDOVEST;
                            break;
                        case RadarFactory.RadarZoneEnum.ItaliaCentro:
                            titlePage = MenuViewModel.ITEM_DESC_RADAR_ITALIA_CENTRO;
                            break;
                        case RadarFactory.RadarZoneEnum.Italia:
                            titlePage = MenuViewModel.ITEM_DESC_RADAR_ITALIA;
                            break;
                        default:
                            break;
                    }
                }
                else if (this.ItemType == FactoryItems.ItemTypeEnum.Previsioni)
                {
                    titlePage = MenuViewModel.ITEM_DESC_PREVISIONI;
                }

                return titlePage;
            }
        }

        public async Task LoadData()
        {
            // The old collection is emptied before it is replaced, so a view still holding it
            // shows nothing stale.
            this.ItemList?.Clear();

            // Starts empty so that an item type other than Radar or Previsioni yields an empty
            // list without any query.
            IEnumerable<FactoryItems> result = new List<FactoryItems>();

            if (this.ItemType == FactoryItems.ItemTypeEnum.Radar)
            {
                // Radar records are filtered by both type and zone; forecasts below are filtered
                // by type only.
                result = await this._radarRepository.FindAsync(x => x.ItemType == this.ItemType && x.RadarZone == this.RadarZone, null);
            }
            else if (this.ItemType == FactoryItems.ItemTypeEnum.Previsioni)
            {
                result = await this._radarRepository.FindAsync(x => x.ItemType == this.ItemType, null);
            }

            this.ItemList = new ObservableCollection<FactoryItems>(result);
        }

        public async Task UpdateRadarRecord(int idRadarToUpdate)
        {
            try
            {
                FactoryItems record = ItemList.Where(x => x.LocalId == idRadarToUpdate).FirstOrDefault();
                if (record != null)
                {
                    // Unlike the favorites page, no reload follows, so the record stays in the
                    // list with its flag changed. A failed Update restores the flag and rethrows
                    // to the outer catch.
                    record.IsFavorite = !record.IsFavorite;
                    try
                    {
                        await this._radarRepository.Update(record);
                    }
                    catch
                    {
                        record.IsFavorite = !record.IsFavorite;
                        throw;
                    }
                    
                }
                else
                {
                    this.notifyAlertMessage("Errore: Radar non trovato.");
                }
            }
            catch (Exception e)
            {
                // Any failure becomes an alert here, including a null ItemList when LoadData has
                // not run yet.
                this.notifyAlertMessage("Errore: Preferito non impostato.");
            }
        }
    }
}
