/*
 * Backs the radar display page. It holds the selected record and busy-state values, exposes the
 * file service and device info through thin Call methods, and acquires the device position.
 * OttieniPosizioneGps asks the geolocator for one fix and shows a waiting message meanwhile. It
 * reports failure through the flag and reason of the returned PosizioneGpsAcquisita.
 * ImageVersionCompatible parses the OS version and drives VisualizzaMapMessageVersion.
 */
namespace Selvovia.MeteoRadar.Mobile.ViewModels
{
    using Selvovia.MeteoRadar.Mobile.DataAccess;
    using Selvovia.MeteoRadar.Mobile.Models;
    using Selvovia.MeteoRadar.Mobile.Services;

    using GalaSoft.MvvmLight;
    using GalaSoft.MvvmLight.Ioc;

    using Plugin.Geolocator;
    using Plugin.Geolocator.Abstractions;

    using System;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;

    using Xamarin.Forms;

    public class RadarViewModel : ViewModelBase
    {
        private RadarRepository _radarRepository;
        private IFileService _fileService;
        private IDeviceInfo _deviceInfo;

        private FactoryItems _radarSelezionato;
        private bool _isLoading;
        private bool _isDownloading;
        private string _loadingMessage;

        /// <summary>
        /// Leaves all three services null, so the Call methods need the injected constructor;
        /// ImageVersionCompatible then returns an empty string because its exception is caught.
        /// </summary>
        public RadarViewModel()
        {
        }

        [PreferredConstructor]
        public RadarViewModel(RadarRepository radarRepository, IFileService fileService, IDeviceInfo deviceInfo)
        {
            this._radarRepository = radarRepository;
            this._fileService = fileService;
            this._deviceInfo = deviceInfo;
        }

        public FactoryItems RadarSelezionato
        {
            get { return this._radarSelezionato; }
            set { Set<FactoryItems>(ref this._radarSelezionato, value); }
        }

        /// <summary>
        /// Fixed at false; nothing here changes it.
        /// </summary>
        public bool ApplicationProVersion => false;

