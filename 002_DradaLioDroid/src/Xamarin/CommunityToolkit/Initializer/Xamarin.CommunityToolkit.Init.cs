/*
 * Wraps the obsolete XCT.Init call and suppresses its warning, so the Community Toolkit gets
 * initialised.
 */
using Xamarin.CommunityToolkit.Helpers;

namespace Xamarin.CommunityToolkit.Initializer
{
    internal sealed class XCTInitCaller
    {
        public void CallInit()
        {
#pragma warning disable CS0618 // Type or member is obsolete
            XCT.Init();
#pragma warning restore CS0618 // Type or member is obsolete
        }
    }
}
