/*
 * Loads the app's settings once, at construction: the configuration stream is read to its end and
 * Json.NET copies each matching JSON key onto the property of the same name.
 */
using System.IO;

using Newtonsoft.Json;

namespace DradaLio.Services
{
    /// <summary>
    /// Settings read once from the app's configuration file, a JSON object whose keys are the
    /// member names of <see cref="IApplicationSettings"/>.
    /// </summary>
    public class ApplicationSettings : IApplicationSettings
    {
        /// <summary>
        /// Keys absent from the file leave their property null. The reader owns the stream, so
        /// disposing it at the end of the using block also closes the configuration stream.
        /// </summary>
        public ApplicationSettings(IConfigurationFileProvider configurationFileProvider)
        {
            using (var reader = new StreamReader(configurationFileProvider.GetConfigurationStream()))
            {
                JsonConvert.PopulateObject(reader.ReadToEnd(), this);
            }
        }

        /// <summary>
        /// Json.NET does not set a private setter unless the property carries [JsonProperty].
        /// Without the attribute, the key would be ignored and the property would stay null.
        /// </summary>
        [JsonProperty]
        public string ApiBaseUrl { get; private set; }

        [JsonProperty]
        public string OrderingSiteLoginUrl { get; private set; }

        [JsonProperty]
        public string AppCenterKeyForIOS { get; private set; }

        [JsonProperty]
        public string AppCenterKeyForAndroid { get; private set; }

        [JsonProperty]
        public string AppCenterLogLevel { get; private set; }

        [JsonProperty]
        public string NotificationHubConnectionString { get; private set; }

        [JsonProperty]
        public string NotificationHubName { get; private set; }
    }
}
