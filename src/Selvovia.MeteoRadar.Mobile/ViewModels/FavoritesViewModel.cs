/*
 * Lists the radar records marked as favorite and lets the user toggle that mark. LoadData queries
 * the repository for records with IsFavorite set and replaces ItemList with them. RefreshCommand
 * wraps LoadData with the IsRefreshing flag. UpdateRadarRecord flips a record found in the current
 * ItemList, saves it and reloads, so a record that is no longer a favorite drops out of the list.
 * It reports its failures through AlertMessageEvent instead of throwing.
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
    using System.Collections.ObjectModel;
    using System.Threading.Tasks;

    using Xamarin.Forms;

    public class FavoritesViewModel : ViewModelBase
    {
        private RadarRepository _radarRepository;
        private ObservableCollection<FactoryItems> _itemList;
        private bool _isRefreshing;

        /// <summary>
        /// Leaves the repository null, so the data methods need the injected constructor below;
        /// this one satisfies the new() constraint of ViewModelLocator.GetViewModel.
        /// </summary>
        public FavoritesViewModel()
        {
        }

        /// <summary>
        /// SimpleIoc picks this constructor when it resolves the view model from the container.
        /// </summary>
        [PreferredConstructor]
        public FavoritesViewModel(RadarRepository radarRepository)
        {
            // Dependency Injection dal costruttore
            this._radarRepository = radarRepository;
        }

        /// <summary>
        /// Raised with a user-facing message; with no subscriber the message is simply dropped.
        /// </summary>
        public event Action<string> AlertMessageEvent;
        private void notifyAlertMessage(string message)
        {
            this.AlertMessageEvent?.Invoke(message);
        }

        public ObservableCollection<FactoryItems> ItemList
        {
            get { return _itemList; }
            set { Set<ObservableCollection<FactoryItems>>(ref this._itemList, value); }
        }

        public bool IsRefreshing
        {
            get { return this._isRefreshing; }
            set { Set<bool>(ref this._isRefreshing, value); }
        }

        /// <summary>
        /// A new Command is built on each get, and IsRefreshing stays true while LoadData runs.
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

        public async Task LoadData()
        {
            var result = await this._radarRepository.FindAsync(x => x.IsFavorite, null);
            this.ItemList = new ObservableCollection<FactoryItems>(result);
            if (result.Count() == 0)
            {
                // With no favorites, the string sender "True" is broadcast under the "ShowMenu"
                // message to any subscriber of it.
                Xamarin.Forms.MessagingCenter.Send<string>("True", "ShowMenu");
            }
        }

        public async Task UpdateRadarRecord(int idRadarToUpdate)
        {
            try
            {
                FactoryItems record = ItemList.Where(x => x.LocalId == idRadarToUpdate).FirstOrDefault();
                if (record != null)
                {
                    // The flag is flipped before saving; if Update throws, it is flipped back so
                    // the in-memory record matches the store, and the exception goes on to the
                    // outer catch.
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
                    // Reloading after a successful save removes a record that was just
                    // un-favorited.
                    await this.LoadData();
                }
                else
                {
                    this.notifyAlertMessage("Errore: Radar non trovato.");
                }
            }
            catch (Exception e)
            {
                // Any failure ends here as an alert, including a null ItemList before the first
                // load and a failing reload.
                this.notifyAlertMessage("Error: Preferito non impostato.");
            }
        }
    }
}
