/*
 * Shows team information for the pool held in global state. On its first resume the activity
 * builds a view model for the global pool ID, hooks its data-ready and two failure events, shows a
 * spinner and starts loading. The handlers switch to the UI thread, hide the spinner, and then
 * either render the list or show a message. RenderList copies each team's uniform texts from the
 * model into the list items before binding them to an adapter. The adapter inflates a row per team
 * and hides each caption and value pair that has no visible text.
 */
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using SyteRo.Helper;
using TalreLio;
using TalreLio.DAL.WebService.AppService.DTO;
using TalreLio.ViewModel;

namespace SyteRo.Activities.Pool.TabBarSubViews
{
  [Android.App.Activity(Label = "TeamInfoActivity")]
  public class TeamInfoActivity : BaseActivity
  {
    /// <summary>
    /// The view model is created lazily in OnResume and is kept for the life of the activity, so
    /// its null state marks whether loading has started.
    /// </summary>
    TeamInfoViewModel model;
    /// <summary>
    /// The list view is handed back through the out parameter of the list factory in RenderList.
    /// The adapter is then set on it.
    /// </summary>
    ListView listView;

    /// <summary>
    /// Called when the activity is starting.
    /// </summary>
    /// <param name="bundle">Bundle.</param>
    protected override void OnCreate(Bundle bundle)
    {
      base.OnCreate(bundle);
      SetContentView(Resource.Layout.content);
      contentLayout = FindViewById< RelativeLayout >(Resource.Id.contentView2);
    }

    /// <summary>
    /// Called as part of the activity lifecycle when an activity is going into the background, but has not (yet) been killed.
    /// </summary>
    protected override void OnPause()
    {
      base.OnPause();
      HideProgress();
    }

    /// <summary>
    /// Called after onRestoreInstanceState(Bundle), onRestart(), or onPause(), for your activity to start interacting with the user.
    /// </summary>
    protected override void OnResume()
    {
      base.OnResume();

      // Loading starts only on the first resume. If the activity is paused mid-load, OnPause hides
      // the spinner and a later resume skips this block, so the spinner stays hidden. The
      // still-wired handlers render the result when it arrives.
      if (model == null)
      {
        ShowProgress(true);

        CreateModel();
        model.LoadByPool();
      }
    }

    void CreateModel()
    {
      model = new TeamInfoViewModel(Global.Instance.Pool.ID);
      WireModel();
    }

    /// <summary>
    /// Both failure events map to the same handler, so a service load failure and a general failure
    /// show the same message.
    /// </summary>
    void WireModel()
    {
      model.OnDataReady += HandleModelOnDataReady;
      model.OnFailure += HandleModelOnFailure;
      model.OnServiceDataLoadFailure += HandleModelOnFailure;
    }

    /// <summary>
    /// This detaches exactly the three subscriptions that WireModel adds, including the shared
    /// failure handler on both events.
    /// </summary>
    void UnwireModel()
    {
      model.OnDataReady -= HandleModelOnDataReady;
      model.OnFailure -= HandleModelOnFailure;
      model.OnServiceDataLoadFailure -= HandleModelOnFailure;
    }

    void HandleModelOnDataReady(object sender, TalreLio.ViewModel.ViewModelEventArgs e)
    {
      // The model's events may be raised off the UI thread, so all view changes go through
      // RunOnUiThread.
      RunOnUiThread(() =>
      {
        HideProgress();

        // An empty team list gets the same message as a failure, not an empty list.
        if (model.TeamInfoList.Any())
          RenderList();
        else
          ShowNoResultMessage("Hold info ikke tilgængelig");
      });
    }

    void HandleModelOnFailure(object sender, TalreLio.ViewModel.ViewModelEventArgs e)
    {
      RunOnUiThread(() =>
      {
        HideProgress();
        ShowNoResultMessage("Hold info ikke tilgængelig");
      });
    }

