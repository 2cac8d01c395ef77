/*
 * Supplies the app's JSON settings to shared code by opening the appsettings.json asset bundled in
 * the Android package and returning its stream.
 */
using Android.App;
using DradaLio.Services;
using System;
using System.IO;

namespace DradaLio.Droid
{
    public class ConfigurationFileProvider : IConfigurationFileProvider
    {
        #region IMPLEMENT INTERFACE MEMBERS

        /// <summary>
        /// get configuration file as stream
        /// </summary>
        /// <returns>configuration stream</returns>
        public Stream GetConfigurationStream()
        {
           
            try
            {
                // The stream is returned open, so the caller owns it and must dispose it.
                Stream stream = Application.Context.Assets.Open("appsettings.json");

                return stream;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }



        #endregion
    }
}
