/*
 * A screen for entering car pooling, kilometres and diet for one match, backed by a
 * RefereeMatchInfoViewModel built from the intent's matchId. OnCreate builds the whole view tree
 * in code, then wires ReactiveUI bindings and subscriptions, and only then starts the load
 * command. The loaded match info drives FillContent, which shows either the form or a fallback
 * message. The driving checkbox enables or dims the kilometre and diet controls. A MessageBus
 * message triggers UpdateRefInfo, which copies the form into the view model's carPooling object
 * and runs the update command; its result comes back as a success or error hud.
 */
using System;
using System.Linq;
using System.Text;
using System.Threading;

using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using ReactiveUI;
using System.Reactive.Linq;

using TalreLio.DAL.SQLite.Entity;
using TalreLio.DAL.WebService.AppService;

using TalreLio.DAL.WebService.AppService.DTO;
using TalreLio.ViewModel;
using Android.Graphics;
using Android.Util;
using Android.Content.Res;
using SyteRo.Classes;
using SyteRo.Helper;
using AndroidX.Core.Content;
using AndroidX.Core.View;
using TalreLio.ViewModel.Base;
using SyteRo.Activities.Base;
using TalreLio;


namespace SyteRo.Activities.MatchInfo.MatchInfoSubViews
{
    using UserAccount = TalreLio.DAL.SQLite.Entity.UserAccount;
    /// <summary>
    /// The fields keep the widgets built by PrepareContent so that FillContent, UpdateRefInfo and
    /// the two toggle helpers can read and change them later.
    /// </summary>
    [Activity(Label = "MatchInfoHome", ScreenOrientation = ScreenOrientation.Portrait)]
    public class MatchInfoReferee : BaseReactiveActivity, IViewFor<RefereeMatchInfoViewModel>
    {
        /// <summary>
        /// Set only when the intent carries a "matchId" extra.
        /// </summary>
        private string matchId;
        /// <summary>
        /// Seed for generated view ids; NextControllId increments before returning, so the first id
        /// handed out is 201.
        /// </summary>
        private int controlId = 200;

        private CheckBox drivingCB;
        private CheckBox dietCB;
        private EditText kmData;
        private TextView dietText;
        private TextView KmText;

        private RelativeLayout contentContainer;
        private RelativeLayout noContentContainer;
        private RelativeLayout container;

        #region Properties

        public RefereeMatchInfoViewModel ViewModel 
        { 
            get; set; 
        }
        /// <summary>
        /// Maps the untyped IViewFor property onto the typed one; assigning an object of another
        /// type throws InvalidCastException from the cast.
        /// </summary>
        object IViewFor.ViewModel
        {
            get
            {
                return ViewModel;
            }
            set
            {
                ViewModel = (RefereeMatchInfoViewModel)value;
            }
        }

        #endregion

        #region Life-cycle

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.FrameLayout);
            // PrepareContent adds its container to this layout, so the lookup has to happen before
            // PrepareContent runs.
            this.tn = FindViewById<RelativeLayout>(Resource.Id.rootFrameLayout);

            // Grab match id
            if (this.Intent.HasExtra("matchId"))
            {
                this.matchId = this.Intent.Extras.GetString("matchId");
                // The view model gets the person id, user id and match id, and it must exist
                // before SetupRXValueObservables binds to it.
                ViewModel = new RefereeMatchInfoViewModel(UserAccount.GetPersonId(), UserAccount.GetUserId(), matchId);
            }

            this.Title = "Diæt m.v.";

            // Order matters: the bindings reference kmData and dietCB, and FillContent uses every
            // widget, so the views must exist before the observables are wired.
            this.PrepareContent();
            this.SetupRXValueObservables();

            // A message on this contract saves the current form through UpdateRefInfo; the
            // subscription is kept in valueObservables with the others.
            this.valueObservables.Add(MessageBus.Current.Listen<Object>("MatchInfoRefUpdate").Subscribe(x =>
            {
                this.UpdateRefInfo();
            }));

