/*
 * Holds the compile-time settings of the mobile radar app. These are a feature flag, slide-show
 * counts and timings, file-name prefixes that tell the radar, lightning and forecast image and GIF
 * families apart, download URL templates, and the corner coordinates of each map area. Every
 * member is a const, so nothing here is computed or shared at run time. The C# compiler copies
 * each value into the code that reads it, so any assembly using these must be rebuilt after a
 * value changes. Coordinates are kept as strings that callers must parse.
 */
using System;

namespace Selvovia.MeteoRadar.Mobile
{
    using System;

    /// <summary>
    /// Has no instance state; every member is read through the type name, as in
    /// AppSettings.NUM_FILE_TO_SHOW.
    /// </summary>
    public class AppSettings
    {
        /// <summary>
        /// As a const false, any test against this flag is settled at compile time, and the
        /// compiler may flag the branch taken only when it is true as unreachable code.
        /// </summary>
        public const bool VERSIONE_PRO = false;

        public const int NUM_FILE_TO_SHOW = 5;
        /// <summary>
        /// The three intervals share one unit, so their ratios hold whatever that unit is: the slow
        /// one is 1.5 times the normal 1000, and the very slow one is 30 times it.
        /// </summary>
        public const int TIMER_INTERVAL_SLIDE_SHOW = 1000;
        public const int TIMER_INTERVAL_SLIDE_SHOW_LENTO = 1500;
        public const int TIMER_INTERVAL_SLIDE_SHOW_LENTISSIMO = 30000;

        // radar previsioni precipitazioni
        public const String PREFIX_IMMAGINI_RADAR_PREV_NORD_ITALIA_3H = "PREV_3H_";
        /// <summary>
        /// Each GIF prefix is its image prefix with "GIF_" appended, so a StartsWith test on
        /// "PREV_3H_" also matches names beginning "PREV_3H_GIF_". Telling the two apart needs the
        /// longer prefix checked first.
        /// </summary>
        public const String PREFIX_GIF_RADAR_PREV_NORD_ITALIA_3H = "PREV_3H_GIF_";
        public const String PREFIX_IMMAGINI_RADAR_PREV_VENETO = "PREV_GRAF_VENETO_";
        public const String PREFIX_GIF_RADAR_PREV_VENETO = "PREV_GRAF_VENETO_GIF_";

        /// <summary>
        /// The values use 128 and 256 even where the constant name says 250; the value, not the
        /// name, is what file names carry.
        /// </summary>
        public const String PREFIX_IMMAGINI_RADAR_VENETO_128 = "T128_";
        public const String PREFIX_IMMAGINI_RADAR_VENETO_250 = "T256_";
        public const String PREFIX_IMMAGINI_RADAR_FRIULI_128 = "C128_";
        public const String PREFIX_IMMAGINI_RADAR_FRIULI_250 = "C256_";
        public const String PREFIX_IMMAGINI_RADAR_ITALIA = "ITALIA_";
        public const String PREFIX_IMMAGINI_RADAR_TRENTINO = "TRENTINO_";
        public const String PREFIX_IMMAGINI_RADAR_NORDOVEST_ITALIA = "NORDOVEST_";
        public const String PREFIX_IMMAGINI_RADAR_CENTRO = "CENTRO_";

        /// <summary>
        /// Lightning prefixes put "FULMINI_" in front of the plain radar prefix, so
        /// "FULMINI_T128_x" does not start with "T128_" but does contain it. Prefix matching keeps
        /// the two families apart, while substring matching would mix them.
        /// </summary>
        public const String PREFIX_IMMAGINI_RADAR_VENETO_128_FULMINI = "FULMINI_T128_";
        public const String PREFIX_IMMAGINI_RADAR_VENETO_250_FULMINI = "FULMINI_T256_";
        public const String PREFIX_IMMAGINI_RADAR_FRIULI_128_FULMINI = "FULMINI_C128_";
        public const String PREFIX_IMMAGINI_RADAR_FRIULI_250_FULMINI = "FULMINI_C256_";
        public const String PREFIX_IMMAGINI_RADAR_ITALIA_FULMINI = "FULMINI_ITALIA_";
        public const String PREFIX_IMMAGINI_RADAR_TRENTINO_FULMINI = "FULMINI_TRENTINO_";
        public const String PREFIX_IMMAGINI_RADAR_NORDOVEST_ITALIA_FULMINI = "FULMINI_NORDOVEST_";
        public const String PREFIX_IMMAGINI_RADAR_CENTRO_FULMINI = "FULMINI_CENTRO_";

