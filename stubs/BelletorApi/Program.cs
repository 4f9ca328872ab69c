// Stand-in of the app's server: runs it on --urls (default http://127.0.0.1:5080) until stopped.
namespace BelletorApi;

public static class Program
{
    public static async Task Main(string[] args)
    {
        var url = ApiServer.DefaultUrl;
        for (var i = 0; i < args.Length; i++)
            if (args[i] == "--urls" && i + 1 < args.Length) url = args[++i];
            else if (args[i].StartsWith("--urls=")) url = args[i]["--urls=".Length..];
        var app = await ApiServer.StartAsync(url);
        await app.WaitForShutdownAsync();
    }
}
