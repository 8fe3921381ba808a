/*
 * Lists the visualization types and turns an image count into the minutes of data it covers, based
 * on each type's interval between frames.
 */
using GalaSoft.MvvmLight.Ioc;

namespace Selvovia.MeteoRadar.Mobile.Models
{
    public static class UserSettings
    {
        /// <summary>
        /// The member names double as the Regione strings that the factories store through
        /// ToString.
        /// </summary>
        public enum TipoVisualizzazione
        {
            Veneto128, Veneto256, Trentino, Friuli128, Friuli250, NordOvestItalia, Italia, PrevisioniNordItalia, PrevisioniSudItalia, PrevisioniNordItalia3H, PrevisioniItalia, CentroItalia,
            PrevisioniVeneto, PrevisioniNeveNordItalia, PrevisioniNeveCentroItalia
        }

        /// <summary>
        /// Returns the count times the per-frame interval as text, for example 6 images of
        /// Veneto128 give "60", of Italia "90", and of PrevisioniNordItalia3H "180". Zero images
        /// give "0". Every other forecast type returns "--".
        /// </summary>
        public static string MinutiToShow(int nrImmagini, TipoVisualizzazione tipoVisualizzazione)
        {
            switch (tipoVisualizzazione)
            {
                case TipoVisualizzazione.Veneto128:
                case TipoVisualizzazione.Veneto256:
                case TipoVisualizzazione.Trentino:
                case TipoVisualizzazione.Friuli128:
                case TipoVisualizzazione.Friuli250:
                case TipoVisualizzazione.NordOvestItalia:
                    return (nrImmagini * 10).ToString();
                case TipoVisualizzazione.Italia:
                case TipoVisualizzazione.CentroItalia:
                    return (nrImmagini * 15).ToString();
                case TipoVisualizzazione.PrevisioniNordItalia3H:
                    return (nrImmagini * 30).ToString();
                default:
                    return "--";
            }
        }
    }
}
