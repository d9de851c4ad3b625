// Stands in for the Android API (Android.Icu.Text), which the app only names in `using` lines.
namespace Android.Icu.Text
{
    // A namespace needs a type to be seen from another assembly.
    internal static class UsingOnly
    {
    }
}
