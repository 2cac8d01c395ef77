/*
 * Works out the bottom status bar's visibility, colour resource keys and text from an error flag
 * and the current connectivity. Each method reads Connectivity.NetworkAccess on its own, so calls
 * made while connectivity changes can disagree.
 */
using System;
using Xamarin.Essentials;
using DradaLio.Resources;
using System.Resources;

namespace DradaLio.Functions
{
    public class OfflineOrErrorBottomBar
    {
        public bool ShowOfflineOrStatusBar(string msg, bool isError)
        {
            NetworkAccess networkAccess = Connectivity.NetworkAccess;

            // Only full internet access with no error hides the bar. Local, ConstrainedInternet,
            // None and Unknown all count as offline.
            if (isError || networkAccess != NetworkAccess.Internet)
                return true; 

            return false; 
        }

        public string StatusBarTextColor(string msg, bool isError)
        {
            // Returns the name of a resource key, not a colour value.
            string colorResource = "INFO-TEXTCOLOR";

            if (isError)
                colorResource = "ERROR-TEXTCOLOR";

            return colorResource;
        }

        public string StatusBarBackgroundColor(string msg, bool isError)
        {
            string colorResource = "INFO-BACKGROUND";

            if (isError)
                colorResource = "ERROR-BACKGROUND";

            return colorResource;
        }

        public string StatusBarText(string msg, bool isError)
        {
            NetworkAccess networkAccess = Connectivity.NetworkAccess;

            string statusText = string.Empty; 

            // A message that is empty or only whitespace falls back to the generic error text.
            if (string.IsNullOrEmpty(msg.Trim()))
            {
                statusText = Strings.Error;
            }
            else
            {
                statusText = msg.Trim(); 
            }

            // For example, the message " Saved " while offline gives "Saved", a space, and then
            // the offline text.
            if (networkAccess != NetworkAccess.Internet)
            {
                statusText = statusText + " " +  Strings.Offline;
            }

            return statusText;
        }
    }
}
