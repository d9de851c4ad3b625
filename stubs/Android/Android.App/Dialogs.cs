// Stands in for the Android API (Android.App dialogs): shown dialogs sit over the current screen on Android.App.Device.
using System;
using System.Globalization;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    public class Dialog : Java.Lang.Object, IDialogInterface
    {
        readonly Context context;
        internal readonly FrameLayout Decor;
        readonly Window window = new PhoneWindow();
        bool created;
        internal string TitleText;
        internal bool Cancelable = true;
        internal IDialogInterfaceOnCancelListener CancelListener;
        IDialogInterfaceOnKeyListener keyListener;

        public Dialog(Context context, int themeResId)
        {
            this.context = context;
            Decor = new FrameLayout(context);
        }

        public Context Context => context;
        public virtual Window Window => window;
        public bool IsShowing { get; private set; }
        public event EventHandler DismissEvent;

        public T FindViewById<T>(int id) where T : View => Decor.FindViewById<T>(id);
        public void SetContentView(View view) { Decor.RemoveAllViews(); Decor.AddView(view); }
        public void AddContentView(View view, ViewGroup.LayoutParams @params) => Decor.AddView(view, @params);
        public bool RequestWindowFeature(int featureId) => true;
        public void SetTitle(string title) => TitleText = title;
        public void SetOnKeyListener(IDialogInterfaceOnKeyListener onKeyListener) => keyListener = onKeyListener;

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        public virtual bool OnTouchEvent(MotionEvent e) => false;
        public virtual void OnWindowFocusChanged(bool hasFocus) { }

        public virtual void Show()
        {
            if (IsShowing) return;
            if (!created) { created = true; OnCreate(null); }
            IsShowing = true;
            Device.AddOverlay(this, Decor);
            Decor.DispatchAttached(true);
            new Handler(Looper.MainLooper).Post(() => { if (IsShowing) OnWindowFocusChanged(true); });
        }

        public virtual void Dismiss()
        {
            if (!IsShowing) return;
            IsShowing = false;
            Device.RemoveOverlay(this);
            Decor.DispatchAttached(false);
            DismissEvent?.Invoke(this, EventArgs.Empty);
        }

        internal void Cancel()
        {
            CancelListener?.OnCancel(this);
            Dismiss();
        }

        // The back key: the key listener first, then cancel when the dialog is cancelable.
        internal void Back()
        {
            if (keyListener != null && keyListener.OnKey(this, Keycode.Back, new KeyEvent(KeyEventActions.Down, Keycode.Back))) return;
            if (Cancelable) Cancel();
        }
    }

    public class AlertDialog : Dialog
    {
        internal string Message;
        internal View CustomView;
        internal (string text, EventHandler<DialogClickEventArgs> handler)? Positive, Negative, Neutral;

        protected AlertDialog(Context context) : base(context, 0) { }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            var panel = new LinearLayout(Context) { Orientation = Orientation.Vertical };
            if (TitleText != null) panel.AddView(new TextView(Context) { Text = TitleText });
            if (Message != null) panel.AddView(new TextView(Context) { Text = Message });
            if (CustomView != null) panel.AddView(CustomView);
            AddBody(panel);
            foreach (var (b, positive) in new[] { (Negative, false), (Neutral, false), (Positive, true) })
            {
                if (b == null) continue;
                var button = new Button(Context) { Text = b.Value.text };
                var handler = b.Value.handler;
                button.Click += (s, e) => { handler?.Invoke(this, new DialogClickEventArgs()); Answered(positive); Dismiss(); };
                panel.AddView(button);
            }
            SetContentView(panel);
        }

        internal virtual void AddBody(LinearLayout panel) { }
        internal virtual void Answered(bool positive) { }

        public class Builder : Java.Lang.Object
        {
            readonly Context context;
            string title, message;
            View view;
            bool cancelable = true;
            IDialogInterfaceOnCancelListener cancelListener;
            (string, EventHandler<DialogClickEventArgs>)? positive, negative, neutral;

            public Builder(Context context) { this.context = context; }

            static string Text(int resId) => Device.GetString(resId);
            public Builder SetTitle(string title) { this.title = title; return this; }
            public Builder SetMessage(string message) { this.message = message; return this; }
            public Builder SetView(View view) { this.view = view; return this; }
            public Builder SetCancelable(bool cancelable) { this.cancelable = cancelable; return this; }
            public Builder SetOnCancelListener(IDialogInterfaceOnCancelListener onCancelListener) { cancelListener = onCancelListener; return this; }
            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) { positive = (text, handler); return this; }
            public Builder SetPositiveButton(int textId, EventHandler<DialogClickEventArgs> handler) => SetPositiveButton(Text(textId), handler);
            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) { negative = (text, handler); return this; }
            public Builder SetNegativeButton(int textId, EventHandler<DialogClickEventArgs> handler) => SetNegativeButton(Text(textId), handler);
            public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler) { neutral = (text, handler); return this; }
            public Builder SetNeutralButton(int textId, EventHandler<DialogClickEventArgs> handler) => SetNeutralButton(Text(textId), handler);

            public AlertDialog Create()
            {
                var d = new AlertDialog(context) { Message = message, CustomView = view, Positive = positive, Negative = negative, Neutral = neutral, Cancelable = cancelable, CancelListener = cancelListener };
                d.SetTitle(title);
                return d;
            }

            public AlertDialog Show()
            {
                var d = Create();
                d.Show();
                return d;
            }
        }
    }

    public class DatePickerDialog : AlertDialog
    {
        readonly EditText field;
        readonly EventHandler<DateSetEventArgs> handler;
        readonly IOnDateSetListener listener;

        public DatePickerDialog(Context context, EventHandler<DateSetEventArgs> callBack, int year, int monthOfYear, int dayOfMonth) : this(context, year, monthOfYear, dayOfMonth) { handler = callBack; }
        public DatePickerDialog(Context context, IOnDateSetListener listener, int year, int monthOfYear, int dayOfMonth) : this(context, year, monthOfYear, dayOfMonth) { this.listener = listener; }

        DatePickerDialog(Context context, int year, int monthOfYear, int dayOfMonth) : base(context)
        {
            field = new EditText(context) { Text = new DateTime(year, monthOfYear + 1, dayOfMonth).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) };
            Positive = (Device.GetString(Android.Resource.String.Ok), null);
            Negative = ("Cancel", null);
        }

        internal override void AddBody(LinearLayout panel) => panel.AddView(field);

        internal override void Answered(bool positive)
        {
            if (!positive) return;
            var date = DateTime.ParseExact(field.Text.Trim(), "yyyy-MM-dd", CultureInfo.InvariantCulture);
            handler?.Invoke(this, new DateSetEventArgs(date));
            listener?.OnDateSet(new DatePicker(Context), date.Year, date.Month - 1, date.Day);
        }

        public class DateSetEventArgs : EventArgs
        {
            internal DateSetEventArgs(DateTime date) { Date = date; }
            public DateTime Date { get; }
        }

        public interface IOnDateSetListener
        {
            void OnDateSet(DatePicker view, int year, int monthOfYear, int dayOfMonth);
        }
    }

    public class TimePickerDialog : AlertDialog
    {
        readonly EditText field;
        readonly EventHandler<TimeSetEventArgs> handler;

        public TimePickerDialog(Context context, EventHandler<TimeSetEventArgs> callBack, int hourOfDay, int minute, bool is24HourView) : base(context)
        {
            handler = callBack;
            field = new EditText(context) { Text = string.Format(CultureInfo.InvariantCulture, "{0:00}:{1:00}", hourOfDay, minute) };
            Positive = (Device.GetString(Android.Resource.String.Ok), null);
            Negative = ("Cancel", null);
        }

        internal override void AddBody(LinearLayout panel) => panel.AddView(field);

        internal override void Answered(bool positive)
        {
            if (!positive) return;
            var parts = field.Text.Trim().Split(':');
            handler?.Invoke(this, new TimeSetEventArgs(int.Parse(parts[0], CultureInfo.InvariantCulture), int.Parse(parts[1], CultureInfo.InvariantCulture)));
        }

        public class TimeSetEventArgs : EventArgs
        {
            internal TimeSetEventArgs(int hourOfDay, int minute) { HourOfDay = hourOfDay; Minute = minute; }
            public int HourOfDay { get; }
            public int Minute { get; }
        }
    }
}
