/*
 * Plays a looping sequence of radar or forecast frames for the region chosen in the view model.
 * Frames appear either as a plain image or as an overlay on a map inside the wvMaps WebView.
 * bindData turns the region string into file prefixes and a region enum and loads the page HTML
 * once per mode; initShow then works out how many frames exist and where the loop starts. A Device
 * timer started in OnAppearing calls timer_tick, which starts the next frame only when the
 * previous frame task has finished. _contatoreIndiceFile, _numFileDisponibili and
 * _numeroImmaginiMassime together define the loop window, and the thumbnail, share and locate
 * handlers read and change that same state.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using GalaSoft.MvvmLight.Ioc;
using Selvovia.MeteoRadar.Mobile.Models;
using Selvovia.MeteoRadar.Mobile.ViewModels;
using static Selvovia.MeteoRadar.Mobile.DataAccess.DbManager;
using System.Globalization;
using System.Collections.Generic;

namespace Selvovia.MeteoRadar.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RadarPage : ContentPage
    {
        private Parameters _parameters = SimpleIoc.Default.GetInstance<Parameters>();

        RadarViewModel _viewModel;
        /// <summary>
        /// Supplies the token passed to the GPS lookup; OnAppearing copies the token into
        /// cancellationToken only after bindData has completed.
        /// </summary>
        CancellationTokenSource tokenSource = new CancellationTokenSource();
        private FactoryItems _radarSelezionato;
        /// <summary>
        /// Region key copied from the view model. It is compared with TipoVisualizzazione names
        /// through ToString to choose the prefixes, the URLs and which frame routine the timer
        /// runs.
        /// </summary>
        private string _regioneSceltaString = string.Empty;
        /// <summary>
        /// Prefix of the numbered frame files: a frame name is this prefix, a four-digit counter
        /// and ".jpg". getNumFileImmagini also builds the daily .txt index name from it.
        /// </summary>
        private string _prefixImmaginiRadarScelto = string.Empty;
        /// <summary>
        /// Prefix of the animated GIF that tbiShare_Clicked downloads and passes on for sharing.
        /// </summary>
        private string _prefixGifRadarScelto = string.Empty;

        /// <summary>
        /// Timer period in milliseconds. It is read only when OnAppearing starts the timer, so
        /// changing it later does not affect a timer that is already running.
        /// </summary>
        private int _slideInterval;
        /// <summary>
        /// Number of frames available: the counter parsed from the day's index file for radar
        /// regions, or NUM_FILE_PREVISIONI for server forecasts. The frame counter wraps when it
        /// reaches this value.
        /// </summary>
        private int _numFileDisponibili;
        /// <summary>
        /// Loop window actually in use. startShowDisplayImages copies it from
        /// _numeroImmaginiMassimeImpostate, so a button press takes effect only when the show is
        /// re-initialised.
        /// </summary>
        private int _numeroImmaginiMassime = AppSettings.NUM_FILE_TO_SHOW;
        /// <summary>
        /// Window size chosen with the plus and minus buttons. The minus handler decrements only
        /// from 2 or more, so the value never drops below 1.
        /// </summary>
        private int _numeroImmaginiMassimeImpostate = AppSettings.NUM_FILE_TO_SHOW;
        /// <summary>
        /// Index of the next frame. For radar regions it is the number in the file name; for
        /// forecasts the frame number sent to the server is this value plus one.
        /// </summary>
        private int _contatoreIndiceFile;
        /// <summary>
        /// Gate for timer_tick: a new frame starts only while this is true. The switch toggles,
        /// OnDisappearing and a thumbnail tap clear it, and bindData or initShow set it again.
        /// </summary>
        private bool _animationStarted;
        /// <summary>
        /// Task of the frame being shown. It starts as an already completed task so the first tick
        /// can run; while it is still running, ticks are skipped, so slow downloads never overlap.
        /// </summary>
        private Task _visualizzazioneInCorso = Task.CompletedTask;
        private bool _sePaginaVisibile;
        /// <summary>
        /// True while a Device timer is alive. timer_tick resets it when it stops the timer, which
        /// lets the next OnAppearing start a fresh timer.
        /// </summary>
        private bool _seTimerAttivo;
        /// <summary>
        /// Enum form of the region, set by bindData. SetImageOnMapWebView and the minutes label
        /// read it.
        /// </summary>
        private UserSettings.TipoVisualizzazione _regioneSceltaEnum;

        /// <summary>
        /// Whether the HTML page for the current mode is already in wvMaps. Turning the map switch
        /// clears it so that the other page is loaded.
        /// </summary>
        private bool _seHtmlFileCaricato;
        private bool _seVisualizzaFulmini;
        /// <summary>
        /// True shows the bare image; false shows the image as a map overlay. bindData sets it to
        /// the inverse of switchImmaginiMappa.
        /// </summary>
        private bool _sceltaSoloImmagini = true;
        /// <summary>
        /// Set to false for the four server-forecast regions, which removes the share toolbar item.
        /// </summary>
        private bool _seToolbarItemShareAbilitato = true;
        /// <summary>
        /// Raised when sharing starts and lowered only when a "ShareActivityIsPresented" message
        /// carries the text "false".
        /// </summary>
        private bool _seShareActivityPresented;
        /// <summary>
        /// Asks the map page to zoom to the region on the first overlay after map mode is chosen;
        /// SetImageOnMapWebView clears it after one use.
        /// </summary>
        private bool _seRichiestoZoomInCaricamentoMappa;

        CancellationToken cancellationToken;
        /// <summary>
        /// Set when a thumbnail is added for the last available frame, so the next thumbnail clears
        /// the strip first and each loop pass starts a new strip.
        /// </summary>
        bool _allaProssimaResetta = false;
        /// <summary>
        /// Re-entry guard that makes repeated taps on share do nothing until the current download
        /// has finished.
        /// </summary>
        bool _shareButtonIsJustClicked = false;

        /// <summary>
        /// Receives the selected radar item as an object, hands it to the shared view model, and
        /// sets the title, binding context and slide interval; the frames themselves are set up
        /// later in OnAppearing.
        /// </summary>
        public RadarPage(object radarSelezionato)
        {
            InitializeComponent();

            _viewModel = App.ViewModelLocator.GetViewModel<RadarViewModel>();

            _radarSelezionato = (FactoryItems)radarSelezionato;
            if (_radarSelezionato != null)
                _viewModel.RadarSelezionato = _radarSelezionato;

            Title = _viewModel.RadarSelezionato.Descrizione;

            BindingContext = _viewModel;
            _seHtmlFileCaricato = false;

            // Both branches assign the same constant, so the interval is TIMER_INTERVAL_SLIDE_SHOW
            // whatever the region.
            _slideInterval = AppSettings.TIMER_INTERVAL_SLIDE_SHOW; //** Radar Image Fixed Interval
            if (_regioneSceltaEnum == UserSettings.TipoVisualizzazione.PrevisioniVeneto)
            {
                _slideInterval = AppSettings.TIMER_INTERVAL_SLIDE_SHOW; //** Forecast Graph Image Fixed Interval
            }
        }

        /// <summary>
        /// Device timer callback; returning false stops the timer. Once the page is hidden it
        /// clears _seTimerAttivo and stops. Otherwise it starts a frame only when animation is on
        /// and the previous frame task has completed, and it returns true to keep ticking.
        /// </summary>
        private bool timer_tick()
        {
            if (!_sePaginaVisibile)
            {
                return _seTimerAttivo = false;
            }

            if (_animationStarted && _visualizzazioneInCorso.IsCompleted)
            {
                // These four regions take their frames straight from server URLs indexed by frame
                // number. Every other region, including PrevisioniVeneto and
                // PrevisioniNordItalia3H, uses prefix-named files that are downloaded and cached.
                if (_regioneSceltaString == UserSettings.TipoVisualizzazione.PrevisioniNordItalia.ToString() ||
                    _regioneSceltaString == UserSettings.TipoVisualizzazione.PrevisioniItalia.ToString() ||
                    _regioneSceltaString == UserSettings.TipoVisualizzazione.PrevisioniNeveNordItalia.ToString() ||
                    _regioneSceltaString == UserSettings.TipoVisualizzazione.PrevisioniNeveCentroItalia.ToString())
                {
                    _visualizzazioneInCorso = displayImagesPrevisioni();
                }
                else
                {
                    _visualizzazioneInCorso = displayImages();
                }
            }
            return true;
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            _sePaginaVisibile = true;
            // If the page comes back before the old timer's next tick, _seTimerAttivo is still
            // true and that timer keeps running because _sePaginaVisibile is true again, so no
            // second timer is created.
            if (!_seTimerAttivo)
            {
                _seTimerAttivo = true;
                Device.StartTimer(TimeSpan.FromMilliseconds(_slideInterval), timer_tick);
            }

            // Only the text "false" changes state here; any other payload is ignored.
            MessagingCenter.Subscribe<string>(this, "ShareActivityIsPresented", (isShareActivityPresented) => {
                if (isShareActivityPresented == "false")
                {
                    _seShareActivityPresented = false;
                }
            });
            // Rebinding on every appearance re-reads both switches and restarts the show from the
            // start of the window.
            await bindData();
            cancellationToken = tokenSource.Token;
        }

        protected override async void OnDisappearing()
        {
            base.OnDisappearing();
            // The timer is not stopped here: it stops itself at its next tick once it finds
            // _sePaginaVisibile false.
            _animationStarted = false;
            _sePaginaVisibile = false;
            MessagingCenter.Unsubscribe<string>(this, "ShareActivityIsPresented");
        }

        /// <summary>
        /// Reads the region and both switches, picks the image and GIF prefixes for the region and
        /// lightning choice, and loads the simple or map page if needed. It then calls initShow and
        /// stores the result in _animationStarted, so the timer resumes only when frames were
        /// found. It is called from OnAppearing and from both switch handlers.
        /// </summary>
        private async Task bindData()
        {
            _regioneSceltaString = _viewModel.RadarSelezionato.Regione;
            _sceltaSoloImmagini = !switchImmaginiMappa.IsToggled;
            _seVisualizzaFulmini = switchImmaginiFulmini.IsToggled;
            _seToolbarItemShareAbilitato = true;

            // Each radar region branch picks the lightning prefix pair or the plain pair according
            // to switchImmaginiFulmini.
            if (_regioneSceltaString == UserSettings.TipoVisualizzazione.Veneto128.ToString())
            {
                if (_seVisualizzaFulmini)
                {
                    _prefixImmaginiRadarScelto = AppSettings.PREFIX_IMMAGINI_RADAR_VENETO_128_FULMINI;
                    _prefixGifRadarScelto = AppSettings.PREFIX_GIF_RADAR_VENETO_128_FULMINI;
                }
                else
                {
                    _prefixImmaginiRadarScelto = AppSettings.PREFIX_IMMAGINI_RADAR_VENETO_128;
                    _prefixGifRadarScelto = AppSettings.PREFIX_GIF_RADAR_VENETO_128;
                }
                _regioneSceltaEnum = UserSettings.TipoVisualizzazione.Veneto128;
            }
            else if (_regioneSceltaString == UserSettings.TipoVisualizzazione.Veneto256.ToString())
            {
                if (_seVisualizzaFulmini)
                {
                    _prefixImmaginiRadarScelto = AppSettings.PREFIX_IMMAGINI_RADAR_VENETO_250_FULMINI;
                    _prefixGifRadarScelto = AppSettings.PREFIX_GIF_RADAR_VENETO_250_FULMINI;
                }
                else
                {
                    _prefixImmaginiRadarScelto = AppSettings.PREFIX_IMMAGINI_RADAR_VENETO_250;
                    _prefixGifRadarScelto = AppSettings.PREFIX_GIF_RADAR_VENETO_250;
                }
                _regioneSceltaEnum = UserSettings.TipoVisualizzazione.Veneto256;
            }
            else if (_regioneSceltaString == UserSettings.TipoVisualizzazione.Friuli128.ToString())
            {
                if (_seVisualizzaFulmini)
                {
                    _prefixImmaginiRadarScelto = AppSettings.PREFIX_IMMAGINI_RADAR_FRIULI_128_FULMINI;
                    _prefixGifRadarScelto = AppSettings.PREFIX_GIF_RADAR_FRIULI_128_FULMINI;
                }
                else
                {
                    _prefixImmaginiRadarScelto = AppSettings.PREFIX_IMMAGINI_RADAR_FRIULI_128;
                    _prefixGifRadarScelto = AppSettings.PREFIX_GIF_RADAR_FRIULI_128;
                }
                _regioneSceltaEnum = UserSettings.TipoVisualizzazione.Friuli128;
            }
            else if (_regioneSceltaString == UserSettings.TipoVisualizzazione.Friuli250.ToString())
            {
                if (_seVisualizzaFulmini)
                {
                    _prefixImmaginiRadarScelto = AppSettings.PREFIX_IMMAGINI_RADAR_FRIULI_250_FULMINI;
                    _prefixGifRadarScelto = AppSettings.PREFIX_GIF_RADAR_FRIULI_250_FULMINI;
                }
                else
                {
                    _prefixImmaginiRadarScelto = AppSettings.PREFIX_IMMAGINI_RADAR_FRIULI_250;
                    _prefixGifRadarScelto = AppSettings.PREFIX_GIF_RADAR_FRIULI_250;
                }
                _regioneSceltaEnum = UserSettings.TipoVisualizzazione.Friuli250;
            }
            else if (_regioneSceltaString == UserSettings.TipoVisualizzazione.Italia.ToString())
            {
                if (_seVisualizzaFulmini)
                {
                    _prefixImmaginiRadarScelto = AppSettings.PREFIX_IMMAGINI_RADAR_ITALIA_FULMINI;
                    _prefixGifRadarScelto = AppSettings.PREFIX_GIF_RADAR_ITALIA_FULMINI;
                }
                else
                {
                    _prefixImmaginiRadarScelto = AppSettings.PREFIX_IMMAGINI_RADAR_ITALIA;
                    _prefixGifRadarScelto = AppSettings.PREFIX_GIF_RADAR_ITALIA;
                }
                _regioneSceltaEnum = UserSettings.TipoVisualizzazione.Italia;
            }
            else if (_regioneSceltaString == UserSettings.TipoVisualizzazione.NordOvestItalia.ToString())
            {
                if (_seVisualizzaFulmini)
                {
                    _prefixImmaginiRadarScelto = AppSettings.PREFIX_IMMAGINI_RADAR_NORDOVEST_ITALIA_FULMINI;
                    _prefixGifRadarScelto = AppSettings.PREFIX_GIF_RADAR_NORDOVEST_ITALIA_FULMINI;
                }
                else
                {
                    _prefixImmaginiRadarScelto = AppSettings.PREFIX_IMMAGINI_RADAR_NORDOVEST_ITALIA;
                    _prefixGifRadarScelto = AppSettings.PREFIX_GIF_RADAR_NORDOVEST;
                }
                _regioneSceltaEnum = UserSettings.TipoVisualizzazione.NordOvestItalia;
            }
            else if (_regioneSceltaString == UserSettings.TipoVisualizzazione.Trentino.ToString())
            {
                if (_seVisualizzaFulmini)
                {
                    _prefixImmaginiRadarScelto = AppSettings.PREFIX_IMMAGINI_RADAR_TRENTINO_FULMINI;
                    _prefixGifRadarScelto = AppSettings.PREFIX_GIF_RADAR_TRENTINO_FULMINI;
                }
                else
                {
                    _prefixImmaginiRadarScelto = AppSettings.PREFIX_IMMAGINI_RADAR_TRENTINO;
                    _prefixGifRadarScelto = AppSettings.PREFIX_GIF_RADAR_TRENTINO;
                }
                _regioneSceltaEnum = UserSettings.TipoVisualizzazione.Trentino;
            }
            else if (_regioneSceltaString == UserSettings.TipoVisualizzazione.CentroItalia.ToString())
            {
                if (_seVisualizzaFulmini)
                {
                    _prefixImmaginiRadarScelto = AppSettings.PREFIX_IMMAGINI_RADAR_CENTRO_FULMINI;
                    _prefixGifRadarScelto = AppSettings.PREFIX_GIF_RADAR_CENTRO_FULMINI;
                }
                else
                {
                    _prefixImmaginiRadarScelto = AppSettings.PREFIX_IMMAGINI_RADAR_CENTRO;
                    _prefixGifRadarScelto = AppSettings.PREFIX_GIF_RADAR_CENTRO;
                }
                _regioneSceltaEnum = UserSettings.TipoVisualizzazione.CentroItalia;
            }
            else if (_regioneSceltaString == UserSettings.TipoVisualizzazione.PrevisioniNordItalia3H.ToString())
            {
                // This forecast region and PrevisioniVeneto have a single prefix pair, so the
                // lightning switch has no effect on them.
                _prefixImmaginiRadarScelto = AppSettings.PREFIX_IMMAGINI_RADAR_PREV_NORD_ITALIA_3H;
                _prefixGifRadarScelto = AppSettings.PREFIX_GIF_RADAR_PREV_NORD_ITALIA_3H;
                _regioneSceltaEnum = UserSettings.TipoVisualizzazione.PrevisioniNordItalia3H;
            }
            else if (_regioneSceltaString == UserSettings.TipoVisualizzazione.PrevisioniVeneto.ToString())
            {
                _prefixImmaginiRadarScelto = AppSettings.PREFIX_IMMAGINI_RADAR_PREV_VENETO;
                _prefixGifRadarScelto = AppSettings.PREFIX_GIF_RADAR_PREV_VENETO;
                _regioneSceltaEnum = UserSettings.TipoVisualizzazione.PrevisioniVeneto;
            }
            else if (_regioneSceltaString == UserSettings.TipoVisualizzazione.PrevisioniNordItalia.ToString())
            {
                // Server-forecast regions set no prefixes, so both prefixes keep their previous
                // values, and sharing is turned off for them.
                _regioneSceltaEnum = UserSettings.TipoVisualizzazione.PrevisioniNordItalia;
                _seToolbarItemShareAbilitato = false;
            }
            else if (_regioneSceltaString == UserSettings.TipoVisualizzazione.PrevisioniItalia.ToString())
            {
                _regioneSceltaEnum = UserSettings.TipoVisualizzazione.PrevisioniItalia;
                _seToolbarItemShareAbilitato = false;
            }
            else if (_regioneSceltaString == UserSettings.TipoVisualizzazione.PrevisioniNeveNordItalia.ToString())
            {
                _regioneSceltaEnum = UserSettings.TipoVisualizzazione.PrevisioniNeveNordItalia;
                _seToolbarItemShareAbilitato = false;
            }
            else if (_regioneSceltaString == UserSettings.TipoVisualizzazione.PrevisioniNeveCentroItalia.ToString())
            {
                _regioneSceltaEnum = UserSettings.TipoVisualizzazione.PrevisioniNeveCentroItalia;
                _seToolbarItemShareAbilitato = false;
            }

            // The item is never added back in this class, so once removed the share button stays
            // gone for the life of the page.
            if (!_seToolbarItemShareAbilitato && ToolbarItems.Count() > 0)
                ToolbarItems.Remove(tbiShare);

            // Old thumbnails refer to the previous prefix's files, so they are cleared before the
            // new sequence begins.
            azzeraThumbnails();

            if (_sceltaSoloImmagini) //Scelta Solo Immagini
            {
                if (!_seHtmlFileCaricato)
                {
                    // Android loads the bundled asset page by URL, iOS loads the HTML string built
                    // by the view model, and WinPhone does nothing.
                    Device.OnPlatform(Android: () =>
                    {
                        Android_InjectHtmlOrJsOnWebView_WithBaseUrl(wvMaps, "file:///android_asset/MapSimple.html");
                        return;
                    }, iOS: () =>
                    {
                        iOS_LoadHtmlOnWebView(wvMaps, _viewModel.CallGetBaseUrlForHtmlDocument(false));
                        return;
                    },
                    WinPhone: () => {

                        return;
                    }
                    );
                    // The flag was false to enter this block, so this sets it to true and the page
                    // is not reloaded on the next bind.
                    _seHtmlFileCaricato = !_seHtmlFileCaricato;
                }
                // Runs on every bind in image-only mode, including when the page is already
                // loaded, so a placeholder shows until the first frame arrives.
                SetLogoIniziale();
            }
            else //Scelta Immagini Su Mappa
            {
                // Set before the page load so that the first overlay shown will also zoom the map
                // to the region.
                _seRichiestoZoomInCaricamentoMappa = true;
                if (!_seHtmlFileCaricato)
                {
                    Device.OnPlatform(Android: () =>
                    {
                        Android_InjectHtmlOrJsOnWebView_WithBaseUrl(wvMaps, "file:///android_asset/MapOverlay.html");
                        return;
                    }, iOS: () =>
                    {
                        iOS_LoadHtmlOnWebView(wvMaps, _viewModel.CallGetBaseUrlForHtmlDocument(true));
                        return;
                    }, 
                    WinPhone: () => {

                        return;
                    }

                    );
                    _seHtmlFileCaricato = !_seHtmlFileCaricato;
                }
            }

            // initShow resets the counter and the window; its result decides whether timer_tick
            // starts producing frames.
            _animationStarted = await initShow();
        }

        /// <summary>
        /// Shows a bundled splash image in the simple page. The same script is run on each
        /// platform, through a javascript: URL on Android and through Eval on iOS.
        /// </summary>
        public void SetLogoIniziale()
        {
            string imageSource = Device.OnPlatform<string>(
                iOS: "Assets/selvovia_splash_2.png",
                Android: "file:///android_asset/selvovia_splash_2.png",
                WinPhone: ""
            );

            // On Android, giving a javascript: URL to the WebView source runs the script inside
            // the loaded page instead of replacing it.
            Device.OnPlatform(Android: () =>
            {
                Android_InjectHtmlOrJsOnWebView_WithBaseUrl(wvMaps, "javascript:setSimpleImage('" + imageSource + "')");
                return;
            }, iOS: () =>
            {
                iOS_ExecJsOnWebView(wvMaps, "javascript:document.getElementById('radarimage').src='" + imageSource + "'");
                return;
            },
                    WinPhone: () => {

                        return;
                    }
            );

            wvMaps.BackgroundColor = Color.Transparent;
        }

        /// <summary>
        /// Shows one image in the simple page by calling setSimpleImage on Android or setting the
        /// radarimage element's src on iOS. It then clears the loading flag, so the first frame
        /// shown ends the loading state that initShow set.
        /// </summary>
        public void SetImageOnWebView(string fileName)
        {
            Device.OnPlatform(Android: () =>
            {
                Android_InjectHtmlOrJsOnWebView_WithBaseUrl(wvMaps, "javascript:setSimpleImage('" + fileName + "')");
                return;
            }, iOS: () =>
            {
                iOS_ExecJsOnWebView(wvMaps, "javascript:document.getElementById('radarimage').src='" + fileName + "'");
                return;
            },
                    WinPhone: () => {

                        return;
                    }

            );

            HideProgressMessaggeCaricamento();
        }

        /// <summary>
        /// Looks up the north-east and south-west corner coordinates and a zoom level for the
        /// current region enum, then calls refreshOverlayImage in the map page. Only the file name
        /// is quoted; the coordinates and zoom go into the script as bare text, so they must
        /// already be valid script number literals.
        /// </summary>
        public void SetImageOnMapWebView(string fileName)
        {
            string neLat = ""; string neLong = "";
            string swLat = ""; string swLong = "";
            string zoomLevel = "";

            switch (_regioneSceltaEnum)
            {
                case UserSettings.TipoVisualizzazione.Veneto128:
                    neLat = AppSettings.RADAR_VENETO_128_neLat; neLong = AppSettings.RADAR_VENETO_128_neLong;
                    swLat = AppSettings.RADAR_VENETO_128_swLat; swLong = AppSettings.RADAR_VENETO_128_swLong;
                    zoomLevel = "7";
                    break;
                case UserSettings.TipoVisualizzazione.Veneto256:
                    neLat = AppSettings.RADAR_VENETO_256_neLat; neLong = AppSettings.RADAR_VENETO_256_neLong;
                    swLat = AppSettings.RADAR_VENETO_256_swLat; swLong = AppSettings.RADAR_VENETO_256_swLong;
                    zoomLevel = "6";
                    break;
                case UserSettings.TipoVisualizzazione.Friuli128:
                    neLat = AppSettings.RADAR_FRIULI_128_neLat; neLong = AppSettings.RADAR_FRIULI_128_neLong;
                    swLat = AppSettings.RADAR_FRIULI_128_swLat; swLong = AppSettings.RADAR_FRIULI_128_swLong;
                    zoomLevel = "7";
                    break;
                case UserSettings.TipoVisualizzazione.Friuli250:
                    neLat = AppSettings.RADAR_FRIULI_256_neLat; neLong = AppSettings.RADAR_FRIULI_256_neLong;
                    swLat = AppSettings.RADAR_FRIULI_256_swLat; swLong = AppSettings.RADAR_FRIULI_256_swLong;
                    zoomLevel = "6";
                    break;
                case UserSettings.TipoVisualizzazione.NordOvestItalia:
                    neLat = AppSettings.RADAR_NORD_OVEST_ITALIA_neLat; neLong = AppSettings.RADAR_NORD_OVEST_ITALIA_neLong;
                    swLat = AppSettings.RADAR_NORD_OVEST_ITALIA_swLat; swLong = AppSettings.RADAR_NORD_OVEST_ITALIA_swLong;
                    zoomLevel = "7";
                    break;
                case UserSettings.TipoVisualizzazione.Italia:
                    neLat = AppSettings.RADAR_ITALIA_neLat; neLong = AppSettings.RADAR_ITALIA_neLong;
                    swLat = AppSettings.RADAR_ITALIA_swLat; swLong = AppSettings.RADAR_ITALIA_swLong;
                    zoomLevel = "5";
                    break;
                case UserSettings.TipoVisualizzazione.Trentino:
                    neLat = AppSettings.RADAR_TRENTINO_neLat; neLong = AppSettings.RADAR_TRENTINO_neLong;
                    swLat = AppSettings.RADAR_TRENTINO_swLat; swLong = AppSettings.RADAR_TRENTINO_swLong;
                    zoomLevel = "7";
                    break;
                case UserSettings.TipoVisualizzazione.CentroItalia:
                    neLat = AppSettings.RADAR_CENTRO_neLat; neLong = AppSettings.RADAR_CENTRO_neLong;
                    swLat = AppSettings.RADAR_CENTRO_swLat; swLong = AppSettings.RADAR_CENTRO_swLong;
                    zoomLevel = "7";
                    break;
                case UserSettings.TipoVisualizzazione.PrevisioniVeneto:
                    neLat = AppSettings.RADAR_VENETO_PREV_neLat; neLong = AppSettings.RADAR_VENETO_PREV_neLong;
                    swLat = AppSettings.RADAR_VENETO_PREV_swLat; swLong = AppSettings.RADAR_VENETO_PREV_swLong;
                    zoomLevel = "7";
                    break;
                case UserSettings.TipoVisualizzazione.PrevisioniNordItalia3H:
                    neLat = AppSettings.RADAR_ECHO_3H_neLat; neLong = AppSettings.RADAR_ECHO_3H_neLong;
                    swLat = AppSettings.RADAR_ECHO_3H_swLat; swLong = AppSettings.RADAR_ECHO_3H_swLong;
                    zoomLevel = "6";
                    break;
                case UserSettings.TipoVisualizzazione.PrevisioniItalia:
                    neLat = AppSettings.RADAR_ITALIA_PREV_neLat; neLong = AppSettings.RADAR_ITALIA_PREV_neLong;
                    swLat = AppSettings.RADAR_ITALIA_PREV_swLat; swLong = AppSettings.RADAR_ITALIA_PREV_swLong;
                    zoomLevel = "5";
                    break;
                case UserSettings.TipoVisualizzazione.PrevisioniNordItalia:
                    neLat = AppSettings.RADAR_ITALIA_NORD_PREV_neLat; neLong = AppSettings.RADAR_ITALIA_NORD_PREV_neLong;
                    swLat = AppSettings.RADAR_ITALIA_NORD_PREV_swLat; swLong = AppSettings.RADAR_ITALIA_NORD_PREV_swLong;
                    zoomLevel = "6";
                    break;
                case UserSettings.TipoVisualizzazione.PrevisioniNeveNordItalia:
                    neLat = AppSettings.RADAR_NORD_ITALIA_NEVE_PREV_neLat; neLong = AppSettings.RADAR_NORD_ITALIA_NEVE_PREV_neLong;
                    swLat = AppSettings.RADAR_NORD_ITALIA_NEVE_PREV_swLat; swLong = AppSettings.RADAR_NORD_ITALIA_NEVE_PREV_swLong;
                    zoomLevel = "6";
                    break;
                case UserSettings.TipoVisualizzazione.PrevisioniNeveCentroItalia:
                    neLat = AppSettings.RADAR_CENTRO_ITALIA_NEVE_PREV_neLat; neLong = AppSettings.RADAR_CENTRO_ITALIA_NEVE_PREV_neLong;
                    swLat = AppSettings.RADAR_CENTRO_ITALIA_NEVE_PREV_swLat; swLong = AppSettings.RADAR_CENTRO_ITALIA_NEVE_PREV_swLong;
                    zoomLevel = "7";
                    break;
            }

            // bool.ToString gives "True" or "False"; lowercasing turns it into the script literals
            // true and false.
            string flagSeZoom = _seRichiestoZoomInCaricamentoMappa.ToString().ToLower();

            Device.OnPlatform(Android: () =>
                    {
                        // For example, file "f.jpg" with zoom requested and level "7" produces
                        // refreshOverlayImage('f.jpg',neLat , neLong , swLat , swLong , true , 7),
                        // with the four region coordinates in the middle.
                        Android_InjectHtmlOrJsOnWebView_WithBaseUrl(wvMaps, "javascript:refreshOverlayImage('" + fileName + "'," + neLat + " , " + neLong + " , " + swLat + " , " + swLong + " , " + flagSeZoom + " , " + zoomLevel + ")");
                        return;
                    }, iOS: () =>
                    {
                        iOS_ExecJsOnWebView(wvMaps, "javascript:refreshOverlayImage('" + fileName + "'," + neLat + " , " + neLong + " , " + swLat + " , " + swLong + " , " + flagSeZoom + " , " + zoomLevel + ")");
                        return;
                    }
                    , WinPhone: () => { return; }
                    );

            HideProgressMessaggeCaricamento();
            // Zooming happens only on the first overlay after map mode is chosen; later frames
            // keep whatever pan and zoom the user has set.
            _seRichiestoZoomInCaricamentoMappa = false;
        }


        /// <summary>
        /// Shows the frame at _contatoreIndiceFile and moves the counter on. The counter is
        /// formatted to four digits, so 7 gives prefix + "0007.jpg" inside today's yyyyMMdd folder.
        /// The file is downloaded into the local cache only when missing, shown in the current
        /// mode, and then added as a thumbnail.
        /// </summary>
        private async Task displayImages()
        {
            try
            {
                // The folder name comes from the local date and is used both for the server path
                // and for the cache path, so frames are grouped by day.
                var cartellaGiorno = DateTime.Now.ToString("yyyyMMdd");

                string counterString = _contatoreIndiceFile.ToString("0000");
                string fileNameOrigine = _prefixImmaginiRadarScelto + counterString + ".jpg";
                string fullFileNameOrigine = "http://radar-images.example/radarimages/" + cartellaGiorno + "/" + fileNameOrigine;
                string baseDirectory = _viewModel.CallGetBaseDirectory();
                string relativePathWithFileName = Path.Combine(cartellaGiorno, fileNameOrigine);

                await _viewModel.CallCreateDirectoryIfNotExists(relativePathWithFileName);
                // Checking the cache first means a frame is fetched from the network only once per
                // day folder; later passes of the loop read it from local storage.
                if (!await _viewModel.CallFileExists(relativePathWithFileName))
                {
                    using (var client = new HttpClient())
                    {
                        var bytes = await client.GetByteArrayAsync(new Uri(fullFileNameOrigine));

                        await _viewModel.CallSaveNewFile(relativePathWithFileName, bytes);
                    }
                }

                string fileNameDaVisualizzare = Device.OnPlatform<string>(
                    iOS: Path.Combine(baseDirectory, relativePathWithFileName),
                    Android: "file:///" + Path.Combine(baseDirectory, relativePathWithFileName),
                    WinPhone: ""
                );

                if (_sceltaSoloImmagini)
                {
                    SetImageOnWebView(fileNameDaVisualizzare);
                }
                else
                {
                    SetImageOnMapWebView(fileNameDaVisualizzare);
                }

                // The counter moves on before the thumbnail is added, so addImgThumbnail can tell
                // that the frame just shown was the last one.
                _contatoreIndiceFile++;

                addImgThumbnail(fileNameOrigine, baseDirectory, relativePathWithFileName);

                // Wraps to the start of the window. With 20 frames available and a window of 6,
                // showing frame 19 raises the counter to 20, which resets it to 14, so the loop
                // plays frames 14 to 19. With only 4 frames the counter resets to 0.
                if (_contatoreIndiceFile >= _numFileDisponibili)
                {
                    if (_numFileDisponibili >= _numeroImmaginiMassime)
                    {
                        _contatoreIndiceFile = _numFileDisponibili - _numeroImmaginiMassime;
                    }
                    else
                    {
                        _contatoreIndiceFile = 0;
                    }
                }
            }
            catch(HttpRequestException ex)
            {
                // The failure happens before the counter moves on, so the next tick retries the
                // same frame. Because the alert is awaited, the frame task stays unfinished and
                // ticks are skipped until the user closes the alert.
                await base.DisplayAlert("Errore", "Controlla disponibilità di rete! " + ex.Message, "OK");
                HideProgressMessaggeCaricamento();
            }
            catch (Exception ex)
            {
                await base.DisplayAlert("Errore", ex.Message, "OK");
                HideProgressMessaggeCaricamento(); 
            }
        }

        /// <summary>
        /// Shows the next server-hosted forecast frame. The frame number is the counter plus one in
        /// six digits, so counter 0 gives "000001", and it fills the {0} slot of the region's URL
        /// format. The URL goes to the WebView as is, so these frames are neither cached nor added
        /// as thumbnails.
        /// </summary>
        private async Task displayImagesPrevisioni()
        {
            try
            {
                //Prossimo frame della sequenza, da visualizzare
                string numeroFrame = (_contatoreIndiceFile + 1).ToString("000000");

                string imgPrevisioniUrl = string.Empty;

                if (_regioneSceltaString == UserSettings.TipoVisualizzazione.PrevisioniItalia.ToString())
                {
                    imgPrevisioniUrl = string.Format(AppSettings.URL_PREVISIONI_ITALIA_SERVER_FOR_DOWNLOAD, numeroFrame);
                }
                else if (_regioneSceltaString == UserSettings.TipoVisualizzazione.PrevisioniNordItalia.ToString())
                {
                    imgPrevisioniUrl = string.Format(AppSettings.URL_PREVISIONI_NORD_ITALIA_SERVER_FOR_DOWNLOAD, numeroFrame);
                }
                else if (_regioneSceltaString == UserSettings.TipoVisualizzazione.PrevisioniNeveNordItalia.ToString())
                {
                    imgPrevisioniUrl = string.Format(AppSettings.URL_PREVISIONI_NORD_ITALIA_NEVE_SERVER_FOR_DOWNLOAD, numeroFrame);
                }
                else if (_regioneSceltaString == UserSettings.TipoVisualizzazione.PrevisioniNeveCentroItalia.ToString())
                {
                    imgPrevisioniUrl = string.Format(AppSettings.URL_PREVISIONI_CENTRO_ITALIA_NEVE_SERVER_FOR_DOWNLOAD, numeroFrame);
                }

                if (_sceltaSoloImmagini)
                {
                    SetImageOnWebView(imgPrevisioniUrl);
                }
                else
                {
                    SetImageOnMapWebView(imgPrevisioniUrl);
                }

                _contatoreIndiceFile++;

                // Forecast frames play from 1 to NUM_FILE_PREVISIONI and then start again at 1;
                // there is no sliding window as there is for radar frames.
                if (_contatoreIndiceFile >= AppSettings.NUM_FILE_PREVISIONI)
                {
                    _contatoreIndiceFile = 0;
                }
            }
            catch (Exception ex)
            {
                await DisplayAlert("Errore", "Controlla disponibilità di rete! " + ex.Message, "OK");
            }
        }
       
        private void visualizzaMinutiAdOra()
        {
            // The label text depends on both the chosen frame count and the region.
            textViewLabelMinutiAdOra.Text = UserSettings.MinutiToShow(_numeroImmaginiMassimeImpostate, _regioneSceltaEnum);
        }

        /// <summary>
        /// Used both to load whole pages and to run javascript: URLs inside the page that is
        /// already loaded.
        /// </summary>
        private void Android_InjectHtmlOrJsOnWebView_WithBaseUrl(WebView webViewToSet, string baseUrl)
        {
            UrlWebViewSource _webSource = new UrlWebViewSource() { Url = baseUrl };
            webViewToSet.Source = _webSource;
        }

        private void iOS_ExecJsOnWebView(WebView webViewToSet, string baseUrl)
        {
            // Eval runs the string in the current page; the "javascript:" prefix is passed along
            // inside the script.
            webViewToSet.Eval(baseUrl);
        }

        private void iOS_LoadHtmlOnWebView(WebView webViewToSet, string htmlString)
        {
            HtmlWebViewSource _webSource;
            _webSource = new HtmlWebViewSource();
            _webSource.Html = htmlString;
            webViewToSet.Source = _webSource;
        }

        /// <summary>
        /// Stops the animation and forces a page reload, because image-only mode and map mode use
        /// different HTML pages, then rebinds.
        /// </summary>
        async void switchImmaginiMappa_Toggled(object sender, ToggledEventArgs e)
        {
            if (_animationStarted) _animationStarted = !_animationStarted;

            _seHtmlFileCaricato = false;
            await bindData();
        }

        /// <summary>
        /// Only the prefixes change with the lightning choice, so the loaded page is kept and
        /// bindData restarts the show.
        /// </summary>
        async void switchImmaginiFulmini_Toggled(object sender, ToggledEventArgs e)
        {
            if (_animationStarted) _animationStarted = !_animationStarted;

            await bindData();
        }

        async void buttonPiuMinuti_Click(object sender, EventArgs e)
        {
            // No upper limit is applied here; startShowDisplayImages uses this value to pick the
            // starting frame of the window.
            _numeroImmaginiMassimeImpostate += 1;
            
            visualizzaMinutiAdOra();

            // The result of initShow is discarded, so _animationStarted keeps its current value: a
            // paused show stays paused with the new window.
            await initShow();
        }

        async void buttonMenoMinuti_Click(object sender, EventArgs e)
        {
            if (_numeroImmaginiMassimeImpostate >= 2)
            {
                _numeroImmaginiMassimeImpostate -= 1;
                
                visualizzaMinutiAdOra();

                await initShow();
            }
        }

        /// <summary>
        /// Shows the loading indicator, clears the thumbnails and prepares counters for the region
        /// type. It returns whether the timer should begin playing frames. Radar regions need the
        /// day's index file first, while server forecasts start at once.
        /// </summary>
        private async Task<bool> initShow()
        {
            ShowProgressMessaggeCaricamento();

            azzeraThumbnails();

            if (_regioneSceltaString == UserSettings.TipoVisualizzazione.Veneto128.ToString()
                || _regioneSceltaString == UserSettings.TipoVisualizzazione.Veneto256.ToString()
                || _regioneSceltaString == UserSettings.TipoVisualizzazione.Friuli128.ToString()
                || _regioneSceltaString == UserSettings.TipoVisualizzazione.Friuli250.ToString()
                || _regioneSceltaString == UserSettings.TipoVisualizzazione.Italia.ToString()
                || _regioneSceltaString == UserSettings.TipoVisualizzazione.Trentino.ToString()
                || _regioneSceltaString == UserSettings.TipoVisualizzazione.NordOvestItalia.ToString()
                || _regioneSceltaString == UserSettings.TipoVisualizzazione.PrevisioniNordItalia3H.ToString()
                || _regioneSceltaString == UserSettings.TipoVisualizzazione.CentroItalia.ToString()
                || _regioneSceltaString == UserSettings.TipoVisualizzazione.PrevisioniVeneto.ToString()
                )
            {
                return await startShowDisplayImages();
            }
            else if (_regioneSceltaString == UserSettings.TipoVisualizzazione.PrevisioniNordItalia.ToString()
                    || _regioneSceltaString == UserSettings.TipoVisualizzazione.PrevisioniSudItalia.ToString()
                    || _regioneSceltaString == UserSettings.TipoVisualizzazione.PrevisioniItalia.ToString()
                    || _regioneSceltaString == UserSettings.TipoVisualizzazione.PrevisioniNeveNordItalia.ToString()
                    || _regioneSceltaString == UserSettings.TipoVisualizzazione.PrevisioniNeveCentroItalia.ToString()
                )
            {
                return startShowDisplayImagesPrevisioni();
            }

            return false;
        }

        /// <summary>
        /// Fetches the count of available frames and places the counter at the start of the last
        /// window. For example, 20 frames with a window of 6 start at 14. When no frames are found
        /// it hides the indicator and returns false, so the animation does not start.
        /// </summary>
        private async Task<bool> startShowDisplayImages()
        {
            bool started = false;

            _numFileDisponibili = await getNumFileImmagini();
            _numeroImmaginiMassime = _numeroImmaginiMassimeImpostate;

            if (_numFileDisponibili != 0)
            {
                if (_numFileDisponibili >= _numeroImmaginiMassime)
                {
                    _contatoreIndiceFile = _numFileDisponibili - _numeroImmaginiMassime;
                }
                else
                {
                    _contatoreIndiceFile = 0;
                }

                started = true; //fa partire la visualizzazione delle immagini su Home
            }
            else
            {
                HideProgressMessaggeCaricamento();
            }

            return started;
        }

        /// <summary>
        /// Server forecasts have a fixed frame count, so the show always starts from the first
        /// frame and reports success.
        /// </summary>
        private bool startShowDisplayImagesPrevisioni()
        {
            _numFileDisponibili = AppSettings.NUM_FILE_PREVISIONI;
            _contatoreIndiceFile = 0;

            return true;
        }

        /// <summary>
        /// Downloads today's .txt index for the current prefix, has the view model parse the frame
        /// count from it and caches the bytes. If the download fails, the count comes from the
        /// cached copy when one exists; if nothing works the result is 0, which stops the show from
        /// starting.
        /// </summary>
        private async Task<int> getNumFileImmagini()
        {
            var cartellaGiorno = DateTime.Now.ToString("yyyyMMdd");

            var txtfilePrefix = _prefixImmaginiRadarScelto;

            if (_seVisualizzaFulmini)
            {
                // With lightning on, the first "FULMINI_".Length characters of the prefix are
                // removed, and the index file name is built from what remains.
                txtfilePrefix = _prefixImmaginiRadarScelto.Substring("FULMINI_".Length); //Taglio il Prefix di Ricerca Fulmini come ad esempio 'FULMINI_'
            }

            var txtfileUrl = "http://radar-images.example/radarimages/" + cartellaGiorno + "/" + txtfilePrefix + ".txt";

            var relativePathWithFileName = Path.Combine(cartellaGiorno, txtfilePrefix + ".txt");

            int counter = 0;

            try
            {
                var bytes = await new HttpClient().GetByteArrayAsync(new Uri(txtfileUrl));

                // Parsing comes before saving, so if the parse throws, the downloaded bytes are
                // not written to the cache.
                counter = await getCounterFromByteArray(bytes);

                await _viewModel.CallCreateDirectoryIfNotExists(relativePathWithFileName);

                await _viewModel.CallSaveNewFile(relativePathWithFileName, bytes);
            }
            catch (HttpRequestException ex)
            {
                // Network failure: after the alert, the count is read from the cached index of the
                // same day, if there is one.
                await DisplayAlert("Errore", "Controlla disponibilità di rete! " + ex.Message, "OK");

                try
                {
                    if (await _viewModel.CallFileExists(relativePathWithFileName))
                    {
                        counter = await getCounterFromByteArray(await _viewModel.CallGetByteArrayFromFile(relativePathWithFileName));
                    }
                }
                catch (Exception ex2)
                {
                    await DisplayAlert("Errore", ex2.Message, "OK");
                }
            }
            catch (Exception ex)
            {
                // Any other failure also hides the indicator, then falls back to the cached index
                // in the same way.
                await DisplayAlert("Errore", ex.Message, "OK");
                HideProgressMessaggeCaricamento();

                try
                {
                    if (await _viewModel.CallFileExists(relativePathWithFileName))
                    {
                        var bytes2 = await _viewModel.CallGetByteArrayFromFile(relativePathWithFileName);
                        counter = await getCounterFromByteArray(bytes2);
                    }
                }
                catch (Exception ex2)
                {
                    await DisplayAlert("Errore", ex2.Message, "OK");
                }
            }

            return counter;
        }

        public void HideProgressMessaggeCaricamento()
        {
            _viewModel.IsLoading = false;
        }

        public void ShowProgressMessaggeCaricamento()
        {
            _viewModel.IsLoading = true;
        }

        /// <summary>
        /// Adds a 35-point thumbnail for the frame just shown and makes it the only fully opaque
        /// one. It is called after the counter has advanced, so reaching _numFileDisponibili marks
        /// the last frame of the loop.
        /// </summary>
        private async Task addImgThumbnail(string fileNameOrigine, string baseDirectory, string relativePathWithFileName)
        {
            if (_allaProssimaResetta)
            {
                azzeraThumbnails();
            }

            // For example, with 20 frames, the thumbnail for frame 19 is added with the counter at
            // 20, which sets the flag; the next frame's call clears the strip before adding its
            // thumbnail.
            if (_contatoreIndiceFile >= _numFileDisponibili)
            {
                _allaProssimaResetta = true;
            }
            else
            {
                _allaProssimaResetta = false;
            }

            // Earlier thumbnails are dimmed so that full opacity always marks the frame being
            // shown; the tap handler relies on this.
            foreach (Image img in stackThumbnails.Children)
            {
                img.Opacity = 0.5;
            }

            // ClassId holds the frame file name, which the tap handler uses to tell thumbnails
            // apart. Source is the local cached path, and the tap handler reads it back as a
            // FileImageSource.
            var thumbnail = new Image
            {
                ClassId = fileNameOrigine,
                Source = Path.Combine(baseDirectory, relativePathWithFileName),
                HeightRequest = 35,
                WidthRequest = 35,
                IsOpaque = true,
                Opacity = 1,
            };

            // Attach tap gesture recognizer to an image:
            var tapGestureRecognizer = new TapGestureRecognizer();
            tapGestureRecognizer.Tapped += imgThumbnails_Tapped;
            thumbnail.GestureRecognizers.Add(tapGestureRecognizer);
            stackThumbnails.Children.Add(thumbnail);

            // Scrolls the strip so that the newest thumbnail is in view.
            await scrollThumbnails.ScrollToAsync(stackThumbnails, ScrollToPosition.End, true);
        }

        /// <summary>
        /// Acts as a pause and seek control. A tap while playing pauses and shows the tapped frame.
        /// A tap on the bright, current thumbnail while paused restarts the show. A tap on a dimmed
        /// thumbnail while paused shows that frame.
        /// </summary>
        private async void imgThumbnails_Tapped(object sender, EventArgs e)
        {
            var thumbnailClicked = (Image)sender;

            if (_animationStarted)
            {
                _animationStarted = false;
            }
            else if (thumbnailClicked.Opacity == 1)
            {
                // Restarting goes through initShow, which clears the strip and moves the counter
                // back to the start of the window.
                _animationStarted = await initShow();
                return;
            }

            thumbnailClicked.Opacity = 1;

            //de-selct gli altri thumbnails
            foreach (Image img in stackThumbnails.Children)
            {
                // Thumbnails are matched by file name, so only the tapped frame stays fully
                // opaque.
                if (thumbnailClicked.ClassId != img.ClassId) //Seleziono solo l'immagine Thumbnail cliccata, e lascio più 'opaca' le altre Thumbnails
                {
                    img.Opacity = 0.5;
                }
            }

            if (_sceltaSoloImmagini) //Scelta Solo Immagini
            {
                Device.OnPlatform(Android: () =>
                {
                    SetImageOnWebView("file:///" + ((FileImageSource)(thumbnailClicked.Source)).File);
                    return;
                }, iOS: () =>
                {
                    SetImageOnWebView(((FileImageSource)(thumbnailClicked.Source)).File);
                    return;
                }
                , WinPhone: () => { return; }
                );
            }
            else //Scelta Immagini Su Mappa
            {
                Device.OnPlatform(Android: () =>
                {
                    SetImageOnMapWebView("file:///" + ((FileImageSource)(thumbnailClicked.Source)).File);
                    return;
                }, iOS: () =>
                {
                    SetImageOnMapWebView(((FileImageSource)(thumbnailClicked.Source)).File);
                    return;
                }
                , WinPhone: () => { return; }
                );
            }
        }

        /// <summary>
        /// Downloads the day's GIF for the current prefix and hands the bytes and counter to
        /// subscribers of the "ShareGif" message. The GIF number is one less than the frame count,
        /// so 20 frames give prefix + "0019.gif". The finally block always resets the busy flags,
        /// so a failed download does not block later taps.
        /// </summary>
        private async void tbiShare_Clicked(object sender, EventArgs e)
        {
            if (_shareButtonIsJustClicked)
            {
                return;
            }

            // The permission check comes before the re-entry flag is set, so a denied permission
            // leaves nothing to reset.
            if (await controllaPermessoAccessoStorage() != PermissionStatus.Granted)
                return;

            try
            {
                _seShareActivityPresented = true;

                _shareButtonIsJustClicked = true;

                _viewModel.IsDownloading = true;
                _viewModel.LoadingMessage = "Caricamento...Attendere prego";

                var cartellaGiorno = DateTime.Now.ToString("yyyyMMdd");
                string countString = (_numFileDisponibili - 1).ToString("0000");
                string fileNameGif = _prefixGifRadarScelto + countString + ".gif";
                string gifDownloadUrl = "http://radar-images.example/radarimages/" + cartellaGiorno + "/" + fileNameGif;

                var client = new HttpClient();

                byte[] gifBytes = await client.GetByteArrayAsync(gifDownloadUrl);

                MessagingCenter.Send<GifInfo>(new GifInfo() { GifBytes = gifBytes, ProgressiveCounter = countString }, "ShareGif");
            }
            catch (HttpRequestException ex)
            {
                await DisplayAlert("Errore", "Controlla disponibilità di rete! " + ex.Message, "OK");
            }
            catch (Exception ex)
            {
                await DisplayAlert("Errore", ex.Message, "OK");
            }
            finally
            {
                _viewModel.IsDownloading = false;
                _shareButtonIsJustClicked = false;
            }
        }

        /// <summary>
        /// Checks storage permission and requests it if needed, first showing a rationale alert
        /// when the platform asks for one, and alerts if it is still refused. Any exception is
        /// reported and mapped to Unknown, which the caller treats as not granted.
        /// </summary>
        private async Task<PermissionStatus> controllaPermessoAccessoStorage()
        {
            try
            {
                var status = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Storage);

                if (status != PermissionStatus.Granted)
                {
                    if (await CrossPermissions.Current.ShouldShowRequestPermissionRationaleAsync(Permission.Storage))
                    {
                        await DisplayAlert("Archivio", "È necessario avere il permesso per accedere all'archivio interno.", "OK");
                    }

                    var results = await CrossPermissions.Current.RequestPermissionsAsync(new[] { Permission.Storage });
                    status = results[Permission.Storage];
                }

                if (status != PermissionStatus.Granted)
                {
                    await DisplayAlert("Archivio", "Impossibile eseguire l'operazione senza il permesso.", "OK");
                }

                return status;
            }
            catch (Exception ex)
            {
                await DisplayAlert("App Error", "Error: " + ex.Message, "OK");
                return PermissionStatus.Unknown;
            }
        }

        /// <summary>
        /// Places a pin at the device position on the map page. Image-only mode has no map, so it
        /// only shows a hint there.
        /// </summary>
        private async void tbiLocateMe_Clicked(object sender, EventArgs e)
        {

            if(_sceltaSoloImmagini)
            { 
                await DisplayAlert("Info", "Avviare la mappa per usare la localizzazione.", "OK");
                return;
            }

            string latitude = "";
            string longitude = "";

            // Uses the token copied in OnAppearing, which is set only after the first bindData has
            // completed.
            PosizioneGpsAcquisita posizioneGpsAcquisita = await _viewModel.OttieniPosizioneGps(cancellationToken);

            if (!posizioneGpsAcquisita.PosizioneGpsNonAcquisita)
            {
                // InvariantCulture keeps a dot as the decimal separator whatever the device
                // locale, so the numbers stay valid inside the script string.
                latitude = posizioneGpsAcquisita.Latitude.ToString(CultureInfo.InvariantCulture);
                longitude = posizioneGpsAcquisita.Longitude.ToString(CultureInfo.InvariantCulture);

                Device.OnPlatform(Android: () =>
                {
                    // Android uses the bundled asset URL for the pin icon and iOS a relative asset
                    // path, matching how each platform loads the page.
                    Android_InjectHtmlOrJsOnWebView_WithBaseUrl(wvMaps, "javascript:setPushpin('" + latitude + "', '" + longitude + "', 'file:///android_asset/poi_custom.png')");
                    return;
                }, iOS: () =>
                {
                    iOS_ExecJsOnWebView(wvMaps, "javascript:setPushpin('" + latitude + "', '" + longitude + "', 'Assets/poi_custom.png')");
                    return;
                }, WinPhone: () => { return; }
                );
            }
            else
            {
                switch (posizioneGpsAcquisita.PosizioneGpsNonAcquisitaMotivo)
                {
                    // A cancellation by the user needs no message, so that case ends silently.
                    case MotivoPosizioneGpsNonAcquisitaEnum.OperazioneInterrottaDallUtente:
                        break;
                    case MotivoPosizioneGpsNonAcquisitaEnum.GpsNonDisponibile:
                        await DisplayAlert("Geolocation error", "Segnale GPS non disponibile. Riprova più tardi.", "OK");
                        break;
                    case MotivoPosizioneGpsNonAcquisitaEnum.GpsNonAbilitato:
                        await DisplayAlert("Geolocation error", "Il GPS è disabilitato. Provare a riabilitarlo e in seguito riprovare.", "OK");
                        break;
                    case MotivoPosizioneGpsNonAcquisitaEnum.FixNonRaggiuntoPrimaDelTimeout:
                        await DisplayAlert("Geolocation error", "Richiesta di posizione fallita. Riprova più tardi.", "OK");
                        break;
                    case MotivoPosizioneGpsNonAcquisitaEnum.Unknown:
                        await DisplayAlert("Geolocation error", "Errore sconosciuto. Riprova più tardi.", "OK");
                        break;
                    default:
                        await DisplayAlert("Geolocation error", "Errore localizzazione. Riprova più tardi.", "OK");
                        break;
                }
            }
        }

        //Ridisegna da zero le Thumbnails sotto all'immagine satellitare/fulmini
        private void azzeraThumbnails()
        {
            stackThumbnails.Children.Clear();
        }

        /// <summary>
        /// Delegates parsing to the view model. It is used both for freshly downloaded index bytes
        /// and for cached copies.
        /// </summary>
        private async Task<int> getCounterFromByteArray(byte[] data)
        {
            return await _viewModel.CallGetCounterFromByteArray(data);
        }
    }
}
