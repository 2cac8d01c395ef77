using System.IO;

namespace DradaLio.Services
{
    /// <summary>
    /// Provides a <see cref="Stream"/> of the configuration file, to be parsed by a <see cref="Prism.Plugin.Configuration.Sources.IConfigurationSource"/>.
    /// </summary>
    public interface IConfigurationFileProvider
    {
        /// <summary>
        /// The caller owns the returned stream and should dispose it after parsing.
        /// </summary>
        Stream GetConfigurationStream();
    }
}
