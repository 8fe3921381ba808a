/*
 * Builds the fixed catalogue of forecast entries as FactoryItems, each tagged as Previsioni with
 * RadarZone None.
 */
using System.Collections.Generic;

namespace Selvovia.MeteoRadar.Mobile.Models
{
    public static class PrevisioniFactory
    {
        /// <summary>
        /// Each call returns a new list of new items, so a caller that flips IsFavorite on one list
        /// does not affect lists returned by other calls.
        /// </summary>
        public static List<FactoryItems> GetRadarPrevisioni()
        {
            // Six entries in display order. Regione holds the TipoVisualizzazione member name as
            // text, for example "PrevisioniVeneto", which is how an item maps back to its
            // visualization type. Veneto and snow Centro Italia are free (IsProVersionItem false,
            // so IsItemEnabled true); the other four are pro items and come out disabled.
            // UserSettings.MinutiToShow gives a minute count only for PrevisioniNordItalia3H among
            // these and "--" for the rest.
            var listOfRadar = new List<FactoryItems>()
            {
                new FactoryItems{Descrizione="PREV. VENETO", ImageFileName= "PrevVeneto.png", Informazioni="Previsioni grafiche Veneto", Regione=UserSettings.TipoVisualizzazione.PrevisioniVeneto.ToString(), IsProVersionItem=false, IsFavorite=false,  ItemType = FactoryItems.ItemTypeEnum.Previsioni, RadarZone=RadarFactory.RadarZoneEnum.None},

                new FactoryItems{Descrizione="PREV 3H NORD ITALIA", ImageFileName= "Prev3h.jpg", Informazioni="Echo del radar Nord Italia nelle prossime 3H", Regione=UserSettings.TipoVisualizzazione.PrevisioniNordItalia3H.ToString(), IsProVersionItem=true, IsFavorite=false, ItemType = FactoryItems.ItemTypeEnum.Previsioni, RadarZone=RadarFactory.RadarZoneEnum.None},
                new FactoryItems{Descrizione="PREV 72H NORD ITALIA", ImageFileName= "PrevNordItalia48h.png", Informazioni="Previsione Nord Italia nelle prossime 72H", Regione=UserSettings.TipoVisualizzazione.PrevisioniNordItalia.ToString(), IsProVersionItem=true, IsFavorite=false, ItemType = FactoryItems.ItemTypeEnum.Previsioni, RadarZone=RadarFactory.RadarZoneEnum.None},
                new FactoryItems{Descrizione="PREV 72H ITALIA", ImageFileName= "PrevItalia48h.png", Informazioni="Previsione Italia nelle prossime 72H", Regione=UserSettings.TipoVisualizzazione.PrevisioniItalia.ToString(), IsProVersionItem=true, IsFavorite=false, ItemType = FactoryItems.ItemTypeEnum.Previsioni, RadarZone=RadarFactory.RadarZoneEnum.None},
                new FactoryItems{Descrizione="PREV NEVE NORD ITALIA", ImageFileName= "snowNord.png", Informazioni="Previsione neve Nord Italia nelle prossime 72H", Regione=UserSettings.TipoVisualizzazione.PrevisioniNeveNordItalia.ToString(), IsProVersionItem=true, IsFavorite=false, ItemType = FactoryItems.ItemTypeEnum.Previsioni, RadarZone=RadarFactory.RadarZoneEnum.None},
                new FactoryItems{Descrizione="PREV NEVE CENTRO ITALIA", ImageFileName= "snowCentro.png", Informazioni="Previsione neve Centro Italia nelle prossime 72H", Regione=UserSettings.TipoVisualizzazione.PrevisioniNeveCentroItalia.ToString(), IsProVersionItem=false, IsFavorite=false, ItemType = FactoryItems.ItemTypeEnum.Previsioni, RadarZone=RadarFactory.RadarZoneEnum.None},
            };

            return listOfRadar;
        }
    }
}
