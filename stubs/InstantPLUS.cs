// Stand-in for the licence service that MainWindow asks at start-up. The real service cannot be
// had here, so this one always refuses: it never returns the value that MainWindow accepts, and no
// key, setting, file or switch changes that.
namespace com.softwarekey.ClientLib.InstantPLUS
{
    public static class Ip2Lib32Managed
    {
        private const int Refused = 0;

        public static int CallInstantPLUS(int command, string key, string callerPath)
        {
            return Refused;
        }
    }
}