        /// <summary>
        /// Each of these begins with the matching image prefix above ("T128_GIF_" with "T128_"), so
        /// the longer-first rule for GIF prefixes applies here too.
        /// </summary>
        public const String PREFIX_GIF_RADAR_VENETO_128 = "T128_GIF_";
        public const String PREFIX_GIF_RADAR_VENETO_250 = "T256_GIF_";
        public const String PREFIX_GIF_RADAR_FRIULI_128 = "C128_GIF_";
        public const String PREFIX_GIF_RADAR_FRIULI_250 = "C256_GIF_";
        public const String PREFIX_GIF_RADAR_ITALIA = "ITALIA_GIF_";
        public const String PREFIX_GIF_RADAR_TRENTINO = "TRENTINO_GIF_";
        public const String PREFIX_GIF_RADAR_NORDOVEST = "NORDOVEST_GIF_";
        public const String PREFIX_GIF_RADAR_CENTRO = "CENTRO_GIF_";

        //dei fulmini
        public const String PREFIX_GIF_RADAR_VENETO_128_FULMINI = "FULMINI_T128_GIF_";
        /// <summary>
        /// Lightning GIF prefixes combine both rules: "FULMINI_T256_GIF_" starts with
        /// "FULMINI_T256_", which is itself a lightning image prefix, so it must be tested before
        /// that one.
        /// </summary>
        public const String PREFIX_GIF_RADAR_VENETO_250_FULMINI = "FULMINI_T256_GIF_";
        public const String PREFIX_GIF_RADAR_FRIULI_128_FULMINI = "FULMINI_C128_GIF_";
        public const String PREFIX_GIF_RADAR_FRIULI_250_FULMINI = "FULMINI_C256_GIF_";
        public const String PREFIX_GIF_RADAR_ITALIA_FULMINI = "FULMINI_ITALIA_GIF_";
        public const String PREFIX_GIF_RADAR_TRENTINO_FULMINI = "FULMINI_TRENTINO_GIF_";
        public const String PREFIX_GIF_RADAR_NORDOVEST_ITALIA_FULMINI = "FULMINI_NORDOVEST_GIF_";
        public const String PREFIX_GIF_RADAR_CENTRO_FULMINI = "FULMINI_CENTRO_GIF_";

        //URL per il download dal server
        public const String URL_SELVOVIA_SERVER_FOR_DOWNLOAD_iOS = "http://radarserver.example/radarimages/";

        //URL per il download da server meteonetwork
        //previsioni piogge
        public const String URL_PREVISIONI_NORD_ITALIA_SERVER_FOR_DOWNLOAD =
            "http://www.meteonetwork.it/models/malawi/wrf/output/cmcc/wrf_nord_prec3h.{0}.png";
        /// <summary>
        /// Like the templates around it, this holds one {0} placeholder for String.Format.
        /// Formatting it with 5 puts "5" between "prec3h." and ".png", and a template with no
        /// argument supplied throws FormatException.
        /// </summary>
        public const String URL_PREVISIONI_SUD_ITALIA_SERVER_FOR_DOWNLOAD =
            "http://www.meteonetwork.it/models/malawi/wrf/output/cmcc/wrf_sud_prec3h.{0}.png";
        public const String URL_PREVISIONI_ITALIA_SERVER_FOR_DOWNLOAD =
            "http://www.meteonetwork.it/models/malawi/wrf/output/cmcc/wrf_italia_prec3h.{0}.png";

        //previsioni neve
        public const String URL_PREVISIONI_NORD_ITALIA_NEVE_SERVER_FOR_DOWNLOAD =
          "http://www.meteonetwork.it/models/malawi/wrf/output/cmcc/wrf_nord_snow3h.{0}.png";
        public const String URL_PREVISIONI_CENTRO_ITALIA_NEVE_SERVER_FOR_DOWNLOAD =
         "http://www.meteonetwork.it/models/malawi/wrf/output/cmcc/wrf_centro_snow3h.{0}.png";

        //previsioni tipo_precipitazioi
        public const String URL_PREVISIONI_NORD_ITALIA_TIPO_PRECIPITAZIONI_SERVER_FOR_DOWNLOAD =
            "http://www.meteonetwork.it/models/malawi/wrf/output/cmcc/wrf_nord_prectype.{0}.png";


        /// <summary>
        /// These counts are consts, so a change in how many forecast files are wanted needs a
        /// rebuild. The precipitation-type count, 72, is three times this one.
        /// </summary>
        public const int NUM_FILE_PREVISIONI = 24;
        public const int NUM_FILE_PREVISIONI_TIPO_PRECIPITAZIONI = 72;

        /// <summary>
        /// Each map area is bounded by four strings: the latitude and longitude of its ne and sw
        /// corners, as the names give. They use a dot as decimal separator, so parsing them under a
        /// culture that uses a comma, such as Italian, needs CultureInfo.InvariantCulture or the
        /// number is misread.
        /// </summary>
        public const String RADAR_VENETO_128_neLat = "46.6638669705068";
        public const String RADAR_VENETO_128_neLong = "10.1037353515625";
        public const String RADAR_VENETO_128_swLat = "43.9328628581057";
        public const String RADAR_VENETO_128_swLong = "13.2508178710938";

