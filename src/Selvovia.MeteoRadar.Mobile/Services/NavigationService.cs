/*
 * Relays page-display requests to a single listener. A caller asks for a page through
 * RichiediVisualizzazionePaginaNelDetail, and that request reaches the handler most recently
 * subscribed to the event.
 */
using Xamarin.Forms;
using static Selvovia.MeteoRadar.Mobile.Views.MenuPage;

namespace Selvovia.MeteoRadar.Mobile.Services
{
    public class NavigationService
    {
        public event System.Action<AppPageEnum> RichiediVisualizzazionePaginaNelDetailEvent
        {
            // Subscribing first removes every existing handler and then adds the new one, so
            // repeated subscriptions replace each other rather than pile up.
            add
            {
                if (_richiediVisualizzazionePaginaNelDetailEvent != null)
                {
                    foreach (System.Delegate handler in _richiediVisualizzazionePaginaNelDetailEvent.GetInvocationList())
                    {
                        _richiediVisualizzazionePaginaNelDetailEvent -= (System.Action<AppPageEnum>)handler;
                    }
                }
                _richiediVisualizzazionePaginaNelDetailEvent += value;
            }
            remove
            {
                _richiediVisualizzazionePaginaNelDetailEvent -= value;
            }
        }
        private System.Action<AppPageEnum> _richiediVisualizzazionePaginaNelDetailEvent;

        /// <summary>
        /// With no subscriber the null-conditional call does nothing, so a request made before
        /// anyone subscribes is silently dropped.
        /// </summary>
        private void notifyRichiediVisualizzazionePaginaNelDetail(AppPageEnum menuItem)
        {
            _richiediVisualizzazionePaginaNelDetailEvent?.Invoke(menuItem);
        }

        public void RichiediVisualizzazionePaginaNelDetail(AppPageEnum menuItem)
        {
            this.notifyRichiediVisualizzazionePaginaNelDetail(menuItem);
        }
    }
}
