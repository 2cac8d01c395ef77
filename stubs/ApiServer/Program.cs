// Stand-in for the DradaLio app's backend: starts the API server and waits for Ctrl+C or SIGTERM.
// Usage: DradaLio.ApiServer [--urls http://127.0.0.1:5057] [--data path/to/seed.json]
using System;
using System.Threading.Tasks;

namespace DradaLio.ApiServer
{
    public static class Program
    {
        public static async Task<int> Main(string[] args)
        {
            string url = null;
            string seed = null;
            for (var i = 0; i < args.Length; i++)
            {
                var parts = args[i].Split('=', 2);
                var name = parts[0].ToLowerInvariant();
                if (name != "--urls" && name != "--url" && name != "--data" && name != "--seed")
                {
                    continue;
                }
                var value = parts.Length == 2 ? parts[1] : (++i < args.Length ? args[i] : null);
                if (name.StartsWith("--url"))
                {
                    url = value?.Split(';')[0];
                }
                else
                {
                    seed = value;
                }
            }
            await using var host = await ApiServerHost.StartAsync(url, seed);
            Console.WriteLine($"DradaLio stand-in API listening on {host.Url}");
            await host.WaitForShutdownAsync();
            return 0;
        }
    }
}
