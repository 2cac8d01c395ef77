// The phone stand-in: does Android's part and no more. It runs MainApplication.OnCreate, then SplashActivity,
// whose StartActivity runs MainActivity.OnCreate (Forms.Init, LoadApplication). Then it prints the screen and takes
// the user's actions from standard input, one line each, letting the app's work settle after each.
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.App;
using Android.Runtime;
using DradaLio.Droid;

namespace DradaLio.Phone
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var dataIndex = Array.IndexOf(args, "--data");
            if (dataIndex >= 0 && dataIndex + 1 < args.Length)
            {
                PhoneState.DataDirectory = Path.GetFullPath(args[dataIndex + 1]);
            }

            var assetsIndex = Array.IndexOf(args, "--assets");
            PhoneState.AssetsDirectory = assetsIndex >= 0 && assetsIndex + 1 < args.Length ? Path.GetFullPath(args[assetsIndex + 1]) : Path.Combine(AppContext.BaseDirectory, "Assets");
            var manifest = Path.Combine(AppContext.BaseDirectory, "AndroidManifest.xml");
            if (File.Exists(manifest))
            {
                XNamespace android = "http://schemas.android.com/apk/res/android";
                PhoneState.VersionName = (string)XDocument.Load(manifest).Root.Attribute(android + "versionName") ?? PhoneState.VersionName;
            }

            var phone = new Device(Console.Out);
            phone.Start(() =>
            {
                var application = new MainApplication(IntPtr.Zero, JniHandleOwnership.DoNotTransfer);
                application.OnCreate();
                new SplashActivity().PerformCreate(null);
            });

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                {
                    continue;
                }

                Console.Out.WriteLine($"> {line}");
                if (line == "quit")
                {
                    break;
                }

                phone.Execute(line);
            }

            return 0;
        }
    }
}
