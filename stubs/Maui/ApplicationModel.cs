// Stand-ins for MAUI's Launcher and VersionTracking, whose net10.0 build throws. The launcher has
// no other app to hand the address to, so it prints it.
namespace Microsoft.Maui.ApplicationModel
{
    public static class Launcher
    {
        public static Task<bool> OpenAsync(string uri)
        {
            Console.WriteLine($"Launcher: open {uri}");
            return Task.FromResult(true);
        }
    }

    public static class VersionTracking
    {
        public static AppVersion Default { get; } = new AppVersion();

        public class AppVersion
        {
            public string CurrentVersion => typeof(VersionTracking).Assembly.GetName().Version.ToString(2);
        }
    }
}
