// Stand-in for Xamarin.CommunityToolkit.Helpers.XCT: the toolkit's start-up call, with nothing to set up here.
using System;

namespace Xamarin.CommunityToolkit.Helpers
{
    public static class XCT
    {
        [Obsolete("Kept for the head's start-up call; nothing needs initialising.")]
        public static void Init()
        {
        }
    }
}
