/*
 * An empty class with only a parameterless constructor and no state.
 */
using GalaSoft.MvvmLight.Ioc;

namespace Selvovia.MeteoRadar.Mobile.Services
{
    public class WebApiWrapper
    {
        public WebApiWrapper()
        {
        }
    }
}
