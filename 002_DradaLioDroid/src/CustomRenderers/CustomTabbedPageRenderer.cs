/*
 * Extends the AppCompat tabbed page renderer in two ways: it finds the bottom navigation bar in
 * the native view tree so its fonts can be adjusted, and it empties a tab's navigation stack when
 * that tab is tapped again.
 */
using System;
using DradaLio.Droid;
using Google.Android.Material.BottomNavigation;
using Google.Android.Material.Tabs;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using TabbedPageRenderer = Xamarin.Forms.Platform.Android.AppCompat.TabbedPageRenderer;

namespace DradaLio.Droid.CustomRenderers
{
    public partial class CustomTabbedPageRenderer : TabbedPageRenderer, TabLayout.IOnTabSelectedListener
    {
        BottomNavigationView _bottomNavigationView;
        TabbedPage _page;

        public CustomTabbedPageRenderer(Android.Content.Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<TabbedPage> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement != null)
            {
                // Relies on the base renderer's layout, which has a RelativeLayout as first child
                // and the BottomNavigationView as that layout's second child. If the layout
                // differs, the casts give null and font setup is skipped.
                var relativeLayout = (GetChildAt(0) as Android.Widget.RelativeLayout);
                _bottomNavigationView = (relativeLayout?.GetChildAt(1) as Google.Android.Material.BottomNavigation.BottomNavigationView);

                if (_bottomNavigationView != null)
                {
                    SetFontProperties();
                }
            }
        }
        async void TabLayout.IOnTabSelectedListener.OnTabReselected(TabLayout.Tab tab)
        {
            //Select popuptotop here
            await _page.CurrentPage.Navigation.PopToRootAsync();
        }
    }
}
