/*
 * Builds the fixed catalogue of radar entries as FactoryItems, each tagged Radar with a geographic
 * RadarZone. It also defines the zone enum that forecast entries use as None.
 */
using System.Collections.Generic;

using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Ioc;

namespace Selvovia.MeteoRadar.Mobile.Models
{
    public static class RadarFactory
    {
        /// <summary>
        /// Returns a new list on every call, so favorite flags set on one result do not leak into
        /// another.
        /// </summary>
        public static List<FactoryItems> GetRadar()
        {
            // Eight entries in display order. The five North-East radars (Veneto, Friuli,
            // Trentino) are free and enabled. The North-West, Lazio-Abruzzo and Italia radars are
            // pro items, so IsItemEnabled is false for them. Regione stores the
            // TipoVisualizzazione member name as text, for example Friuli250 becomes "Friuli250".
            // Any entry added here should also get a case in UserSettings.MinutiToShow, or its
            // minute label falls back to "--".
            var listOfRadar = new List<FactoryItems>()
            {
                new FactoryItems{Descrizione="VENETO 128 KM", ImageFileName= "Veneto128Km.jpg", Informazioni="Radar di Teolo a 128 Km di raggio", Regione=UserSettings.TipoVisualizzazione.Veneto128.ToString(), IsProVersionItem=false, IsFavorite=false, RadarZone=RadarZoneEnum.ItaliaNordEst, ItemType = FactoryItems.ItemTypeEnum.Radar },
                new FactoryItems{Descrizione="VENETO 256 KM", ImageFileName= "Veneto250Km.jpg", Informazioni="Radar di Teolo a 256 Km di raggio", Regione=UserSettings.TipoVisualizzazione.Veneto256.ToString(), IsProVersionItem=false, IsFavorite=false,RadarZone=RadarZoneEnum.ItaliaNordEst, ItemType = FactoryItems.ItemTypeEnum.Radar},
                new FactoryItems{Descrizione="FRIULI 128 KM", ImageFileName= "Concordia128Km.jpg", Informazioni="Radar di Concordia a 128 Km di raggio", Regione=UserSettings.TipoVisualizzazione.Friuli128.ToString(), IsProVersionItem=false, IsFavorite=false, RadarZone=RadarZoneEnum.ItaliaNordEst, ItemType = FactoryItems.ItemTypeEnum.Radar},
                new FactoryItems{Descrizione="FRIULI 256 KM", ImageFileName= "Concordia250Km.jpg", Informazioni="Radar di Concordia a 256 Km di raggio", Regione=UserSettings.TipoVisualizzazione.Friuli250.ToString(), IsProVersionItem=false, IsFavorite=false, RadarZone=RadarZoneEnum.ItaliaNordEst, ItemType = FactoryItems.ItemTypeEnum.Radar},
                new FactoryItems{Descrizione="TRENTINO A.A.", ImageFileName= "TrentinoAA.jpg", Informazioni="Radar del Trentino Alto Adige", Regione=UserSettings.TipoVisualizzazione.Trentino.ToString(), IsProVersionItem=false, IsFavorite=false, RadarZone=RadarZoneEnum.ItaliaNordEst, ItemType = FactoryItems.ItemTypeEnum.Radar},
                new FactoryItems{Descrizione="ITALIA NORD OVEST", ImageFileName= "NordOvest.jpg", Informazioni="Radar del NordOvest dell'Italia", Regione=UserSettings.TipoVisualizzazione.NordOvestItalia.ToString(), IsProVersionItem=true, IsFavorite=false, RadarZone=RadarZoneEnum.ItaliaNordOvest, ItemType = FactoryItems.ItemTypeEnum.Radar},
                new FactoryItems{Descrizione="LAZIO-ABRUZZO", ImageFileName= "LazioAbruzzo.jpg", Informazioni="Radar del Lazio e Abruzzo", Regione=UserSettings.TipoVisualizzazione.CentroItalia.ToString(), IsProVersionItem=true, IsFavorite=false, RadarZone=RadarZoneEnum.ItaliaCentro, ItemType = FactoryItems.ItemTypeEnum.Radar},
                new FactoryItems{Descrizione="ITALIA", ImageFileName= "Italia.jpg", Informazioni="Radar dell'Italia", Regione=UserSettings.TipoVisualizzazione.Italia.ToString(), IsProVersionItem=true, IsFavorite=false, RadarZone=RadarZoneEnum.Italia, ItemType = FactoryItems.ItemTypeEnum.Radar}
            };

            return listOfRadar;
        }

        /// <summary>
        /// Groups radars by area. None marks items with no radar area, which is what every forecast
        /// entry in PrevisioniFactory uses.
        /// </summary>
        public enum RadarZoneEnum
        {
            ItaliaNordEst, ItaliaNordOvest, ItaliaCentro, Italia, None
        }
    }
}