        public const String RADAR_VENETO_256_neLat = "47.934111764316846";
        public const String RADAR_VENETO_256_neLong = "8.43427488531149";
        public const String RADAR_VENETO_256_swLat = "42.582764495267";
        public const String RADAR_VENETO_256_swLong = "14.8355957031778";

        public const String RADAR_ITALIA_neLat = "47.62486887953294";
        public const String RADAR_ITALIA_neLong = "5.0896130792025707";
        public const String RADAR_ITALIA_swLat = "35.698961112374391";
        public const String RADAR_ITALIA_swLong = "20.065087890625012";

        public const String RADAR_FRIULI_128_neLat = "47.024559907185";
        public const String RADAR_FRIULI_128_neLong = "11.076025390625";
        public const String RADAR_FRIULI_128_swLat = "44.2583306447184";
        public const String RADAR_FRIULI_128_swLong = "14.473046875";

        public const String RADAR_FRIULI_256_neLat = "48.2130610746389";
        public const String RADAR_FRIULI_256_neLong = "9.69724121093748";
        public const String RADAR_FRIULI_256_swLat = "43.0220687533803";
        public const String RADAR_FRIULI_256_swLong = "15.8408447265625";

        public const String RADAR_NORD_OVEST_ITALIA_neLat = "46.59974181917824";
        public const String RADAR_NORD_OVEST_ITALIA_neLong = "6.222814941406232";
        public const String RADAR_NORD_OVEST_ITALIA_swLat = "43.65132936428173";
        public const String RADAR_NORD_OVEST_ITALIA_swLong = "10.075769042968762";

        public const String RADAR_TRENTINO_neLat = "47.607375812456155";
        public const String RADAR_TRENTINO_neLong = "9.67526855468748";
        public const String RADAR_TRENTINO_swLat = "45.278123515452144";
        public const String RADAR_TRENTINO_swLong = "12.693261718750012";

        public const String RADAR_CENTRO_neLat = "43.120341964552047";
        public const String RADAR_CENTRO_neLong = "11.724218749999981";
        public const String RADAR_CENTRO_swLat = "40.9771503547007";
        public const String RADAR_CENTRO_swLong = "14.648828125000012";

        //radar echo 3h
        public const String RADAR_ECHO_3H_neLat = "47.614782350820462";
        public const String RADAR_ECHO_3H_neLong = "7.1429199218749817";
        public const String RADAR_ECHO_3H_swLat = "42.079216327915731";
        public const String RADAR_ECHO_3H_swLong = "16.37368286752";

        //radar previsioni nord italia
        public const String RADAR_ITALIA_NORD_PREV_neLat = "47.923082765864";
        public const String RADAR_ITALIA_NORD_PREV_neLong = "5.9399225604175587";
        public const String RADAR_ITALIA_NORD_PREV_swLat = "42.6595649178811";
        public const String RADAR_ITALIA_NORD_PREV_swLong = "14.440087890625";

        //radar previsioni meteno veneto
        public const String RADAR_VENETO_PREV_neLat = "46.70720266909206";
        public const String RADAR_VENETO_PREV_neLong = "10.27402343749998";
        public const String RADAR_VENETO_PREV_swLat = "44.72463717520521";
        public const String RADAR_VENETO_PREV_swLong = "13.352441406250012";

        //radar previsioni meteno italia
        public const String RADAR_ITALIA_PREV_neLat = "49.2779383188848";
        public const String RADAR_ITALIA_PREV_neLong = "2.49570312499998";
        public const String RADAR_ITALIA_PREV_swLat = "34.1315290734371";
        public const String RADAR_ITALIA_PREV_swLong = "22.130517578125";

        //radar previsioni nord italia NEVE
        public const String RADAR_NORD_ITALIA_NEVE_PREV_neLat = "47.90104579472311";
        public const String RADAR_NORD_ITALIA_NEVE_PREV_neLong = "5.939770304525305";
        public const String RADAR_NORD_ITALIA_NEVE_PREV_swLat = "42.718112025925315";
        public const String RADAR_NORD_ITALIA_NEVE_PREV_swLong = "14.453820800781303";

        //radar previsioni centro italia NEVE
        public const String RADAR_CENTRO_ITALIA_NEVE_PREV_neLat = "45.10775441004249";
        public const String RADAR_CENTRO_ITALIA_NEVE_PREV_neLong = "9.23032226562498";
        public const String RADAR_CENTRO_ITALIA_NEVE_PREV_swLat = "40.54026017612812";
        /// <summary>
        /// Any new map area needs the same four corner strings in the same dot-decimal form, so
        /// shared parsing code handles it like the others.
        /// </summary>
        public const String RADAR_CENTRO_ITALIA_NEVE_PREV_swLong = "15.714501953125012";

    }
}
