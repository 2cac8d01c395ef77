/*
 * Wraps an HTML fragment in a complete page that uses custom fonts. Body text uses the font file
 * given by fontPath, and h1 headings use a fixed bold font file. A viewport tag fixes the scale
 * and blocks user zoom.
 */
using Xamarin.Forms;

namespace DradaLio.Functions
{
    public static class HtmlHelper
    {
        public static string SurroundWithCustomFont(string htmlString, string fontPath)
        {
            // Images are capped at the page width, so wide pictures do not widen the page.
            var htmlHeader = @"<header><meta name='viewport' content='width=device-width, initial-scale=1.0, maximum-scale=1.0, minimum-scale=1.0, user-scalable=no'><style>img{max-width:100%}</style></header>";
            var videoRegularFontName = "Bitter-Bold.ttf";
            var extraCss = "";
            // Text is set to 98% on iOS and to 100% on other platforms. The heading colour and the
            // 150% heading size are the same on both.
            if (Device.RuntimePlatform == Device.iOS)
            {
                extraCss = "<style>.FrozenItem{color: #60a4d0;} *{font-size: 98%;} h1{color:#02593D; font-size: 150%;}</style>";
            }
            else
            {
                extraCss = "<style>.FrozenItem{color: #60a4d0;} *{font-size: 100%;} h1{color:#02593D; font-size: 150%;}</style>";
            }
            
            // Doubled braces are literal CSS braces inside the interpolated string. fontPath and
            // the fragment are inserted as given.
            return $@"
        <html>
            <head>
                {htmlHeader}
                <style type=text/css>
                    @font-face {{
                        font-family: 'CustomFont';
                        src: url('{fontPath}')
                    }}
                    @font-face {{
                        font-family: 'HeaderCustomFont';
                        src: url('{videoRegularFontName}')
                    }}
                    body {{
                        font-family: 'CustomFont';
                    }}
                    h1 {{
                        font-family: 'HeaderCustomFont';
                    }}
                </style>
               {extraCss}
            </head>
            <body>
                {htmlString}
            </body>
        </html>";
        }
    }
}
