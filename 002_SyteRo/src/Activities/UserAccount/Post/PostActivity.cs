/*
 * Shows one message, taken from Global.Instance.Post, to a user who is logged in, and offers an
 * optional link to a survey. OnCreate sends the user back to main when there is no login or no
 * message. When PostStatusId is "1", it first wires a PostViewModel and asks it to mark the
 * message as read. Render then builds the whole view in code. Inside an info box it places a
 * scroll view that holds a two-column header with date, sender and subject, the message body
 * rendered from HTML, and a survey link when Survey has visible characters.
 */
using System;
using System.Reactive.Linq;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using SyteRo.Helper;
using TalreLio;
using TalreLio.DAL.SQLite.Entity;
using static Android.Views.View;
using Android.Graphics;
using SyteRo.Classes;
using TalreLio.ViewModel;
using Android.Util;
using Android.Content;
using Android.Text.Method;
using Android.Text;

namespace SyteRo.Activities.UserAccount.Post
{
    [Activity(Label = "PostActivity")]
    public class PostActivity : BaseActivity
    {
        /// <summary>
        /// Created only by WireMarkPostAsReadModel. It stays null when the message's status is not
        /// "1", so UnWireMarkPostAsReadModel depends on wiring having happened first.
        /// </summary>
        private PostViewModel postModel;

        #region Overrides

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.PostLayout);

            var appLogoImageView = FindViewById<ImageView>(Resource.Id.logoImageView);
            appLogoImageView.LoadImageResource(this, Resource.Drawable.appIcon);

            // This field is the root that the info box is added to. It is a different layout from
            // the local contentlayout that GetScrollView returns inside Render.
            contentLayout = FindViewById<RelativeLayout>(Resource.Id.fullContentLayout);

            SetTitle("Beskeder");
            SetupNavigationBar(true, true, false);
            HideBottomBar();

