/*
 * XAML markup extension that replaces its Text key with the matching entry from the embedded
 * Strings resources, in the culture reported by the ILocalize service. Each instance reads the
 * culture once, when its constructor resolves that service from the Prism container. The container
 * must therefore be ready before any XAML that uses this extension is loaded.
 */
using Prism.Ioc;
using DradaLio.Services;
using System;
using System.Globalization;
using System.Reflection;
using System.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DradaLio.Extensions
{
    [ContentProperty("Text")]
    public class TranslateExtension : IMarkupExtension
    {
        const string _resourceId = "DradaLio.Resources.Strings";

        /// <summary>
        /// A single ResourceManager is shared by every instance and is built on the first lookup.
        /// </summary>
        static readonly Lazy<ResourceManager> _resources = new Lazy<ResourceManager>(
            () => new ResourceManager(_resourceId, typeof(TranslateExtension).GetTypeInfo().Assembly));

        readonly CultureInfo _cultureInfo;

        public TranslateExtension()
        {
            var localize = Prism.PrismApplicationBase.Current.Container.Resolve<ILocalize>();
            _cultureInfo = localize.GetCurrentCulture();
        }

        public string Text { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            if (Text == null)
                return string.Empty;

            string translation = _resources.Value.GetString(Text, _cultureInfo);

            // A key with no resource entry shows the key itself, so Text "Welcome" with no entry
            // displays "Welcome".
            if (translation == null)
                translation = Text;
            
            return translation;
        }
    }
}