    /// <summary>
    /// Builds an info box below the sub header and stacks caption and value text pairs inside a
    /// scrolling layout at absolute y positions. Each pair is added only when its text has visible
    /// characters.
    /// </summary>
    void Render()
    {
      
      SetupSubHeader(model.TeamInfo.Name, GravityFlags.Center, 0, 0);
      int baseMargins = GlobalUI.Instance.BaseSideMargin;
      
      RelativeLayout infoBox = UIHelper.InfoBoxFactory.Create(
        this,
        10,
        "Info"
      );
      infoBox.LayoutParameters = new RelativeLayout.LayoutParams(
        ViewGroup.LayoutParams.MatchParent,
        ViewGroup.LayoutParams.WrapContent
      );
      (infoBox.LayoutParameters as RelativeLayout.LayoutParams).SetMargins(baseMargins, baseMargins, baseMargins, baseMargins);
      (infoBox.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, Resource.Id.sub_header);
      contentLayout.AddView(infoBox);

      RelativeLayout rowContentView;
      ScrollView infoScroll = GetScrollView(out rowContentView);
      infoBox.AddView(infoScroll);

      // Rows are placed by hand. curY starts at 15dp, each value sits 18dp below its caption, and
      // each shown pair moves curY down 50dp. With a row name and a pool name, the pool caption
      // lands at 65dp and its value at 83dp. A skipped field leaves no gap.
      int curX = DisplayHelper.GetPixelsFromDips(10);
      int curY = 15.ToPixels();
      int inc  = 50.ToPixels();

      if (model.TeamInfo.RowName.HasVisibleCharacters())
      {
        rowContentView.AddView(
          UIHelper.TextViewFactory.Create(this, "Række", curX, curY, Android.Views.ViewGroup.LayoutParams.MatchParent, Color.Black, 11, textAlignment: GravityFlags.Left));
        rowContentView.AddView(
          UIHelper.TextViewFactory.Create(this, model.TeamInfo.RowName, curX, curY + 18.ToPixels(), Android.Views.ViewGroup.LayoutParams.MatchParent, Color.Black, 12, true, textAlignment: GravityFlags.Left));
        curY += inc;
      }

      if (model.TeamInfo.PoolName.HasVisibleCharacters())
      {
        rowContentView.AddView(
          UIHelper.TextViewFactory.Create(this, "Pulje", curX, curY, Android.Views.ViewGroup.LayoutParams.MatchParent, Color.Black, 11, textAlignment: GravityFlags.Left));
        rowContentView.AddView(
          UIHelper.TextViewFactory.Create(this, model.TeamInfo.PoolName, curX, curY + 18.ToPixels(), Android.Views.ViewGroup.LayoutParams.MatchParent, Color.Black, 12, true, textAlignment: GravityFlags.Left));
        curY += inc;
      }

      string uniform1Text = model.GetUniform1Text();
      if (uniform1Text.HasVisibleCharacters())
      {
        rowContentView.AddView(
          UIHelper.TextViewFactory.Create(this, "Spilletøj 1", curX, curY, Android.Views.ViewGroup.LayoutParams.MatchParent, Color.Black, 11, textAlignment: GravityFlags.Left));
        rowContentView.AddView(
          UIHelper.TextViewFactory.Create(this, uniform1Text, curX, curY + 18.ToPixels(), Android.Views.ViewGroup.LayoutParams.MatchParent, Color.Black, 12, true, textAlignment: GravityFlags.Left));
        curY += inc;
      }

      var uniform2Text = model.GetUniform1Text();
      if (uniform2Text.HasVisibleCharacters())
      {
        rowContentView.AddView(
          UIHelper.TextViewFactory.Create(this, "Spilletøj 2", curX, curY, Android.Views.ViewGroup.LayoutParams.MatchParent, Color.Black, 11, textAlignment: GravityFlags.Left));
        rowContentView.AddView(
          UIHelper.TextViewFactory.Create(this, uniform2Text, curX, curY + 18.ToPixels(), Android.Views.ViewGroup.LayoutParams.MatchParent, Color.Black, 12, true, textAlignment: GravityFlags.Left));
        curY += inc;
      }
    }

    /// <summary>
    /// The sub header shows only the row name when the row has a single pool, and the row and pool
    /// names otherwise.
    /// </summary>
    void RenderList()
    {
      if (Global.Instance.SinglePooledRow)
      {
        SetupSubHeader(Global.Instance.Row.Name, GravityFlags.Left | GravityFlags.CenterVertical, 0, 0);
      }
      else
      {
        SetupSubHeader(Global.Instance.Row.Name, Global.Instance.Pool.Name, GravityFlags.Left | GravityFlags.CenterVertical, 0, 0);
      }

      // The uniform texts must be filled in before the adapter is created, because the adapter
      // reads Uniform1Text and Uniform2Text straight from each item.
      for (int idx = 0; idx < model.TeamInfoList.Count; idx++)
      {
        model.TeamInfoList[idx].Uniform1Text = model.GetUniform1Text(idx);
        model.TeamInfoList[idx].Uniform2Text = model.GetUniform2Text(idx);
      }

      GravityFlags[] gravities = {GravityFlags.Left | GravityFlags.CenterVertical};
      int[] paddings = new int[] { DisplayHelper.GetPixelsFromDips(15) };

      // This creates a rounded, single-column list headed "Info", with weight 1 and 15dp left
      // padding. It returns the container to add to the layout and gives back the inner ListView
      // through the out parameter. Its layout parameters are then set to sit right under the sub
      // header with no top margin.
      var dataList = UIHelper.ListViewFactory.CreateRounded(
          this,
          GlobalUI.Instance.BaseSideMargin,
          new string[]{"Info"},
          gravities,
          paddings,
          new float[]{1},
          1,
          out listView,
          11);

      (dataList.LayoutParameters as RelativeLayout.LayoutParams).TopMargin = 0;
      (dataList.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, Resource.Id.sub_header);
      contentLayout.AddView(dataList);

      listView.Adapter = new TeamInfoListAdapter(this, model.TeamInfoList);

    }

