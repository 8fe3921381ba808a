/*
 * Sets up the SimpleIoc container behind CommonServiceLocator and hands out registered services
 * and view models. The constructor registers the session and navigation services and the four view
 * models once. Later lookups resolve them from the container, which fills the
 * [PreferredConstructor] parameters.
 */
namespace Selvovia.MeteoRadar.Mobile.ViewModels
{
    using GalaSoft.MvvmLight.Ioc;
    using CommonServiceLocator;
    using System;
    using Services;
    using DataAccess;

    public class ViewModelLocator
    {
        public ViewModelLocator()
        {
            // Inizializzo il service locator(classe di GalaSoft).
            ServiceLocator.SetLocatorProvider(() => SimpleIoc.Default);

            // SessionService marks that registration already ran, so building the locator again
            // only resets the provider.
            if (SimpleIoc.Default.IsRegistered<SessionService>())
            {
                return;
            }

            //Init
            SimpleIoc.Default.Register<SessionService>();
            SimpleIoc.Default.Register<NavigationService>();

            //ViewModels
            SimpleIoc.Default.Register<MenuViewModel>();
            SimpleIoc.Default.Register<RadarSelectViewModel>();
            SimpleIoc.Default.Register<FavoritesViewModel>();
            SimpleIoc.Default.Register<RadarViewModel>();
        }

        public SessionService Session
        {
            get { return ServiceLocator.Current.GetInstance<SessionService>(); }
        }

        public NavigationService NavigationService
        {
            get { return ServiceLocator.Current.GetInstance<NavigationService>(); }
        }

        /// <summary>
        /// Injects via container.
        /// </summary>
        public T GetViewModel<T>() where T : new()
        {
            // With no provider set, a plain new T() is returned with no injected services.
            if (!ServiceLocator.IsLocationProviderSet)
                return new T();

            try
            {
                return ServiceLocator.Current.GetInstance<T>();
            }
            catch(Exception e)
            {
                throw e;
            }
        }
    }
}
