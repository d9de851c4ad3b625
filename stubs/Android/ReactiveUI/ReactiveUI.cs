// Stands in for the Android API (ReactiveUI's Android classes).
using System;
using System.ComponentModel;
using System.Reactive.Linq;

namespace ReactiveUI
{
    public class ReactiveActivity : Android.App.Activity, IReactiveObject, IHandleObservableErrors
    {
        public event PropertyChangingEventHandler PropertyChanging;
        public event PropertyChangedEventHandler PropertyChanged;
        void IReactiveObject.RaisePropertyChanging(PropertyChangingEventArgs args) => PropertyChanging?.Invoke(this, args);
        void IReactiveObject.RaisePropertyChanged(PropertyChangedEventArgs args) => PropertyChanged?.Invoke(this, args);
        public IObservable<Exception> ThrownExceptions => Observable.Never<Exception>();
    }

    public class ReactiveFragment : Android.App.Fragment, IReactiveObject
    {
        public event PropertyChangingEventHandler PropertyChanging;
        public event PropertyChangedEventHandler PropertyChanged;
        void IReactiveObject.RaisePropertyChanging(PropertyChangingEventArgs args) => PropertyChanging?.Invoke(this, args);
        void IReactiveObject.RaisePropertyChanged(PropertyChangedEventArgs args) => PropertyChanged?.Invoke(this, args);
    }
}

namespace ReactiveUI.Mobile
{
    // Only imported by the app; a namespace needs a type to exist.
    internal static class Namespace
    {
    }
}