    /// <summary>
    /// The ScrollView fills the space between the info box header and the info_notify_5 view.
    /// Android's ScrollView takes a single child, so callers add rows to the returned inner
    /// RelativeLayout. That layout wraps its content and can grow taller than the viewport to
    /// scroll.
    /// </summary>
    ScrollView GetScrollView(out RelativeLayout contentView)
    {
      ScrollView sv = new ScrollView(this);
      sv.LayoutParameters = new RelativeLayout.LayoutParams(
        ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
      sv.VerticalFadingEdgeEnabled = false;
      (sv.LayoutParameters as RelativeLayout.LayoutParams).AddRule(
        LayoutRules.Below, Resource.Id.info_box_header);
      (sv.LayoutParameters as RelativeLayout.LayoutParams).AddRule(
        LayoutRules.Above, Resource.Id.info_notify_5);

      contentView = new RelativeLayout(this);
      contentView.LayoutParameters = new RelativeLayout.LayoutParams(
        ViewGroup.LayoutParams.MatchParent, 
        ViewGroup.LayoutParams.WrapContent);
      sv.AddView(contentView);

      return sv;
    }

    public class TeamInfoListAdapter : ArrayAdapter<TeamInfo> {
      Context context;
      public List<TeamInfo> Items { get; set; }

      public TeamInfoListAdapter(Context context, List<TeamInfo> items) : base(context, Resource.Layout.RoundedListItem, items)
      {
        this.context = context;
        Items = items;
      }

      /// <summary>
      /// convertView is ignored, so every call inflates a fresh TeamInfoView. Each optional section
      /// still sets its visibility explicitly in both branches.
      /// </summary>
      public override View GetView(int position, View convertView, ViewGroup parent)
      {
        LayoutInflater inflater = context.GetSystemService (Context.LayoutInflaterService) as LayoutInflater;
        View view = inflater.Inflate (Resource.Layout.TeamInfoView, parent, false);
        TeamInfo i = Items [position];
        TextView tvCaption;
        TextView tvValue;

        // Name
        tvValue = view.FindViewById<TextView> (Resource.Id.tvTeamInfoName);
        tvValue.Text = i.Name;

        // TPC
        tvCaption = view.FindViewById<TextView> (Resource.Id.tvTeamInfoTPCCaption);
        tvValue   = view.FindViewById<TextView> (Resource.Id.tvTeamInfoTPC);
        // The public comment is hidden when it is null, empty or whitespace only.
        if (Extensions.IsNullEmptyOrWhiteSpace(i.TeamPublicComment))
        {
          tvCaption.Visibility = ViewStates.Gone;
          tvValue.Visibility   = ViewStates.Gone;
        }
        else
        {
          tvCaption.Visibility = ViewStates.Visible;
          tvValue.Visibility = ViewStates.Visible;
          tvValue.Text = i.TeamPublicComment;
        }

        // Uniform1
        tvCaption = view.FindViewById<TextView> (Resource.Id.tvUniform1TextCaption);
        tvValue   = view.FindViewById<TextView> (Resource.Id.tvUniform1Text);
        // When there is no visible uniform text, the caption and the value are hidden together and
        // the value text is cleared.
        if (i.Uniform1Text.HasVisibleCharacters())
        {
          tvCaption.Visibility = ViewStates.Visible;
          tvValue.Text = i.Uniform1Text;
          tvValue.Visibility = ViewStates.Visible;
        }
        else
        {
          tvCaption.Visibility = ViewStates.Gone;
          tvValue.Text = "";
          tvValue.Visibility = ViewStates.Gone;
        }

        // Uniform2
        tvCaption = view.FindViewById<TextView> (Resource.Id.tvUniform2TextCaption);
        tvValue   = view.FindViewById<TextView> (Resource.Id.tvUniform2Text);
        if (i.Uniform2Text.HasVisibleCharacters())
        {
          tvCaption.Visibility = ViewStates.Visible;
          tvValue.Text = i.Uniform2Text;
          tvValue.Visibility = ViewStates.Visible;
        }
        else
        {
          tvCaption.Visibility = ViewStates.Gone;
          tvValue.Text = "";
          tvValue.Visibility = ViewStates.Gone;
        }

        return view;
      }
    }

  }
}