        /// <summary>
        /// True exactly when ImageVersionCompatible returns a non-empty name, which happens when
        /// the OS version string parsed.
        /// </summary>
        public bool VisualizzaMapMessageVersion
        {
            get
            {
                if (string.IsNullOrEmpty(this.ImageVersionCompatible))
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }

        public string ImageVersionCompatible
        {
            get
            {
                try {
                    string currentVersion = this._deviceInfo.OSVersion;
                    // Version needs at least major.minor, so a bare "9" becomes "9.0", while
                    // "4.4.2" is left as it is.
                    if (currentVersion.Split('.').Count() <= 1) {
                        currentVersion += ".0";
                    }
                    var currentVer = new Version(currentVersion);
                    var compareToVer = new Version("4.4.0");
                    var result = currentVer.CompareTo(compareToVer);
                    return "proIcon_5.png";
                }
                catch (Exception e) {
                    // A null or non-numeric OS version such as "abc" ends here, and the empty
                    // result makes VisualizzaMapMessageVersion false.
                    return "";
                }
            }
        }

        public bool IsLoading
        {
            get { return this._isLoading; }
            set { Set<bool>(ref this._isLoading, value); }
        }

        /// <summary>
        /// Set by OttieniPosizioneGps while a fix is pending, together with LoadingMessage, which
        /// holds the text for that wait.
        /// </summary>
        public bool IsDownloading
        {
            get { return this._isDownloading; }
            set { Set<bool>(ref this._isDownloading, value); }
        }

        public string LoadingMessage
        {
            get { return this._loadingMessage; }
            set { Set<string>(ref this._loadingMessage, value); }
        }

        /// <summary>
        /// These Call methods pass straight through to IFileService, so a page can reach file
        /// storage through its view model; what happens on missing paths or files is up to the
        /// service.
        /// </summary>
        public async Task CallCreateDirectoryIfNotExists(string relativePathWithFileName)
        {
            await this._fileService.CreateDirectoriesIfNotExist(relativePathWithFileName);
        }

        public async Task CallSaveNewFile(string relativePathWithFileName, byte[] data)
        {
            await this._fileService.SaveNewFile(relativePathWithFileName, data);
        }

        public async Task<bool> CallFileExists(string relativePathWithFileName)
        {
            return await this._fileService.FileExists(relativePathWithFileName);
        }

        public async Task<byte[]> CallGetByteArrayFromFile(string relativePathWithFileName)
        {
            return await this._fileService.GetByteArrayFromFile(relativePathWithFileName);
        }

        public async Task<int> CallGetCounterFromByteArray(byte[] data)
        {
            return await this._fileService.GetCounterFromByteArray(data);
        }

        public String CallGetBaseDirectory()
        {
            return this._fileService.GetBaseDirectory();
        }

        public String CallGetLocalFilePath(string fileName)
        {
            return this._fileService.GetLocalFilePath(fileName);
        }

        public String CallGetBaseUrlForHtmlDocument(bool seHtmlWithMap)
        {
            return this._fileService.GetBaseUrlForHtmlDocument(seHtmlWithMap);
        }

        /// <summary>
        /// Reads the platform from the injected device info.
        /// </summary>
        public Platform CallGetDevicePlatform()
        {
            return this._deviceInfo.Platform;
        }

        public async Task<PosizioneGpsAcquisita> OttieniPosizioneGps(CancellationToken cancellationToken)
        {
            // Upper bound on the wait for a single fix.
            int timeoutSeconds = 20;

            // Utilizzata la libreria Plugin.Geolocator per ottenre l'attuale locazione (Latitudine e Longitudine)
            PosizioneGpsAcquisita pos = new PosizioneGpsAcquisita();
            IGeolocator locator = null;

            try
            {
                // The busy state is set inside the try so that the finally block resets it on
                // every path.
                this.IsDownloading = true;
                this.LoadingMessage = "Localizzazione in corso...Attendere prego";

                locator = CrossGeolocator.Current;
                // 50 is the requested accuracy passed to the plugin, and heading is not requested.
                locator.DesiredAccuracy = 50;

                Position position = await locator.GetPositionAsync(timeout: TimeSpan.FromSeconds(timeoutSeconds), cancelToken: cancellationToken, includeHeading: false);
                if (position != null)
                {
                    pos.PosizioneGpsNonAcquisita = false;
                    pos.Latitude = position.Latitude;
                    pos.Longitude = position.Longitude;
                }
                else
                {
                    // A null position without an exception is reported as Unknown.
                    pos.PosizioneGpsNonAcquisita = true;
                    pos.PosizioneGpsNonAcquisitaMotivo = MotivoPosizioneGpsNonAcquisitaEnum.Unknown;
                }
            }
            catch (TaskCanceledException execptionOneGPS)
            {
                pos.PosizioneGpsNonAcquisita = true;
                // If the caller's token was cancelled, the reason is
                // OperazioneInterrottaDallUtente; otherwise the cancellation is taken as the
                // 20-second timeout, FixNonRaggiuntoPrimaDelTimeout.
                if (cancellationToken.IsCancellationRequested)
                {
                    pos.PosizioneGpsNonAcquisitaMotivo = MotivoPosizioneGpsNonAcquisitaEnum.OperazioneInterrottaDallUtente;
                }
                else
                {
                    pos.PosizioneGpsNonAcquisitaMotivo = MotivoPosizioneGpsNonAcquisitaEnum.FixNonRaggiuntoPrimaDelTimeout;
                }
            }
            catch (Exception genericExecption)
            {
                pos.PosizioneGpsNonAcquisita = true;
                pos.PosizioneGpsNonAcquisitaMotivo = MotivoPosizioneGpsNonAcquisitaEnum.Exception;
                // Any other error keeps its exception on the result for the caller to inspect.
                pos.PosizioneGpsNonAcquisitaException = genericExecption;
            }
            finally
            {
                this.LoadingMessage = "";
                this.IsDownloading = false;
            }

            // Fail-safe methods: GPS of Smartphone not enable or not available
            if (pos.PosizioneGpsNonAcquisita == true)
            {
                // Device state overrides the earlier reason. A timeout with geolocation disabled
                // ends as GpsNonAbilitato, and a null locator, because CrossGeolocator.Current
                // threw, ends as GpsNonDisponibile. With geolocation available and enabled, the
                // reason from the catch blocks stands.
                if (locator == null || !locator.IsGeolocationAvailable)
                {
                    pos.PosizioneGpsNonAcquisita = true;
                    pos.PosizioneGpsNonAcquisitaMotivo = MotivoPosizioneGpsNonAcquisitaEnum.GpsNonDisponibile;
                }
                else if (!locator.IsGeolocationEnabled)
                {
                    pos.PosizioneGpsNonAcquisita = true;
                    pos.PosizioneGpsNonAcquisitaMotivo = MotivoPosizioneGpsNonAcquisitaEnum.GpsNonAbilitato;
                }
            }

            return pos;
        }
    }
}