            if (TalreLio.DAL.SQLite.Entity.UserAccount.IsLoggedIn() && Global.Instance.Post != null)
            {
                if (Global.Instance.Post.PostStatusId != null && Global.Instance.Post.PostStatusId == "1")
                {
                    
                    // Must come before MarkPostAsRead because this call creates postModel. It also
                    // subscribes the handlers before the request starts, so no result can arrive
                    // unobserved.
                    WireMarkPostAsReadModel();
                    postModel.MarkPostAsRead(Global.Instance.Post.ID, TalreLio.DAL.SQLite.Entity.UserAccount.GetUserId().ToString());
                }

                Render();
            }
            else
            {
                SendUserToMain();
            }
        }

        private void WireMarkPostAsReadModel()
        {
            postModel = new PostViewModel();
            postModel.OnMarkPostAsReadSucces += HandleOnMarkPostAsReadSucces;
            postModel.OnMarkPostAsReadFailure += HandleOnMarkPostAsReadFailure;
        }

        private void UnWireMarkPostAsReadModel()
        {
            postModel.OnMarkPostAsReadSucces -= HandleOnMarkPostAsReadSucces;
            postModel.OnMarkPostAsReadFailure -= HandleOnMarkPostAsReadFailure;
        }

        private void HandleOnMarkPostAsReadSucces(object sender, EventArgs e)
        {
            // The handler touches views, so the work is marshalled onto the UI thread. On success
            // the handlers stay attached.
            this.RunOnUiThread(() =>
            {
                HideProgress();
            });
        }

        private void HandleOnMarkPostAsReadFailure(object sender, EventArgs e)
        {
            this.RunOnUiThread(() =>
            {
                // Unlike the success path, failure detaches both handlers and shows a message in
                // dark gray.
                HideProgress();
                UnWireMarkPostAsReadModel();
                ShowNoResultMessage(Color.DarkGray, "Beskeden kunne ikke hentes");
            });
        }

        protected override void OnResume()
        {
            base.OnResume();
            AppAnalyticsTracker.TrackPageView("UserAccount/Post", null);
        }

        #endregion

        private void Render()
        {
            int margin = GlobalUI.Instance.BaseSideMargin;
            int textSize = DisplayHelper.GetPixelsFromDips(10);
            var currentPost = Global.Instance.Post;

            var infoBoxLayout = UIHelper.InfoBoxFactory.Create(this, 10f, "Besked");
            infoBoxLayout.LayoutParameters = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
            (infoBoxLayout.LayoutParameters as RelativeLayout.LayoutParams).With(lp =>
            {
                lp.SetMargins(margin, margin, margin, margin);
                // Anchors the info box below the sibling that has id 50000 in contentLayout, with
                // the base side margin on every edge.
                lp.AddRule(LayoutRules.Below, 50000);
            });

            contentLayout.AddView(infoBoxLayout);

            // The scroll view goes into the info box. Every later header, body and survey view is
            // added to the RelativeLayout inside it, returned through contentlayout.
            var contentView = GetScrollView(out RelativeLayout contentlayout);

            infoBoxLayout.AddView(contentView);

            // WeightSum 6 with child weights of 2 and 4 gives the label column one third of the
            // width and the value column two thirds. For example, 600 px becomes 200 px and 400
            // px. Both children use width 0 so the weights alone decide the split.
            LinearLayout topInfoLayout = new LinearLayout(this)
            {
                LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent),
                WeightSum = 6
            };
            topInfoLayout.SetPadding(GlobalUI.GetInstance().BaseSideMargin, GlobalUI.GetInstance().BaseSideMargin, GlobalUI.GetInstance().BaseSideMargin, GlobalUI.GetInstance().BaseSideMargin / 2);
            // Fixed ids from 200 to 209, plus 213, give RelativeLayout rules something to refer
            // to. textText is placed below id 200, and surveyInfo below id 209.
            topInfoLayout.Id = 200;
            topInfoLayout.Orientation = Orientation.Horizontal;
            contentlayout.AddView(topInfoLayout);

            LinearLayout leftHeaderTextLayout = new LinearLayout(this);

            LinearLayout rightHeaderTextLayout = new LinearLayout(this);


            leftHeaderTextLayout.Id = 201;
            rightHeaderTextLayout.Id = 202;

            leftHeaderTextLayout.LayoutParameters = new LinearLayout.LayoutParams
                (0, ViewGroup.LayoutParams.WrapContent, 2.0f);
            rightHeaderTextLayout.LayoutParameters = new LinearLayout.LayoutParams
                (0, ViewGroup.LayoutParams.WrapContent, 4.0f);

            leftHeaderTextLayout.Orientation = Orientation.Vertical;
            rightHeaderTextLayout.Orientation = Orientation.Vertical;

            topInfoLayout.AddView(leftHeaderTextLayout);
            topInfoLayout.AddView(rightHeaderTextLayout);

            // Labels go into the left column and values into the right, added in the same order:
            // date, from, subject. Each label is paired with its value only by that order.
            var dateTextView = UIHelper.TextViewFactory.Create(
                this, "Dato:", textSize, 0, ViewGroup.LayoutParams.WrapContent,
                Color.Black, 14, false);
            dateTextView.Id = 203;
            (dateTextView.LayoutParameters as RelativeLayout.LayoutParams).With(lp =>
            {
                lp.LeftMargin = 5;
            });

            (leftHeaderTextLayout as LinearLayout).AddView(dateTextView);

            var dateTextViewValue = UIHelper.TextViewFactory.Create(
                this, GetDate(currentPost.CreationDate), textSize, 0, ViewGroup.LayoutParams.WrapContent,
                Color.Black, 14, true);
            dateTextViewValue.Id = 204;
            (dateTextViewValue.LayoutParameters as RelativeLayout.LayoutParams).With(lp =>
            {
                lp.LeftMargin = 5;
            });

            (rightHeaderTextLayout as LinearLayout).AddView(dateTextViewValue);

            var fromTextView = UIHelper.TextViewFactory.Create(
               this, "Fra:", textSize, 0, ViewGroup.LayoutParams.WrapContent,
               Color.Black, 14);
            fromTextView.Id = 205;
            (fromTextView.LayoutParameters as RelativeLayout.LayoutParams).With(lp =>
            {

                lp.LeftMargin = 5;
            });

            (leftHeaderTextLayout as LinearLayout).AddView(fromTextView);

            var fromTextViewValue = UIHelper.TextViewFactory.Create(
               this, currentPost.From, textSize, 0, ViewGroup.LayoutParams.WrapContent,
               Color.Black, 14, true);
            fromTextViewValue.Id = 206;
            (fromTextViewValue.LayoutParameters as RelativeLayout.LayoutParams).With(lp =>
            {
                lp.LeftMargin = 5;
            });

            (rightHeaderTextLayout as LinearLayout).AddView(fromTextViewValue);

            var subjectTextView = UIHelper.TextViewFactory.Create(
              this, "Emne:", textSize, 0, ViewGroup.LayoutParams.WrapContent,
              Color.Black, 14);
            subjectTextView.Id = 207;
            (subjectTextView.LayoutParameters as RelativeLayout.LayoutParams).With(lp =>
            {
                lp.LeftMargin = 5;
            });

            (leftHeaderTextLayout as LinearLayout).AddView(subjectTextView);

            var subjectTextViewValue = UIHelper.TextViewFactory.Create(
               this, currentPost.Subject, textSize, 0, ViewGroup.LayoutParams.WrapContent,
               Color.Black, 14, true);
            subjectTextViewValue.Id = 208;
            (subjectTextViewValue.LayoutParameters as RelativeLayout.LayoutParams).With(lp =>
            {
                lp.LeftMargin = 5;
            });

            (rightHeaderTextLayout as LinearLayout).AddView(subjectTextViewValue);

            var textText = UIHelper.TextViewFactory.Create(
              this, "", textSize, 0, ViewGroup.LayoutParams.WrapContent,
              Color.Black, 14);
            textText.Id = 209;
            // LinkMovementMethod makes the links in the HTML body respond to taps.
            textText.MovementMethod = LinkMovementMethod.Instance;

            (textText.LayoutParameters as RelativeLayout.LayoutParams).With(lp =>
            {
                lp.AddRule(LayoutRules.Below, topInfoLayout.Id);
                lp.SetMargins(GlobalUI.GetInstance().BaseSideMargin, 0, GlobalUI.GetInstance().BaseSideMargin, 0);
            });

            if ((int)Android.OS.Build.VERSION.SdkInt >= 24)
            {
                textText.SetText(Html.FromHtml(currentPost.FormattedText, FromHtmlOptions.ModeLegacy), TextView.BufferType.Spannable);
            }
            else
            {
#pragma warning disable CS0618 // Type or member is obsolete
                textText.SetText(Html.FromHtml(currentPost.FormattedText), TextView.BufferType.Spannable);

#pragma warning restore CS0618 // Type or member is obsolete
            }

            (contentlayout as RelativeLayout).AddView(textText);

            //Render Survey?
            if (Global.Instance.Post.Survey.HasVisibleCharacters())
            {
                // Appears only when the message carries a survey, and is placed below the body
                // text with a top margin of 10 dp.
                var surveyInfo = UIHelper.TextViewFactory.Create(
                    this, "Besvar spørgeskemaet her", textSize, 0, ViewGroup.LayoutParams.WrapContent,
                    Color.Black, 16, true);
                surveyInfo.Id = 213;
                (surveyInfo.LayoutParameters as RelativeLayout.LayoutParams).With(lp =>
                {
                    lp.AddRule(LayoutRules.Below, textText.Id);
                    lp.LeftMargin = GlobalUI.GetInstance().BaseSideMargin;
                    lp.TopMargin = DisplayHelper.GetPixelsFromDips(10);
                });
                // Pressing down turns the text light gray as feedback. Lifting the finger restores
                // black and opens SurveyActivity, passing the survey and invitation values from
                // Global.Instance.Post as extras. Every other touch action is ignored.
                surveyInfo.Touch += (object sender, TouchEventArgs e) =>
                {
                    switch (e.Event.Action)
                    {
                        case MotionEventActions.Down:
                            surveyInfo.SetTextColor(Color.LightGray);
                            break;
                        case MotionEventActions.Up:
                            surveyInfo.SetTextColor(Color.Black);

                            var intent = new Intent(this, typeof(Survey.SurveyActivity));
                            intent.PutExtra("surveyId", Global.Instance.Post.Survey);
                            intent.PutExtra("surveyInvitationId", Global.Instance.Post.SurveyInvitation);
                            StartActivity(intent);
                            break;
                        default:
                            break;
                    }
                };

                (contentlayout as RelativeLayout).AddView(surveyInfo);
            }
        }

        /// <summary>
        /// Parses with DateTime.TryParse using the current culture and returns the short date, then
        /// hour and minute without zero padding. For example, 14:05 becomes "14:5", and 09:30
        /// becomes "9:30". Null or unparseable input gives string.Empty.
        /// </summary>
        private static string GetDate (string date)
        {
            if (DateTime.TryParse(date, out DateTime dateTime))
            {
                return dateTime.Date.ToShortDateString() + " " + dateTime.TimeOfDay.Hours + ":" + dateTime.TimeOfDay.Minutes;
            }

            return string.Empty;
        }

        /// <summary>
        /// Builds a scroll view that fills its parent, with fading edges turned off. Its content is
        /// a RelativeLayout that matches the parent's width and wraps its height, so tall content
        /// can scroll. The inner layout is returned through the out parameter so the caller can add
        /// children to it.
        /// </summary>
        private ScrollView GetScrollView(out RelativeLayout contentView)
        {
            var scrollView = new ScrollView(this)
            {
                LayoutParameters = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent),
                VerticalFadingEdgeEnabled = false
            };

            (scrollView.LayoutParameters as RelativeLayout.LayoutParams).With(lp =>
            {
                // Limits the scroll area vertically to the space between the siblings with ids
                // 50003 and 50004.
                lp.AddRule(LayoutRules.Below, 50003);
                lp.AddRule(LayoutRules.Above, 50004);
            });

            contentView = new RelativeLayout(this);
            contentView.LayoutParameters = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
            scrollView.AddView(contentView);

            return scrollView;
        }
    }
}
