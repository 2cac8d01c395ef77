// The phone lines that stand for the rest of the device: the camera's photo, the end of playing media, Firebase's
// token and pushed messages, tapping a posted notification, and WorkManager running its enqueued work.
using System;
using System.Linq;
using Android.App;
using AndroidX.Work;

namespace DradaLio.Phone
{
    internal static class Extras
    {
        public static void Run(Screen screen, string verb, string rest)
        {
            switch (verb)
            {
                case "run-work":
                    foreach (var work in PhoneState.EnqueuedWork)
                    {
                        var worker = (Worker)Activator.CreateInstance(work.Value.WorkerType, Application.Context, new WorkerParameters());
                        Console.Out.WriteLine($"work {work.Key}: {worker.DoWork()}");
                    }

                    break;
                default:
                    throw new InvalidOperationException($"Unknown line '{verb}'.");
            }
        }
    }
}
