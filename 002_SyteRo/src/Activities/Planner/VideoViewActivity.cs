/*
 * Shows one video taken from the global app state. The screen has a thumbnail with a play overlay
 * that opens a player activity, and an info box listing the name, categories, a training-card
 * link, a favourite toggle and the description. OnCreate creates a TrainingViewModel, subscribes
 * to its properties, builds every view in code and only then asks the view model whether the video
 * is a favourite. Answers come back through those subscriptions, which switch the progress
 * indicator, update the favourite icon and show alert dialogs. The isFavVideo field mirrors the
 * favourite state between the view model, the icon and AddToFav.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using SyteRo.Activities.Base;
using SyteRo.Activities.UserAccount.Login;
using SyteRo.Activities.WebPage;
using SyteRo.Classes;
using SyteRo.CustomUIControl;
using SyteRo.Helper;
using TalreLio;
using TalreLio.DAL.SQLite.Entity;
using TalreLio.DAL.WebService.AppService.DTO;
using TalreLio.ViewModel;
using TalreLio.ViewModel.Base;
using ReactiveUI;
using Square.Picasso;
using LayoutRules = Android.Widget.LayoutRules;
using Orientation = Android.Widget.Orientation;

namespace SyteRo.Activities.Planner
{
	using UserAccount = TalreLio.DAL.SQLite.Entity.UserAccount;
	[Activity(Label = "VideoViewActivity")]
	public class VideoViewActivity : BaseReactiveActivity, IViewFor<TrainingViewModel>
	{
		/// <summary>
		/// Horizontal margin of the info box, 30dp converted to pixels once per activity instance.
		/// </summary>
		private readonly int margin = DisplayHelper.GetPixelsFromDips(30);
		/// <summary>
		/// Vertical margin of the info box, 10dp in pixels.
		/// </summary>
		private readonly int marginSmall = DisplayHelper.GetPixelsFromDips(10);
		/// <summary>
		/// Cached from Global.Instance.Video in OnCreate; every later method reads it and assumes
		/// it is non-null.
		/// </summary>
		private Video video;

		private LinearLayout scrollViewContent;
		private RelativeLayout imageContainer;
		private ImageView imgVideo;
		/// <summary>
		/// Local copy of the favourite state. It starts false, is overwritten by the
		/// IsSelectedVideoFav subscription and is flipped at once by AddToFav.
		/// </summary>
		private bool isFavVideo;
		private View hostView;

		BaseLoginView loginView;
		CheckBox chkBox;
		private ImageView addFavImg;
		private GradientButton navigationHomeBtn;

		#region IViewFor implementation

		TrainingViewModel viewModel;

		public TrainingViewModel ViewModel
		{
			// RaiseAndSetIfChanged stores the value and raises a change notification only when it
			// differs from the current one.
			set { this.RaiseAndSetIfChanged(ref viewModel, value); }
			get { return viewModel; }
		}

		object IViewFor.ViewModel
		{
			// The cast throws InvalidCastException if anything other than a TrainingViewModel is
			// assigned through the interface.
			set { ViewModel = (TrainingViewModel)value; }
			get { return viewModel; }
		}

		#endregion

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);

			// Without a selected video, the app goes back to the main activity and the rest of
			// setup is skipped, because every later step dereferences video.
			if (Global.Instance.Video == null)
			{
				IntentHelper.StartMainActivity(this, true, true);
				return;
			}

			video = Global.Instance.Video;

            SetContentView(Resource.Layout.VideoView);

            FindViewById<ImageView>(Resource.Id.VideoTrainNowRelaxBackgroundImage).LoadImageResource(this, Resource.Drawable.TrainNowHero);

            tn = FindViewById<RelativeLayout>(Resource.Id.tn);

			// The backing field is set directly, so no change notification is raised. It must be
			// set before SetupRXValueObservables, which reads ViewModel.
			viewModel = new TrainingViewModel();
			viewModel.personId = UserAccount.GetPersonId();

			// The subscriptions capture SynchronizationContext.Current here, on the UI thread, so
			// their callbacks touch views on that thread.
			SetupRXValueObservables();

			SetTitle("Øvelse");
			HideBottomBar();
			SetupNavigationBar(true, true, false);
			// Render runs before the favourite query below so that addFavImg already exists when
			// the IsSelectedVideoFav answer arrives.
			Render();

			// A person id of 0 means no one is signed in, so the favourite query is made only for
			// a signed-in person.
			if (UserAccount.GetPersonId() > 0)
			{
				ViewModel.IsFavoriteVideo.Execute(video.Id).Subscribe();
			}

			// The delete button is added only when IsJallalix is explicitly false. A null IsJallalix
			// gets no button.
			if (video.IsJallalix.IsNotNull() && video.IsJallalix == false)
			{
				var c = GlobalUI.Instance;

				// The button is built from the shared GlobalUI bar-button metrics. The
				// four-element array gives padding in left, top, right, bottom order.
				navigationHomeBtn = new GradientButton(this, GlobalUI.Instance.NavigationBarButtonWidth, GlobalUI.Instance.NavigationBarButtonHeight,
					"Slet", GradientButton.ButtonType.BarButton, GradientButton.ColorProfile.BarDarkGrayOrangeBorder,
					GlobalUI.Instance.BarButtonIconMargin, GlobalUI.Instance.BarButtonCornerRadius, true,
					new int[4] { c.NavigationBarButtonPaddingH, c.NavigationBarButtonPaddingV, c.NavigationBarButtonPaddingH, c.NavigationBarButtonPaddingV });

				(navigationHomeBtn.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.CenterVertical);
				(navigationHomeBtn.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.AlignParentRight);

				navigationHomeBtn.Click += (sender, e) => { HandleDelete(); };

				// The button is appended to the navigation bar from the layout and pinned right
				// and vertically centred by the rules above.
				var rl = FindViewById<RelativeLayout>(Resource.Id.navigationBar);
				rl.AddView(navigationHomeBtn);
			}
		}

		protected override void OnResume()
		{
			base.OnResume();
			// Runs on every resume, not only the first, so each return to this screen records a
			// page view.
			GATrack();
		}

		private void HandleDelete()
		{
			// Runs the view-model delete command. Its result arrives through the
			// DeletedVideoResponse subscription.
			ViewModel.DeletePersonVideo.Execute(video).Subscribe();
		}

		protected override void SetupRXValueObservables()
		{
			// SkipWhile drops only the leading false values. After the first true, every later
			// change passes, so progress is shown on busy and hidden again when busy ends.
			valueObservables.Add(ViewModel
				.WhenAnyValue(vm => vm.IsBusy)
				.SkipWhile(x => x == false)
				.ObserveOn(SynchronizationContext.Current)
				.Subscribe(x =>
				{
					if (x)
					{
						ShowProgress();
					}
					else
					{
						HideProgress();
					}
				}));

			// IsSelectedVideoFav is a nullable bool. Leading nulls are skipped, and
			// DistinctUntilChanged stops a repeated answer from reloading the icon.
			valueObservables.Add(ViewModel
				.WhenAnyValue(vm => vm.IsSelectedVideoFav)
				.SkipWhile(x => x == null)
				.DistinctUntilChanged()
				.ObserveOn(SynchronizationContext.Current)
				.Subscribe(x =>
				{
					isFavVideo = ViewModel.IsSelectedVideoFav.Value;

					if (isFavVideo)
					{
						// addFavImg is null when the favourite row was not built (not signed in,
						// or IsJallalix not true), hence the null-conditional call.
						addFavImg?.LoadPicassoFromResToImageView(this, Resource.Drawable.rating_ic_on);
					}
					else
					{
						addFavImg?.LoadPicassoFromResToImageView(this, Resource.Drawable.rating_ic_off);
					}
				}));

			// Shows the message of each sharing result once a non-null value has been seen.
			valueObservables.Add(ViewModel
				.WhenAnyValue(vm => vm.UpdateSharingResult)
				.SkipWhile(x => x == null)
				.ObserveOn(SynchronizationContext.Current)
				.Subscribe(x =>
				{
					DialogHelper.ShowAlertDialog(this, viewModel.UpdateSharingResult.Message, "");
				}));

			// Shows a fixed confirmation each time the delete response changes after the first
			// non-null value.
			ViewModel.
				WhenAnyValue(vm => vm.DeletedVideoResponse)
				.SkipWhile(x => x == null)
				.ObserveOn(SynchronizationContext.Current)
				.Subscribe(x =>
				{
					DialogHelper.ShowAlertDialog(this, "Videoen er fjernet som favorit", "");
				});
		}

		/// <summary>
		/// Any exception from analytics is swallowed so that tracking can never break OnResume.
		/// </summary>
		private void GATrack()
		{
			try
			{
				AppAnalyticsTracker.TrackPageView("Video/ShowVideo",
					new AlreTor.Analytics.Core.AnalyticsTrackingParameter("Id", video.Id)
				);
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Toggles the favourite state. Without a signed-in person it opens the login view and
		/// changes nothing.
		/// </summary>
		public void AddToFav()
		{
			if (UserAccount.GetPersonId() == 0)
			{
				PresentLoginView();
				return;
			}

			// The icon and isFavVideo are switched immediately, without waiting for the command's
			// result, so the UI reflects the tap at once.
			if (isFavVideo)
			{
				// personId and videoAmount are set on the view model before each command because
				// the commands read them from there.
				ViewModel.personId = UserAccount.GetPersonId();
				ViewModel.videoAmount = 1;
				ViewModel.DeletePersonVideo.Execute(video).Subscribe();

				isFavVideo = false;
				addFavImg.LoadPicassoFromResToImageView(this, Resource.Drawable.rating_ic_off);
			}
			else
			{
				ViewModel.personId = UserAccount.GetPersonId();
				ViewModel.videoAmount = 1;
				ViewModel.AddVideoPerson.Execute(video.Id).Subscribe();

				isFavVideo = true;
				addFavImg.LoadPicassoFromResToImageView(this, Resource.Drawable.rating_ic_on);
			}
		}

		/// <summary>
		/// Builds the scrolling content inside tn: an image container with the thumbnail and a
		/// centred play button, followed by the info box from GetVideoView.
		/// </summary>
		private void Render()
		{
			var scrollView = new ScrollView(this);
			scrollView.LayoutParameters = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
			scrollView.VerticalFadingEdgeEnabled = false;
			// FillViewport stretches the content to the full height when it is shorter than the
			// screen.
			scrollView.FillViewport = true;
			((ViewGroup)tn).AddView(scrollView);

			scrollViewContent = new LinearLayout(this);
			scrollViewContent.LayoutParameters =
				new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
			scrollViewContent.Orientation = Orientation.Vertical;
			scrollView.AddView(scrollViewContent);


			imageContainer = new RelativeLayout(this);
			imageContainer.LayoutParameters = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
			scrollViewContent.AddView(imageContainer);

			imgVideo = new ImageView(this);
			imgVideo.LayoutParameters =
				new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, 200.ToPixels());
			imgVideo.Id = NextControlId();

			(imgVideo.LayoutParameters as RelativeLayout.LayoutParams).With(lp =>
			{
				lp.TopMargin = 20.Pixels();
				lp.LeftMargin = 20.Pixels();
				lp.RightMargin = 20.Pixels();
			});

			imageContainer.AddView(imgVideo);

			// The thumbnail is loaded only for a non-blank URL. Otherwise the ImageView stays
			// empty and no spinner is created.
			if (!video.ThumbnailUrlMedium.IsNullEmptyOrWhiteSpace())
			{
				LoadImageFromUrl(video, imgVideo, new RelativeLayout(this));
			}


			var img = new ImageView(this);
			img.LayoutParameters =
				new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
			// Play overlay centred over the thumbnail. Tapping it opens the player activity.
			img.SetImageResource(Resource.Drawable.playCenter);
			img.Id = NextControlId();
			(img.LayoutParameters as RelativeLayout.LayoutParams).With(lp =>
			{
				lp.AddRule(LayoutRules.CenterInParent);
			});
			img.Click += (sender, e) =>
			{
				OpenYoutube();
			};

			imageContainer.AddView(img);

			// A failure while building the info box is logged and swallowed, so the thumbnail part
			// of the screen is still shown.
			try
			{
				scrollViewContent.AddView(GetVideoView());
			}
			catch (Exception e)
			{
				System.Console.WriteLine("Exception while creating video view -> {0}", e.Message);
			}
		}

		private void OpenYoutube()
		{
			// Nothing happens for a blank link. Otherwise the name, link and id travel as intent
			// extras named Name, Url and Id.
			if (!video.LinkYoutube.IsNullEmptyOrWhiteSpace())
			{
				var intent = new Intent(this, typeof(YoutubeViewActivity));
				intent.PutExtra("Name", video.Name);
				intent.PutExtra("Url", video.LinkYoutube);
				intent.PutExtra("Id", video.Id);

				this.StartActivity(intent);
			}
		}

		/// <summary>
		/// Builds the info box as two columns of rows: labels at a 10 left margin and values at a
		/// 130 left margin. Every row after the name is placed below the last entry in values, so
		/// values acts as the chain of anchors. For example, with no categories and no files, the
		/// description row sits directly below the name.
		/// </summary>
		private RelativeLayout GetVideoView()
		{
			int screenHeightPixels =
				DisplayHelper.GetPixelsFromDips((int)DisplayHelper.ScreenSizeDips().Height) - 10.Pixels();
			int screenWidthPixels =
				DisplayHelper.GetPixelsFromDips((int)DisplayHelper.ScreenSizeDips().Width) - 10.Pixels();

			var view = GetInfoBox("Video info");

			var wraper = new RelativeLayout(this);
			wraper.LayoutParameters =
				new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
			// The wrapper has 42dp top padding and 20dp bottom padding inside the box, with the
			// shared side margin on both sides.
			wraper.SetPadding(GlobalUI.GetInstance().BaseSideMargin, DisplayHelper.GetPixelsFromDips(42), GlobalUI.GetInstance().BaseSideMargin,
							  DisplayHelper.GetPixelsFromDips(20));
			view.AddView(wraper);

			var labels = new List<View>();
			var values = new List<View>();
			var tName = UIHelper.TextViewFactory.Create(this, "Navn", 0, 5.Pixels(), ViewGroup.LayoutParams.WrapContent, Color.Black, 14, false, GravityFlags.Left);
			(tName.LayoutParameters as RelativeLayout.LayoutParams).SetMargins(10.Pixels(), 5.Pixels(), 0.Pixels(), 0);
			tName.Id = NextControlId();
			wraper.AddView(tName);
			labels.Add(tName);

			// The name row is the first row and has no Below rule. SetSingleLine(false) lets long
			// names wrap.
			var name = UIHelper.TextViewFactory.Create(this, video.Name, 0, 5.Pixels(), ViewGroup.LayoutParams.WrapContent, Color.Black, 14, false, GravityFlags.Left);
			name.SetSingleLine(false);
			(name.LayoutParameters as RelativeLayout.LayoutParams).SetMargins(130.Pixels(), 5.Pixels(), 5.Pixels(), 0);
			name.Id = NextControlId();
			wraper.AddView(name);
			values.Add(name);

			// The category row appears only when CategoriesList() returns non-blank text.
			if (!video.CategoriesList().IsNullEmptyOrWhiteSpace())
			{
				var tKategori = UIHelper.TextViewFactory.Create(this, "Kategori", 0, 5.Pixels(), ViewGroup.LayoutParams.WrapContent, Color.Black, 14, false, GravityFlags.Left);
				(tKategori.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, values[values.Count - 1].Id);
				(tKategori.LayoutParameters as RelativeLayout.LayoutParams).SetMargins(10.Pixels(), 5.Pixels(), 5.Pixels(), 0);
				tKategori.Id = NextControlId();
				wraper.AddView(tKategori);
				labels.Add(tKategori);

				var kategori = UIHelper.TextViewFactory.Create(this, video.CategoriesList(), 0, 5.Pixels(), ViewGroup.LayoutParams.WrapContent, Color.Black, 14, false, GravityFlags.Left);
				kategori.SetSingleLine(false);
				(kategori.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, values[values.Count - 1].Id);
				(kategori.LayoutParameters as RelativeLayout.LayoutParams).SetMargins(130.Pixels(), 5.Pixels(), 5.Pixels(), 0);
				kategori.Id = NextControlId();
				wraper.AddView(kategori);
				values.Add(kategori);
			}

			if (video.Files.IsNotNull() && video.Files.Any())
			{
				// Only the first file is used, even if the list holds several.
				var file = video.Files.First();
				var tScheme = UIHelper.TextViewFactory.Create(this, "Træningskort", 0, 5.Pixels(), ViewGroup.LayoutParams.WrapContent, Color.Black, 14, false, GravityFlags.Left);
				(tScheme.LayoutParameters as RelativeLayout.LayoutParams).SetMargins(10.Pixels(), 5.Pixels(), 5.Pixels(), 0);
				(tScheme.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, values[values.Count - 1].Id);
				tScheme.Id = NextControlId();
				wraper.AddView(tScheme);
				labels.Add(tScheme);

				var trainingScheme = UIHelper.TextViewFactory.Create(this, "Vis træningskort", 0, 5.Pixels(), ViewGroup.LayoutParams.WrapContent, Color.Black, 14, false, GravityFlags.Left);
				trainingScheme.PaintFlags = PaintFlags.UnderlineText;
				(trainingScheme.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, values[values.Count - 1].Id);
				(trainingScheme.LayoutParameters as RelativeLayout.LayoutParams).SetMargins(130.Pixels(), 5.Pixels(), 5.Pixels(), 0);
				trainingScheme.Id = NextControlId();
				trainingScheme.Click += (sender, e) =>
				{
					// The web page's view model is passed through a static property that must be
					// set before the activity starts.
					WebPageActivity.ViewModelParameter = new ObjectWrapper<WebPageViewModel>(WebPageViewModel.CreateWithUrl(file.Url, "", "Træningskort", ""));
					StartActivity(new Intent(this, typeof(WebPageActivity)));
				};
				wraper.AddView(trainingScheme);
				values.Add(trainingScheme);
			}

			// The favourite row is shown only to a signed-in person and only when IsJallalix is
			// explicitly true, which is the opposite case from the delete button.
			if (UserAccount.GetPersonId() > 0 && video.IsJallalix.IsNotNull() && video.IsJallalix == true)
			{
				var tFav = UIHelper.TextViewFactory.Create(this, "Gem til favoritter", 0, 5.Pixels(), ViewGroup.LayoutParams.WrapContent, Color.Black, 14, false, GravityFlags.Left);
				// Two fixed lines so the label text can wrap within the narrow label column.
				tFav.SetLines(2);
				(tFav.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, values[values.Count - 1].Id);
				(tFav.LayoutParameters as RelativeLayout.LayoutParams).SetMargins(10.Pixels(), 5.Pixels(), 5.Pixels(), 0);
				tFav.Id = NextControlId();
				wraper.AddView(tFav);
				labels.Add(tFav);

				addFavImg = new ImageView(this);
				addFavImg.Id = NextControlId();
				addFavImg.LayoutParameters = new RelativeLayout.LayoutParams(20.Pixels(), 20.Pixels());
				(addFavImg.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, values[values.Count - 1].Id);
				(addFavImg.LayoutParameters as RelativeLayout.LayoutParams).SetMargins(130.Pixels(), 5.Pixels(), 5.Pixels(), 0);
				// At first render isFavVideo is normally still false, so the off icon is shown.
				// The subscription swaps it once the view model answers.
				if (isFavVideo)
				{
					addFavImg.LoadPicassoFromResToImageView(this, Resource.Drawable.rating_ic_on);
				}
				else
				{
					addFavImg.LoadPicassoFromResToImageView(this, Resource.Drawable.rating_ic_off);
				}
				addFavImg.Click += (sender, e) => AddToFav();
				wraper.AddView(addFavImg);
				values.Add(addFavImg);
			}

			// The description row is added last, below whichever value row came before it.
			if (!video.Description.IsNullEmptyOrWhiteSpace())
			{
				var tComment = UIHelper.TextViewFactory.Create(this, "Beskrivelse", 0, 5.Pixels(), ViewGroup.LayoutParams.WrapContent, Color.Black, 14, false, GravityFlags.Left);
				(tComment.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, values[values.Count - 1].Id);
				(tComment.LayoutParameters as RelativeLayout.LayoutParams).SetMargins(10.Pixels(), 5.Pixels(), 5.Pixels(), 0);
				tComment.Id = NextControlId();
				wraper.AddView(tComment);
				labels.Add(tComment);

				var comment = UIHelper.TextViewFactory.Create(this, video.Description, 0, 5.Pixels(), ViewGroup.LayoutParams.WrapContent, Color.Black, 14, false, GravityFlags.Left);
				comment.SetSingleLine(false);
				(comment.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, values[values.Count - 1].Id);
				(comment.LayoutParameters as RelativeLayout.LayoutParams).SetMargins(130.Pixels(), 5.Pixels(), 5.Pixels(), 0);
				comment.Id = NextControlId();
				wraper.AddView(comment);
				values.Add(comment);
			}

			return view;
		}


		/// <summary>
		/// Convenience overload that uses a 30dp height.
		/// </summary>
		private TextView GetLabel(string text)
		{
			return GetLabel(text, 30);
		}

		private TextView GetLabel(string text, int height)
		{
			// The label fills the width, and its height is forced to the given dips with the text
			// centred vertically.
			var tv = UIHelper.TextViewFactory.Create(this, text, 0, 10.Pixels(), ViewGroup.LayoutParams.MatchParent, Color.Black, 14, false, GravityFlags.Start);
			(tv.LayoutParameters as RelativeLayout.LayoutParams).With(lp =>
			{
				lp.Height = DisplayHelper.GetPixelsFromDips(height);
			});
			tv.Gravity = GravityFlags.CenterVertical;
			tv.Id = NextControlId();
			return tv;
		}

		private RelativeLayout GetInfoBox(string header)
		{
			// The factory builds the box with the given header. The box is then given LinearLayout
			// params, since it is added to the vertical scrollViewContent.
			RelativeLayout box = UIHelper.InfoBoxFactory.Create(this, DisplayHelper.GetPixelsFromDips(7), header);

			box.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent,
				ViewGroup.LayoutParams.WrapContent);

			(box.LayoutParameters as LinearLayout.LayoutParams).With(lp =>
			{
				// 30dp horizontal and 10dp vertical margins around the box.
				lp.SetMargins(margin, marginSmall, margin, marginSmall);
			});

			box.Id = NextControlId();
			return box;
		}


		/// <summary>
		/// Variant that splits the box into two vertical columns.
		/// </summary>
		private RelativeLayout GetInfoBox(string header, out LinearLayout leftView, out LinearLayout rightView)
		{
			var box = GetInfoBox(header);
			var wraper = new LinearLayout(this);
			wraper.LayoutParameters =
				new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
			wraper.SetPadding(GlobalUI.GetInstance().BaseSideMargin, DisplayHelper.GetPixelsFromDips(42), GlobalUI.GetInstance().BaseSideMargin,
							  DisplayHelper.GetPixelsFromDips(20));
			wraper.Orientation = Orientation.Horizontal;
			box.AddView(wraper);
			leftView = new LinearLayout(this);
			rightView = new LinearLayout(this);

			leftView.Id = NextControlId();
			rightView.Id = NextControlId();

			// Zero width with weights 2 and 3 splits the row 2:3. For example, 500px of space
			// gives 200px to the left column and 300px to the right.
			leftView.LayoutParameters = new LinearLayout.LayoutParams(0, ViewGroup.LayoutParams.WrapContent, 2f);
			rightView.LayoutParameters = new LinearLayout.LayoutParams(0, ViewGroup.LayoutParams.WrapContent, 3f);
			leftView.Orientation = Orientation.Vertical;
			rightView.Orientation = Orientation.Vertical;

			wraper.AddView(leftView);
			wraper.AddView(rightView);
			return box;
		}

		private void PresentLoginView()
		{
			// The callback passed to the presenter is empty, so nothing on this screen refreshes
			// after login.
			LoginPresenter.Present(this, () =>
			{
			});
		}

		private void Handle_LoginView_Close(object sender, EventArgs e)
		{
			// Dismisses the popup window shared through GlobalUI.
			GlobalUI.Instance.PopupWindow.Dismiss();
		}

		void LoginView_DismissEventsEvent(object sender, EventArgs e)
		{
			// When the login view has a pending after-dismiss action, cleanup is delayed 1500 ms;
			// otherwise it runs at once.
			var delay = (loginView.ActionAfterDismiss != BaseLoginView.DismissAction.None);

			if (delay)
			{
				new Android.OS.Handler().PostDelayed(() => FinalizeLoginView(), 1500);
				return;
			}

			FinalizeLoginView();
		}

		/// <summary>
		/// Detaches the handlers, cleans up the login view, then disposes the shared popup and
		/// clears its reference so it cannot be reused. Any exception is swallowed.
		/// </summary>
		private void FinalizeLoginView()
		{
			try
			{
				loginView.Close -= Handle_LoginView_Close;
				loginView.CleanUp();

				GlobalUI.Instance.With(gi =>
				{
					gi.PopupWindow.DismissEvent -= LoginView_DismissEventsEvent;
					gi.PopupWindow.Dispose();
					gi.PopupWindow = null;
				});
			}
			catch (Exception)
			{
			}
		}

		private void LoadImageFromUrl(Video video, ImageView imageView, RelativeLayout videoPlaceholder)
		{
			// Add the progress indicator
			var progress = new ProgressView(this, ProgressView.WheelColor.White);
			// 25dp spinner placed 20 in from the top-left corner of videoPlaceholder.
			var layoutParams = new RelativeLayout.LayoutParams(DisplayHelper.GetPixelsFromDips(25), DisplayHelper.GetPixelsFromDips(25));
			var bottomMargin = 47.ToPixels();
			var rightMargin = 32.ToPixels();
			layoutParams.SetMargins(20.Pixels(), 20.Pixels(), 0, 0);
			progress.LayoutParameters = layoutParams;
			progress.IsInRelativeParent = true;
			progress.Visibility = ViewStates.Visible;
			progress.StartProgress();
			videoPlaceholder.AddView(progress);

			// The ImageView is first dimmed
			imageView.Fade(1f, 0.35f, 500);

			// Load the images after a slight delay so that the
			// UI can complete before loading of images starts.
			new Handler().PostDelayed(() =>
			{
				// The Uri constructor throws for a relative or malformed URL. That exception is
				// sent to the same failure path as a failed download.
				try
				{
					var imgUrl = new System.Uri(video.ThumbnailUrlMedium, UriKind.Absolute);
					// DownloadAsync gets two callbacks, one for success and one for failure, and
					// each stops the spinner.
					imageView.DownloadAsync(imgUrl.AbsoluteUri, () => HandleImageLoaded(imageView, progress, videoPlaceholder, video), () => HandleImageLoadingFailed(imageView, progress), video.Name);
				}
				catch (Exception e)
				{
					System.Console.WriteLine("Exception in Load inage: {0}", e.Message);
					HandleImageLoadingFailed(imageView, progress);
				}
			}, 500);
		}

		/// <summary>
		/// Success path: the spinner stops and is hidden, and the image fades back from 0.35 to
		/// full opacity over 500 ms, reversing the earlier dimming.
		/// </summary>
		void HandleImageLoaded(ImageView imageView, ProgressView progress, RelativeLayout videoPlaceholder, Video video)
		{
			progress.StopProgress();
			progress.Visibility = ViewStates.Gone;
			imageView.Fade(0.35f, 1f, 500);
		}

		void OpenYoutube(string url)
		{
			// Opens the URL with an ACTION_VIEW intent, leaving the system to choose the handling
			// app.
			global::Android.Net.Uri uri = global::Android.Net.Uri.Parse(url);
			StartActivity(new Intent(Intent.ActionView, uri));
		}

		/// <summary>
		/// Failure path: the same spinner and fade reset as on success, then a fallback drawable
		/// replaces the image.
		/// </summary>
		static void HandleImageLoadingFailed(ImageView imageView, ProgressView progress)
		{
			// Remove the spinner
			progress.StopProgress();
			progress.Visibility = ViewStates.Gone;
			imageView.Fade(0.35f, 1f, 500);
			imageView.SetImageResource((Resource.Drawable.bno_logo_0));
		}
	}
}