            // Runs last, so the RefereeMatchInfo and IsBusy subscriptions are already in place
            // when the load completes.
            ViewModel.GetRefereeMatchInfo.Execute().Subscribe();

        }

        protected override void SetupRXValueObservables()
        {
            // View calculates model properties
            this.Bind(ViewModel, vm => vm.carPooling.Kilometer, v => v.kmData.Text);
            // this.Bind is ReactiveUI's two-way binding, so the km text follows
            // carPooling.Kilometer and the diet box follows IsDiet in both directions.
            this.Bind(ViewModel, vm => vm.carPooling.IsDiet, v => v.dietCB.Checked);
            
            // Show hud, when busy
            this.valueObservables.Add(ViewModel.WhenAnyValue(x => x.IsBusy)
                .ObserveOn(SynchronizationContext.Current)
                .Subscribe(busy =>
                {
                    // ObserveOn with the context captured during OnCreate keeps ShowProgress and
                    // HideProgress on the UI thread.
                    if (busy)
                        ShowProgress(true);
                    else
                        HideProgress();
                }));

            // WhenAnyValue emits the current value immediately; SkipWhile drops only the leading
            // nulls, so FillContent first runs when match info arrives and again on every later
            // assignment.
            this.valueObservables.Add(ViewModel.WhenAnyValue(x => x.RefereeMatchInfo)
                .ObserveOn(SynchronizationContext.Current)
                .SkipWhile(x => x == null)
                .Subscribe(x =>
                {
                    FillContent();
                }));

            this.valueObservables.Add(ViewModel.WhenAnyValue(x => x.RefInfoUpdated)
                .ObserveOn(SynchronizationContext.Current)
                .SkipWhile(x => x == null)
                .Subscribe(x =>
                {
                    // The message is shown either way; IsSuccess only chooses between the success
                    // and error hud.
                    if (x.IsSuccess)
                    {
                        SyteRo.Helper.DialogHelper.Hud.ShowSuccess(this, x.Message);
                    }
                    else
                    {
                        SyteRo.Helper.DialogHelper.Hud.ShowError(this, x.Message);
                    }
                }));

          
        }

        /// <summary>
        /// Builds the layout top to bottom in code. Each id passed to AddRule(Below, ...) must
        /// already be assigned, because the rule stores the id value at that moment. Trace:
        /// container gets 201, drivingText 202, carPoolingText 203, drivingCB 204, KmText 205,
        /// kmData 206, dietText 207 and dietCB 208.
        /// </summary>
        private void PrepareContent()
        {
            container = new RelativeLayout(this)
            {
                LayoutParameters = new RelativeLayout.LayoutParams(LP.MatchParent, LP.MatchParent)
                {
                    LeftMargin = 10.Pixels(),
                    RightMargin = 10.Pixels(),
                    TopMargin = 10.Pixels(),
                    BottomMargin = 10.Pixels()
                },
                Background = ContextCompat.GetDrawable(this, Resource.Drawable.alert_Border),
                Id = NextControllId()
            };

            this.tn.AddView(container);

            // Starts fully transparent, so the form stays hidden until FillContent decides what to
            // show.
            this.contentContainer = new RelativeLayout(this)
            {
                LayoutParameters = new RelativeLayout.LayoutParams(LP.MatchParent, LP.MatchParent),
                Alpha = 0
            };


            this.container.AddView(this.contentContainer);

            TextView drivingText = new TextView(this)
            {
                LayoutParameters = new RelativeLayout.LayoutParams(LP.WrapContent, LP.WrapContent)
            };

            (drivingText.LayoutParameters as RelativeLayout.LayoutParams).TopMargin = 15.Pixels();
            (drivingText.LayoutParameters as RelativeLayout.LayoutParams).LeftMargin = 10.Pixels();
            drivingText.Id = NextControllId();
                   drivingText.SetTextColor(Color.Black);

            drivingText.Text = "Kørsel";
            this.contentContainer.AddView(drivingText);

            TextView carPoolingText = new TextView(this)
            {
                LayoutParameters = new RelativeLayout.LayoutParams(LP.WrapContent, LP.WrapContent)
            };

            (carPoolingText.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, drivingText.Id);
            (carPoolingText.LayoutParameters as RelativeLayout.LayoutParams).TopMargin = 15.Pixels();
            (carPoolingText.LayoutParameters as RelativeLayout.LayoutParams).LeftMargin = 10.Pixels();

            carPoolingText.Text = "Samkørsel";
            carPoolingText.SetTextColor(Color.Black);
            carPoolingText.Id = NextControllId();
      
            this.contentContainer.AddView(carPoolingText);

            drivingCB = new CheckBox(this)
            {
                Id = NextControllId()
            };

            this.contentContainer.AddView(drivingCB);
            // On an OS major version of 5 or higher the button tint is set directly; below that
            // the tint is applied as a background tint through ViewCompat.
            if (TalreLio.Global.Instance.OSVersion.Major >= 5)
            {
                // The disabled state is listed first and maps to LightGray, and the enabled state
                // maps to Gray. Android uses the first state set that matches, so a disabled box
                // appears light gray.
                var colorStateListChecked = new Android.Content.Res.ColorStateList(
                new int[][] {
                 new int[] {  -Android.Resource.Attribute.StateEnabled }, 
                 new int[] {  Android.Resource.Attribute.StateEnabled }
                },
                new int[] {
                 Android.Graphics.Color.LightGray.ToArgb(),
                 Android.Graphics.Color.Gray.ToArgb()
                });
                drivingCB.ButtonTintList = colorStateListChecked;
            }
            else
            {
                ViewCompat.SetBackgroundTintList(this.drivingCB, new Android.Content.Res.ColorStateList(
                    new int[][] {
                        new int[] {  -Android.Resource.Attribute.StateEnabled }, 
                        new int[] {  Android.Resource.Attribute.StateEnabled }
                    },
                    new int[] {
                        Android.Graphics.Color.LightGray.ToArgb(),
                        Android.Graphics.Color.Gray.ToArgb()
                    }));
            }

            this.drivingCB.SetTextColor(Color.Black);
            // This is set before the CheckedChange handler is attached, so no toggle helper runs
            // here.
            this.drivingCB.Checked = false;
      
            this.drivingCB.SetTextSize(ComplexUnitType.Sp, 12);

            (drivingCB.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.AlignParentRight);
            (drivingCB.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, drivingText.Id);
            (drivingCB.LayoutParameters as RelativeLayout.LayoutParams).RightMargin = 10.Pixels();
            (drivingCB.LayoutParameters as RelativeLayout.LayoutParams).TopMargin = 15.Pixels();

            // Android raises CheckedChange only when the state actually changes; checked turns the
            // kilometre and diet controls on, unchecked turns them off.
            this.drivingCB.CheckedChange += (sender, e) =>
            {
                if ((sender as CheckBox).Checked)
                {
                    TurnOnCarPooling();
                }
                else
                {
                    TurnOffCarPooling();
                }
            };



            KmText = new TextView(this)
            {
                LayoutParameters = new RelativeLayout.LayoutParams(LP.WrapContent, LP.WrapContent)
            };

            (KmText.LayoutParameters as RelativeLayout.LayoutParams).LeftMargin = 10.Pixels();
            (KmText.LayoutParameters as RelativeLayout.LayoutParams).TopMargin = 30.Pixels();
            (KmText.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, carPoolingText.Id);

            KmText.Text = "Antal km";
            KmText.Id = NextControllId();

            KmText.SetTextColor(Color.Black);


            this.contentContainer.AddView(KmText);


            // A fixed width of 50.Pixels() sized for a short number, aligned right on the
            // carPoolingText row.
            this.kmData = new EditText(this)
            {
                LayoutParameters = new RelativeLayout.LayoutParams(50.Pixels(), LP.WrapContent)
            };

            (kmData.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.AlignParentRight);
            (kmData.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, carPoolingText.Id);
            (kmData.LayoutParameters as RelativeLayout.LayoutParams).RightMargin = 10.Pixels();
            (kmData.LayoutParameters as RelativeLayout.LayoutParams).TopMargin = 20.Pixels();
      
            this.kmData.SetTextColor(Color.Black);
            // ClassNumber brings up a numeric keyboard; UpdateRefInfo still guards the parse.
            this.kmData.InputType = Android.Text.InputTypes.ClassNumber;
            this.kmData.SetLines(1);
            this.kmData.Id = NextControllId();

            this.contentContainer.AddView(kmData);

            // Diet 

            dietText = new TextView(this)
            {
                LayoutParameters = new RelativeLayout.LayoutParams(LP.WrapContent, LP.WrapContent)
            };

            (dietText.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, kmData.Id);
            (dietText.LayoutParameters as RelativeLayout.LayoutParams).TopMargin = 20.Pixels();
            (dietText.LayoutParameters as RelativeLayout.LayoutParams).LeftMargin = 10.Pixels();

            dietText.Text = "Diæt";
            dietText.SetTextColor(Color.Black);
            dietText.Id = NextControllId();

            this.contentContainer.AddView(dietText);

            dietCB = new CheckBox(this)
            {
                Id = NextControllId()
            };

            this.contentContainer.AddView(dietCB);

            // Same tint setup as drivingCB.
            if (TalreLio.Global.Instance.OSVersion.Major >= 5)
            {
                var colorStateListChecked = new Android.Content.Res.ColorStateList(
                new int[][] {
                 new int[] {  -Android.Resource.Attribute.StateEnabled }, 
                 new int[] {  Android.Resource.Attribute.StateEnabled }
                },
                new int[] {
                 Android.Graphics.Color.LightGray.ToArgb(),
                 Android.Graphics.Color.Gray.ToArgb()
                });
                dietCB.ButtonTintList = colorStateListChecked;
            }
            else
            {
                ViewCompat.SetBackgroundTintList(this.dietCB, new Android.Content.Res.ColorStateList(
                    new int[][] {
                        new int[] {  -Android.Resource.Attribute.StateEnabled }, 
                        new int[] {  Android.Resource.Attribute.StateEnabled }
                    },
                    new int[] {
                        Android.Graphics.Color.LightGray.ToArgb(),
                        Android.Graphics.Color.Gray.ToArgb()
                    }));
            }

            this.dietCB.SetTextColor(Color.Black);
            this.dietCB.Checked = false;
      
         this.dietCB.SetTextSize(ComplexUnitType.Sp, 12);

            (dietCB.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.AlignParentRight);
            (dietCB.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, kmData.Id);
            (dietCB.LayoutParameters as RelativeLayout.LayoutParams).RightMargin = 10.Pixels();
            (dietCB.LayoutParameters as RelativeLayout.LayoutParams).TopMargin = 20.Pixels();

            this.dietCB.CheckedChange += (sender, e) =>
            {
                
            };
      

        }

        #endregion

        #region Methods

        /// <summary>
        /// Copies the form into ViewModel.carPooling and runs UpdateCarPooling; the outcome returns
        /// through the RefInfoUpdated subscription.
        /// </summary>
        private void UpdateRefInfo()
        {
            try
            {
                // Empty text gives zero, and text that decimal.Parse rejects under the current
                // culture also ends at zero through the catch; for example, "12" becomes 12.
                if(TalreLio.Extensions.HasCharacters(kmData.Text))
                {
                    ViewModel.carPooling.Kilometer = decimal.Parse(kmData.Text.ToString());
                }
                else
                {
                    ViewModel.carPooling.Kilometer = decimal.Zero;
                }
            }
            catch (Exception)
            {
                ViewModel.carPooling.Kilometer = decimal.Zero;
            }
            

            // FillContent copies Id only from an existing carpool record. With Id 0 and driving
            // unchecked there is nothing to remove, so only a message is shown and no command
            // runs. Kilometer has already been overwritten above.
            if (ViewModel.carPooling.Id == 0 && drivingCB.Checked == false)
            {
                SyteRo.Helper.DialogHelper.Hud.ShowSuccess(this, "Der er allerede ikke samkørsel");
                return;
            }

            // Both flags are read straight from the checkboxes just before the command executes.
            ViewModel.carPooling.IsDiet = dietCB.Checked;
            ViewModel.carPooling.IsCarPool = drivingCB.Checked;

            ViewModel.UpdateCarPooling.Execute().Subscribe();
        }

        private void FillContent()
        {
            // When car pooling is impossible for this match, the form stays hidden and the
            // fallback message is shown instead.
            if (!ViewModel.RefereeMatchInfo.IsCarpoolingPossible)
            {
                ShowNoContentView();
                return;
            }

            // noContentContainer exists only after ShowNoContentView has run once, so it is hidden
            // here if an earlier load showed it.
            if (noContentContainer != null)
            {
                noContentContainer.Visibility = ViewStates.Gone;
            }

            this.contentContainer.Visibility = ViewStates.Visible;
            this.contentContainer.Alpha = 100;

            // When diet is not allowed, the box is forced off, disabled and dimmed, whatever the
            // stored record says.
            if (!ViewModel.RefereeMatchInfo.AllowDiet)
            {
                dietCB.Checked = false;
                dietCB.Enabled = false;
                dietCB.Alpha = 0.5f;

            }


            if (ViewModel.RefereeMatchInfo.CarPooling != null)
            {
            
                // Setting Checked raises CheckedChange only on a change, so TurnOnCarPooling is
                // also called directly in case the box was already checked.
                this.drivingCB.Checked = true;
                TurnOnCarPooling();

                ViewModel.carPooling.Id = ViewModel.RefereeMatchInfo.CarPooling.Id;
               // Diet shows as checked only when it is both stored and allowed; IsDiet true with
               // AllowDiet false leaves it unchecked.
               this.dietCB.Checked = ViewModel.RefereeMatchInfo.CarPooling.IsDiet && ViewModel.RefereeMatchInfo.AllowDiet;
                kmData.Text = ViewModel.RefereeMatchInfo.CarPooling.Kilometer.ToString();
            }
            else
            {
                // TurnOffCarPooling also resets the kilometre text to "0" and Kilometer to zero.
                this.drivingCB.Checked = false;
                this.dietCB.Checked = false;
                TurnOffCarPooling();
            }
        }

        /// <summary>
        /// Hides the form and shows the fallback view, creating it on the first call only.
        /// </summary>
        private void ShowNoContentView()
        {
            this.contentContainer.Visibility = ViewStates.Gone;

            if (noContentContainer == null)
            {
                this.noContentContainer = new RelativeLayout(this)
                {
                    LayoutParameters = new RelativeLayout.LayoutParams(LP.MatchParent, LP.MatchParent)
                };

                // The fallback view is added beside contentContainer inside the same bordered
                // container.
                this.container.AddView(this.noContentContainer);


                TextView NoContentMessageView = new TextView(this)
                {
                    LayoutParameters = new RelativeLayout.LayoutParams(LP.MatchParent, LP.MatchParent)
                };


                NoContentMessageView.Text = "Det er ikke muligt at lave samkørsel \neller diæt på denne kamp";
                NoContentMessageView.SetTextColor(Color.Black);
                NoContentMessageView.TextAlignment = TextAlignment.Center;
                // Two lines match the message's explicit line break.
                NoContentMessageView.SetLines(2);

                this.noContentContainer.AddView(NoContentMessageView);

                // A new view is visible by default, so the first call can return without setting
                // Visibility.
                return;
            }

            noContentContainer.Visibility = ViewStates.Visible;
        }

        private int NextControllId()
        {
            // Pre-increment, so consecutive calls return 201, 202, 203 and so on.
            this.controlId++;
            return this.controlId;
        }

        /// <summary>
        /// Kilometres are always enabled here; diet only when the match info allows it.
        /// </summary>
        private void TurnOnCarPooling()
        {
            // When no match info is loaded yet, diet counts as allowed; otherwise AllowDiet
            // decides whether the diet box is enabled and fully opaque.
            bool dietAllowed = ViewModel.RefereeMatchInfo == null || ViewModel.RefereeMatchInfo.AllowDiet;
            dietCB.Enabled = dietAllowed;
            dietCB.Alpha = dietAllowed ? 1 : 0.5f;
            dietText.Alpha = 1;
            kmData.Enabled = true;
            kmData.Alpha = 1;
            KmText.Alpha = 1;
        }

        private void TurnOffCarPooling()
        {
            // Besides dimming the controls, this discards any entered distance by writing "0" to
            // the field and zero to carPooling.Kilometer.
            dietCB.Enabled = false;
            dietCB.Alpha = 0.5f;
            dietText.Alpha = 0.5f;
            kmData.Text = "0";
            kmData.Enabled = false;
            kmData.Alpha = 0.5f;
            KmText.Alpha = 0.5f;
            ViewModel.carPooling.Kilometer = decimal.Zero;
        }

    #endregion



}
}
