// Stands in for the Android API (ReactiveUI's Android classes).
namespace ReactiveUI
{
    public class ReactiveActivity : Android.App.Activity
    {
    }

    public class ReactiveFragment : Android.App.Fragment
    {
    }
}

namespace ReactiveUI.Mobile
{
    // Only imported by the app; a namespace needs a type to exist.
    internal static class Namespace
    {
    }
}
