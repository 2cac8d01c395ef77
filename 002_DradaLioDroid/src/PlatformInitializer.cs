/*
 * Registers the Android implementations of shared service interfaces with the Prism container.
 * Configuration and localization each share one instance, while messaging gets a new instance on
 * every resolve.
 */
using DradaLio.Droid.Services;
using DradaLio.Services;
using Prism.Ioc;

namespace DradaLio.Droid
{
    public class PlatformInitializer : Prism.IPlatformInitializer
    {
        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            containerRegistry.RegisterSingleton<IConfigurationFileProvider, ConfigurationFileProvider>();

            containerRegistry.RegisterSingleton<ILocalize, Localize>();

            containerRegistry.Register<IAppMessaging, AndroidAppMessagingService>();
        }
    }
}
