/*
 * Reasons a position fix can fail, numbered explicitly from Unknown = 0, the value of an unset
 * field.
 */
using Plugin.Geolocator.Abstractions;
using System;

namespace Selvovia.MeteoRadar.Mobile.Models
{
    public enum MotivoPosizioneGpsNonAcquisitaEnum
    {
        Unknown = 0,
        Exception =1,
        FixNonRaggiuntoPrimaDelTimeout = 2,
        GpsNonDisponibile =3,
        GpsNonAbilitato = 4,
        OperazioneInterrottaDallUtente = 5,
    }
}
