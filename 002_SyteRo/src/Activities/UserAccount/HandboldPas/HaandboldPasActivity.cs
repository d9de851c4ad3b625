/*
 * Shows a passport page in a web view built in code. OnCreate creates the view model, subscribes
 * to its PassportUrl, builds the web view, then runs the GetPassportUrl command for the stored
 * person id. When that command sets a non-null PassportUrl, HandleData loads it into the web view.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using SyteRo.Activities.Base;
using SyteRo.Classes;
using SyteRo.CustomUIControl;
using TalreLio.ViewModel;
using ReactiveUI;
using System;
using System.Reactive.Linq;
using System.Threading;

namespace SyteRo.Activities.UserAccount.HandboldPas
{
  [Activity(Label = "MergePersonsActivity", ScreenOrientation = ScreenOrientation.Portrait)]
  public class HaandboldPasActivity : BaseReactiveActivity, IViewFor<HaandboldPasViewModel>, IViewFor, IActivatableView
  {
    protected ViewGroup rootLayout;
    private ExtendedListView el;
    private RelativeLayout layout;
    private RelativeLayout layoutTable;
    private ExtendedListView resultTable;
    private ExtendedWebView webView;

    public HaandboldPasViewModel ViewModel { get; set; }

    object IViewFor.ViewModel
    {
      get => (object) ViewModel;
      set => ViewModel = (HaandboldPasViewModel) value;
    }

    private void OnPassportUrlChanged(string url) {
      HandleData();
    }
    
    protected override void OnCreate(Bundle bundle)
    {
      base.OnCreate(bundle);
      this.SetContentView(Resource.Layout.MyPasAct);
      this.tn = this.FindViewById<RelativeLayout>(Resource.Id.layoutRoot);
      this.ViewModel = new HaandboldPasViewModel();
      this.SetValueObservables();
      this.ShowView();
      // Execute in ReactiveUI returns a cold observable, so the empty Subscribe is what actually
      // runs the command. It comes last so the web view and the URL subscription already exist
      // when a result arrives.
      int personId = TalreLio.DAL.SQLite.Entity.UserAccount.GetPersonId();
      ((ReactiveCommandBase<int, bool>) this.ViewModel.GetPassportUrl).Execute(personId).Subscribe();
    }

    protected override void OnResume() => base.OnResume();

    private void SetValueObservables() {
      HaandboldPasViewModel c = ViewModel;
      // SynchronizationContext.Current is captured here on the UI thread, so LoadUrl later runs on
      // it. The null filter also drops the first value WhenAnyValue emits if no URL is set yet.
      c.WhenAnyValue(vm => vm.PassportUrl).Where(url => url != null).ObserveOn(SynchronizationContext.Current).Subscribe(_ => {
        HandleData();
      });
    }
    
    public void ShowView()
    {
      this.webView = new ExtendedWebView((Android.Content.Context) this);
      this.webView.LayoutParameters = (ViewGroup.LayoutParams) new RelativeLayout.LayoutParams(LP.MatchParent, LP.MatchParent);
      this.tn.AddView((View) this.webView);
      WebSettings settings = this.webView.Settings;
      settings.DefaultTextEncodingName = "utf-8";
      settings.JavaScriptEnabled = true;
      settings.SetPluginState(WebSettings.PluginState.Off);
      settings.AllowFileAccess = true;
    }

    private void HandleData()
    {
      // Reads webView, so ShowView must have run before any non-null PassportUrl is emitted. Each
      // new URL value reloads the page.
      this.webView.LoadUrl(this.ViewModel.PassportUrl);
    }
  }
}
