/*
 * Carries the result of a GPS request: latitude and longitude on success, or a flag, reason and
 * exception when no fix was obtained.
 */
using System;

namespace Selvovia.MeteoRadar.Mobile.Models
{
    public class PosizioneGpsAcquisita
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public bool PosizioneGpsNonAcquisita { get; set; } = false;
        public MotivoPosizioneGpsNonAcquisitaEnum PosizioneGpsNonAcquisitaMotivo { get; set; }
        public Exception PosizioneGpsNonAcquisitaException { get; set; }
    }
}
