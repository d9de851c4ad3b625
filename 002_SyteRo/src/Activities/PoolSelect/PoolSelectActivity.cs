/*
 * Lists the pools held in global state and opens the pool screen for the one tapped. On creation
 * it renders a rounded list when the global pool list has entries, and a status message when it is
 * null or empty. Tapping a row stores that pool as the global current pool and resets the global
 * team id. It then starts PoolActivity. Each resume reports an analytics page view tagged with the
 * current row's ID.
 */
using System;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using SyteRo.Activities.Base;
using SyteRo.Activities.UserAccount.Login;
using SyteRo.Activities.Pool;
using SyteRo.Activities.RowSelect;
using SyteRo.Classes;
using SyteRo.Helper;
using TalreLio;
using TalreLio.DAL.WebService.AppService.DTO;
using Newtonsoft.Json;
using AlreTor.Analytics.Core;
using ReactiveUI;

namespace SyteRo.Activities.PoolSelect
{
  [Activity(Label = "Puljer", ScreenOrientation = ScreenOrientation.Portrait)]
  public class PoolSelectActivity : BaseReactiveActivity
  {

    ListView listView;

    protected override void OnCreate(Bundle bundle)
    {
      // The flag is assigned before base.OnCreate, so it is already in place when the base class's
      // creation logic runs.
      recoverFromSavedInstanceState = true;
      base.OnCreate(bundle);
      SetContentView(Resource.Layout.content3V2);

      FindViewById< ImageView >(Resource.Id.imageView1).LoadImageResource(this, Resource.Drawable.outside_image_1);
      tn = FindViewById< RelativeLayout >(Resource.Id.contentView2);

      SetTitle("Puljer");
      SetupNavigationBar(true, true);
    
      HideBottomBar();

      if (Global.Instance.Pools != null && Global.Instance.Pools.Any())
      {
        Render();
      }
      else
      {
        RenderNoData();
      }
    }

    protected override void OnSaveInstanceState(Bundle outState)
    {
      base.OnSaveInstanceState(outState);
    }

    protected override void RestoreSavedInstanceState(Bundle savedInstanceState)
    {
      base.RestoreSavedInstanceState(savedInstanceState);
    }

    protected override void OnResume()
    {
      base.OnResume();

      GATrack();
    }

    void GATrack()
    {
      // Any exception from tracking, including one from reading the global row, is swallowed, so
      // analytics cannot interrupt the screen.
      try
      {
        // Report pageview for row.
        AppAnalyticsTracker.TrackPageView("Row/PoolList", new AnalyticsTrackingParameter("RowId", Global.Instance.Row.ID));
      }
      catch(Exception)
      {
        // NOP
      }
    }

    private class saveableData {
      
      public string unionId = "0";
      public string clubName = "0";
      public string genderId = "0";
      public string divisionId = "0";
    }

    void Render()
    {
      
      GravityFlags[] gravities = {GravityFlags.Left | GravityFlags.CenterVertical};
      int[] paddings = new int[] { DisplayHelper.GetPixelsFromDips(15) };

      // This builds a single-column list headed "Puljenavn" with 15dp left padding. The ListView
      // comes back through the out parameter, and the container is added to the content layout.
      var dataList = UIHelper.ListViewFactory.CreateRounded(
          this,
          GlobalUI.Instance.BaseSideMargin,
          new string[]{"Puljenavn"},
          gravities,
          paddings,
          new float[]{1},
          1,
          out listView,
          11);

      tn.AddView(dataList);

      listView.Adapter = new PoolListAdapter(this, Global.Instance.Pools);
      listView.ItemClick += (object sender, AdapterView.ItemClickEventArgs e) => {
        // Handle event here....you can use adapter to divert to correct string/object from list
        ListView lw = (ListView)sender;
        // The adapter's Items is the same global pool list it was built with, so the clicked
        // position indexes directly into it.
        PoolListAdapter adapter = lw.Adapter as PoolListAdapter;
        Global.Instance.Pool = adapter.Items[e.Position];
        GlobalUI.Instance.TeamId = null;
        Intent intent = new Intent(this, typeof(PoolActivity));
        StartActivity(intent);
      };
    }

    void RenderNoData()
    {
      tn.AddView(UIHelper.TextViewFactory.CreateWhiteActivityStatusText(this, "Puljerne kan ikke vises"));
    }

    public class PoolListAdapter : ArrayAdapter<TalreLio.DAL.WebService.AppService.DTO.Pool> {
      Context context;
      public List<TalreLio.DAL.WebService.AppService.DTO.Pool> Items { get; set; }

      public PoolListAdapter(Context context, List<TalreLio.DAL.WebService.AppService.DTO.Pool> items) : base(context, Resource.Layout.RoundedListItem, items)
      {
        this.context = context;
        Items = items;
      }

      public override View GetView(int position, View convertView, ViewGroup parent)
      {
        View view = null;

        // Rows are recycled when Android passes a convertView. This is safe because the only
        // per-item content, the pool name, is overwritten on every call.
        if (convertView == null)
        {
          LayoutInflater inflater = context.GetSystemService (Context.LayoutInflaterService) as LayoutInflater;
          view = inflater.Inflate (Resource.Layout.RoundedListItem, parent, false);
        }
        else
          view = convertView;

        view.FindViewById<TextView>(Resource.Id.rounded_list_item_text).Text = Items[position].Name;

        return view;
      }
    }
  }
}
