/*
 * An empty class with only a parameterless constructor and no state.
 */
namespace Selvovia.MeteoRadar.Mobile.Services
{
    public class WebApiProxy
    {
        public WebApiProxy()
        {
        }
    }
}
