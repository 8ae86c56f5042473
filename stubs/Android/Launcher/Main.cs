// Stands in for the Android launcher: compiled into the app (the head), it starts the activity
// marked MainLauncher with an Intent made from the command line (--type product --id 3) and runs
// the device's text screen on standard input.
static class AndroidLauncher
{
    static int Main(string[] args) => Android.AndroidDevice.Main(args);
}
