/*
 * Screen for creating a planner team or editing one: the user enters a name, picks an image from
 * the gallery or camera, and chooses a squad and a division before saving. OnCreate takes the team
 * card view model from Global, builds every control in Render, subscribes to the
 * PlannerTeamViewModel results in SetUpRX and then loads squads. In edit mode the form is filled
 * from Global.Instance.PlannerTeam only after the squads arrive. Squad and division choices are
 * kept as list indexes, with -1 for none, and are shared by the spinner handlers and the save
 * handler. Saving runs ViewModel.SaveTeam, and on success the result dialog closes the screen,
 * first writing the edited team back to Global.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Android.OS;
using Android.Views;
using Android.Widget;
using SyteRo.Activities.Base;
using SyteRo.Classes;
using SyteRo.CustomUIControl;
using SyteRo.Factories;
using SyteRo.Helper;
using static SyteRo.Helper.UIHelper;
using AndroidX.Core.Content;
using Android.Graphics;
using TalreLio;
using Android.Content;
using Android.Content.PM;
using Android.App;
using Android.Provider;
using ReactiveUI;
using TalreLio.ViewModel;
using System.Reactive.Linq;
using TalreLio.DAL.WebService.AppService.DTO;
using SyteRo.Utilities;

namespace SyteRo.Activities.Planner.PlannerTrainingSubViews
{
    [Activity(Label = "AddTeamActivity", ScreenOrientation = ScreenOrientation.Portrait, WindowSoftInputMode = SoftInput.AdjustResize)]
    public class AddTeamActivity : BaseAppCompatActivity, IViewFor<PlannerTeamViewModel>
    {
        /// <summary>
        /// Created fresh in OnCreate before SetUpRX subscribes to its properties. The explicit
        /// IViewFor.ViewModel below casts to this type, so setting a view model of another type
        /// through the interface throws InvalidCastException.
        /// </summary>
        public PlannerTeamViewModel ViewModel { get; set; }

        object IViewFor.ViewModel
        {
            get { return this.ViewModel; }
            set { this.ViewModel = (PlannerTeamViewModel) value; }
        }

        /// <summary>
        /// Source of the squad list. selectedSquad indexes into its Squads, which GetSquads fills
        /// in LoadSquads.
        /// </summary>
        private TeamCardViewModel tcViewModel;
        private EditText txtName;

        private ComboButtonWhite squadButton;
        private ComboButtonWhite divisionButton;
        private ComboButtonWhite btnSave;

        private ExtendedImageView<RelativeLayout.LayoutParams> img;
        /// <summary>
        /// Rebuilt on each ShowImageSpinner call. The image handler maps the picked position back
        /// to an item Id through this list, so its order must match the adapter's.
        /// </summary>
        private List<ComboButtonFactory.SpinnerItemData> imgSpinnerItems;
        /// <summary>
        /// Shared by the squad and division pickers. Its Tag holds the picker type (1 squad, 2
        /// division), which HandleOnSpinnerItemSelected reads.
        /// </summary>
        private ExtendedSpinner spinner;
        private ExtendedSpinner imgSpinner;
        /// <summary>
        /// Bitmap chosen from the camera or the gallery. It is null until one is picked, is set to
        /// null again after edit data is loaded, and is disposed in OnDestroy.
        /// </summary>
        private Bitmap imageBitmap;
        /// <summary>
        /// Index into tcViewModel.Squads, or -1 for none. The squad adapter puts a placeholder at
        /// position 0, so this value equals the spinner position minus one.
        /// </summary>
        private int selectedSquad = -1;
        /// <summary>
        /// Index into GlobalUI's DivisionList, or -1 for none. The division adapter has no
        /// placeholder, so this value equals the spinner position.
        /// </summary>
        private int selectedDivision = -1;
        /// <summary>
        /// Set in OnCreate when the starting intent carries the editTeam extra. In that case
        /// plannerEditTeam holds the team taken from Global.Instance.PlannerTeam.
        /// </summary>
        private bool editTeam = false;
        private PlannerTeam plannerEditTeam;
        /// <summary>
        /// Each subscription is kept in valueObservables. ObserveOn captures
        /// SynchronizationContext.Current when this method runs, so it must be called on the UI
        /// thread, as it is from OnCreate, for the HUD and dialog calls to run there.
        /// </summary>
        private void SetUpRX()
        {
            valueObservables.Add(this.WhenAnyValue(x => x.ViewModel.IsBusy)
                .ObserveOn(SynchronizationContext.Current)
                .Subscribe(busy =>
                {
                    if (busy)
                    {
                        this.ShowSpinnerHud();
                    }
                    else
                    {
                        this.DismissHud();
                    }
                })
            );
            // SkipWhile drops the initial null values, so no dialog appears until SaveTeam
            // produces a result. The dialog reads the property again rather than using x.
            valueObservables.Add(this.WhenAnyValue(vm => vm.ViewModel.TeamCreatedResult)
                .SkipWhile(x => x == null)
                .ObserveOn(SynchronizationContext.Current)
                .Subscribe(x =>
                {
                    DialogHelper.ShowConfirmation(this, "Info", ViewModel.TeamCreatedResult.Message, "Ok", (obj) =>
                    {
                        if (ViewModel.TeamCreatedResult.IsSuccess)
                        {
                            // In edit mode HandleSaveButtonClick replaced plannerEditTeam with the
                            // team just saved, so Global receives the new values before Finish.
                            if (editTeam)
                            {
                                Global.Instance.PlannerTeam = plannerEditTeam;
                            }
                            Finish();
                        }

                    });
                })
            );
            // Same flow as the creation result, but for an update. Both subscriptions stay active,
            // and whichever result property the view model sets drives the dialog.
            valueObservables.Add(this.WhenAnyValue(vm => vm.ViewModel.TeamUpdatedResult)
                .SkipWhile(x => x == null)
                .ObserveOn(SynchronizationContext.Current)
                .Subscribe(x =>
                {
                    DialogHelper.ShowConfirmation(this, "Info", ViewModel.TeamUpdatedResult.Message, "Ok", (obj) =>
                    {
                        if (ViewModel.TeamUpdatedResult.IsSuccess)
                        {
                            if (editTeam)
                            {
                                Global.Instance.PlannerTeam = plannerEditTeam;
                            }
                            Finish();
                        }
                    });
                })
            );
        }

        /// <summary>
        /// The order of calls matters. ViewModel must exist before SetUpRX watches it.
        /// plannerEditTeam and editTeam must be set before LoadSquads, whose callback reads them.
        /// Render must create squadButton and the other controls before LoadSquads and
        /// SetupEditTeamData touch them.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            tcViewModel = Global.GetTeamCardViewModel();
            ViewModel = new PlannerTeamViewModel();
            SetContentView(Resource.Layout.other_plannerConfig);
            ContentLayout = FindViewById<RelativeLayout>(Resource.Id.contentLayout);
            FindViewById<ImageView>(Resource.Id.back).LoadImageResource(this, Resource.Drawable.icon_back_green);
            SetupNavigationBar(true, false, false);
            // Only the presence of the extra is checked; its value is ignored.
            if (Intent.HasExtra("editTeam"))
            {
                plannerEditTeam = Global.Instance.PlannerTeam;
                editTeam = true;
            }
            HideBottomBar();
            Render();
            SetUpRX();
            LoadSquads();
            // Writes the OS major version to the console. The same value selects the spinner path
            // in ShowSpinner and ShowImageSpinner.
            Console.WriteLine(Global.Instance.OSVersion.Major);


        }

        /// <summary>
        /// Releases the native memory of the picked image, and the field is set to null afterwards.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();

            if(imageBitmap != null)
            {
                imageBitmap.Dispose();
                imageBitmap = null;
            }
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            // Request code 3 comes from the camera item and code 4 from the gallery chooser;
            // HandleOnProfileImageSpinnerItemSelected starts both.
            switch (requestCode)
            {
                case 3: // Camera
                    // The camera screen hands its bitmap over through the shared
                    // GlobalUI.Instance.CameraImage. It is cleared once taken, so a later result
                    // cannot reuse it.
                    if (resultCode == Result.Ok && GlobalUI.Instance.CameraImage != null)
                    {
                        imageBitmap = GlobalUI.Instance.CameraImage;
                        img.LoadBitmap(imageBitmap);
                        GlobalUI.Instance.CameraImage = null;
                    }
                    break;

                case 4:
                    // For the gallery the result code is not checked; a missing intent or URI
                    // leaves the current image in place.
                    if (data != null && data.Data != null)
                    {
                        // Handle the gallery image selection
                        ProcessPickedImage(data.Data);
                    }
                    break;
            }
        }
        /// <summary>
        /// Fills the form from plannerEditTeam. LoadSquads calls this only after the squad list has
        /// arrived, because the squad index is found by searching tcViewModel.Squads.
        /// </summary>
        public void SetupEditTeamData()
        {
            // Any error while loading the team image from its URL is swallowed, so the rest of the
            // form still fills without an image.
            try
            {
                if (plannerEditTeam.ImageUrl.HasVisibleCharacters())
                {
                    img.LoadFromUrlAndSetBitmapAsJALLALIXImage(plannerEditTeam.ImageUrl);
                }
            }
            catch(Exception e) { }
            // From here imageBitmap stays null until the camera or the gallery sets it.
            // HandleSaveButtonClick then takes the image data from img.bitmap when the edited team
            // has an image URL.
            imageBitmap = null;

            txtName.Text = plannerEditTeam.Name;
            
            // The button texts come straight from the stored names, even when the loops below find
            // no matching list entry.
            if(plannerEditTeam.SquadName.HasVisibleCharacters())
            {
                squadButton.SetText(plannerEditTeam.SquadName);
            }
            
            if(plannerEditTeam.DivisionName.HasVisibleCharacters())
            {
                divisionButton.SetText(plannerEditTeam.DivisionName);
            }
            // Neither loop breaks, so with duplicate Ids the last match wins. With no match,
            // selectedSquad keeps the -1 set by LoadSquads. For example, SquadId 7 found at index
            // 2 gives selectedSquad 2, which the picker shows at position 3.
            for (int i = 0; i < tcViewModel.Squads.Count; i++)
            {
                if (tcViewModel.Squads[i].Id == plannerEditTeam.SquadId)
                {
                    selectedSquad = i;
                }
            }
            // DivisionList Ids are strings, so the team's numeric DivisionId is compared through
            // ToString. HandleSaveButtonClick converts back with ToInt.
            for (int i = 0; i < GlobalUI.GetInstance().DivisionList.Count; i++)
            {
                if (GlobalUI.GetInstance().DivisionList[i].Id == plannerEditTeam.DivisionId.ToString())
                {
                    selectedDivision = i;
                }
            }
        }
        /// <summary>
        /// Builds the form in code inside ContentLayout: a ScrollView holding one info box whose
        /// children are stacked by RelativeLayout Below rules. The order is image box, name label,
        /// name field, squad label, squad button, division label, division box and save box. Each
        /// Below rule needs the Id of the view above it, so each Id is assigned from NextControlId
        /// before it is referenced.
        /// </summary>
        private void Render()
        {
            int buttonHeights = DisplayHelper.GetPixelsFromDips(30);
            int controlWidths = AndroidViewExtensions.Pixels(220);
            int boxHeights = DisplayHelper.GetPixelsFromDips((int)DisplayHelper.ScreenSizeDips().Height) - AndroidViewExtensions.Pixels(10);
            // Screen width converted from dips to pixels, less Pixels(10). This is the ScrollView
            // width, next to its 10-unit left and right margins.
            int boxWidths = DisplayHelper.GetPixelsFromDips((int)DisplayHelper.ScreenSizeDips().Width) - AndroidViewExtensions.Pixels(10);

            // A ScrollView takes a single child, so every field goes into infoBox rather than
            // directly into the ScrollView.
            ScrollView view = new ScrollView(this);

            view.LayoutParameters = new RelativeLayout.LayoutParams(boxWidths, LP.WrapContent)
            {
                LeftMargin = AndroidViewExtensions.Pixels(10),
                RightMargin = AndroidViewExtensions.Pixels(10),
                TopMargin = AndroidViewExtensions.Pixels(10)
            };

            view.Background = ContextCompat.GetDrawable(this, Resource.Drawable.bg_jallalixBgLight);
            view.VerticalFadingEdgeEnabled = false;

            ContentLayout.AddView(view);

            RelativeLayout infoBox = GetInfoBox("");
            infoBox.SetGravity(GravityFlags.Center);
            infoBox.Id = NextControlId();
            (infoBox.LayoutParameters as RelativeLayout.LayoutParams).With(lp =>
            {
                lp.SetMargins(0, AndroidViewExtensions.Pixels(10), 0, AndroidViewExtensions.Pixels(10));
            });

            view.AddView(infoBox);

            RelativeLayout box = new RelativeLayout(this);
            
            box.LayoutParameters = new RelativeLayout.LayoutParams(LP.MatchParent, LP.WrapContent);
            box.SetGravity(GravityFlags.Center);

            (box.LayoutParameters as RelativeLayout.LayoutParams).With(lp =>
            {
                lp.SetMargins(0, AndroidViewExtensions.Pixels(20), 0, 0);
            });

            box.Id = NextControlId();
            infoBox.AddView(box);

            // The 150-unit round image also acts as the image picker: a click opens the gallery,
            // camera and cancel menu.
            img = new ExtendedImageView<RelativeLayout.LayoutParams>(this, 0, 0, AndroidViewExtensions.ToPixels(150), AndroidViewExtensions.Pixels(150))
            {
                Id = NextControlId()
            };
            img.SetBackgroundColor(Color.White);
            img.SetGravity(GravityFlags.Center);
            img.SetBackgroundResource(Resource.Drawable.img_border_circle);
            img.imgMain.SetImageResource(Resource.Drawable.icon_add_image);
            img.SetPadding(AndroidViewExtensions.Pixels(7), AndroidViewExtensions.Pixels(7), AndroidViewExtensions.Pixels(7), AndroidViewExtensions.Pixels(7));
            (img.LayoutParameters as RelativeLayout.LayoutParams).TopMargin = AndroidViewExtensions.ToPixels(20);
            img.Click += (sender, e) =>
            {
                ShowImageSpinner();
            };

            // On the newer-OS path, ShowImageSpinner later looks up an ExtendedSpinner inside img
            // by a fixed id.
            ComboButtonFactory.Configure(this, img, SpinnerMode.Dialog);
            box.AddView(img);


            TextView lblName = UIHelper.TextViewFactory.Create(this, "Hold navn *", 0, 0, -1, Color.Black, 13, true, GravityFlags.Center);
            lblName.Id = NextControlId();
            (lblName.LayoutParameters as RelativeLayout.LayoutParams).With(lp =>
            {
                lp.TopMargin = AndroidViewExtensions.Pixels(15);
                lp.AddRule(LayoutRules.Below, box.Id);
            });

            infoBox.AddView(lblName);


            txtName = new EditTextFactory<RelativeLayout>().SimpleEditTextBox(this);
            txtName.Id = NextControlId();
            txtName.SetTextColor(Color.Black);
            txtName.SetTextSize(Android.Util.ComplexUnitType.Sp, 12);
            txtName.SetSingleLine(true);
            txtName.LayoutParameters = new RelativeLayout.LayoutParams(controlWidths, LP.WrapContent);
            (txtName.LayoutParameters as RelativeLayout.LayoutParams).With(lp =>
            {
                lp.AddRule(LayoutRules.Below, lblName.Id);
                lp.AddRule(LayoutRules.CenterHorizontal);
                lp.TopMargin = AndroidViewExtensions.Pixels(5);
            });

            infoBox.AddView(txtName);

            TextView lblSquadName = UIHelper.TextViewFactory.Create(this, "Trup", 0, 0, LP.MatchParent, Color.Black, 13, true, GravityFlags.Center);
            lblSquadName.Id = NextControlId();

            (lblSquadName.LayoutParameters as RelativeLayout.LayoutParams).With(lp =>
            {
                lp.TopMargin = AndroidViewExtensions.Pixels(15);
                lp.AddRule(LayoutRules.Below, txtName.Id);
            });

            infoBox.AddView(lblSquadName);

            squadButton = new ComboButtonWhite(this, "Ikke valgt", 16.0f);
            squadButton.Id = NextControlId();
            squadButton.LayoutParameters = new RelativeLayout.LayoutParams(controlWidths, buttonHeights);
            (squadButton.LayoutParameters as RelativeLayout.LayoutParams).With(lp =>
            {
                lp.TopMargin = AndroidViewExtensions.Pixels(5);
                lp.AddRule(LayoutRules.Below, lblSquadName.Id);
                lp.AddRule(LayoutRules.CenterHorizontal);
            });
            infoBox.AddView(squadButton);
            // Type 1 tells ShowSpinner to fill the squad list, and the same number is stored in
            // the spinner Tag.
            squadButton.Click += (sender, e) =>
            {
                ShowSpinner(1, "Vælg trup", squadButton);
            };

            TextView lbldivision = UIHelper.TextViewFactory.Create(this, "Aldersgruppe", 0, 0, -1, Color.Black, 13, true, GravityFlags.Center);
            lbldivision.Id = NextControlId();

            (lbldivision.LayoutParameters as RelativeLayout.LayoutParams).With(lp =>
            {
                lp.TopMargin = AndroidViewExtensions.Pixels(20);
                lp.AddRule(LayoutRules.Below, squadButton.Id);
            });

            infoBox.AddView(lbldivision);

            // The division button goes inside box2 rather than directly into infoBox. box3 and the
            // save button are positioned Below box2.
            RelativeLayout box2 = new RelativeLayout(this);
            box2.Id = NextControlId();
            box2.LayoutParameters = new RelativeLayout.LayoutParams(LP.MatchParent, LP.WrapContent);
            box2.SetGravity(GravityFlags.Center);
            (box2.LayoutParameters as RelativeLayout.LayoutParams).With(lp =>
            {
                lp.TopMargin = AndroidViewExtensions.Pixels(5);
                lp.AddRule(LayoutRules.Below, lbldivision.Id);
            });
            box2.Id = NextControlId();
            infoBox.AddView(box2);
            divisionButton = new ComboButtonWhite(this, "Ikke valgt", 16.0f);
            divisionButton.Id = NextControlId();
            divisionButton.LayoutParameters = new RelativeLayout.LayoutParams(controlWidths, buttonHeights);
            (lbldivision.LayoutParameters as RelativeLayout.LayoutParams).With(lp =>
            {
                lp.AddRule(LayoutRules.CenterHorizontal);
            });
            box2.AddView(divisionButton);
            divisionButton.Click += (sender, e) =>
            {
                ShowSpinner(2, "Vælg aldersgruppe", divisionButton);
            };

            RelativeLayout box3 = new RelativeLayout(this);
            box3.Id = NextControlId();
            box3.LayoutParameters = new RelativeLayout.LayoutParams(LP.MatchParent, LP.WrapContent);
            box3.SetGravity(GravityFlags.Center);
            box3.SetPadding(0, AndroidViewExtensions.ToPixels(30), 0, AndroidViewExtensions.ToPixels(20));
            (box3.LayoutParameters as RelativeLayout.LayoutParams).With(lp =>
            {
                lp.AddRule(LayoutRules.Below, box2.Id);
            });
            box3.Id = NextControlId();

            infoBox.AddView(box3);


            btnSave = new ComboButtonWhite(this, "Gem", GravityFlags.Center);
            btnSave.LayoutParameters = new RelativeLayout.LayoutParams(controlWidths, DisplayHelper.GetPixelsFromDips(35));
            (btnSave.LayoutParameters as RelativeLayout.LayoutParams).With(lp =>
            {
                lp.AddRule(LayoutRules.CenterHorizontal);
            });
            box3.AddView(btnSave);
            // Save only validates and submits; the screen is closed by the result subscriptions in
            // SetUpRX.
            btnSave.Click += HandleSaveButtonClick;
        }

        /// <summary>
        /// Opens the squad picker (type 1) or the division picker (type 2). With OS major version 4
        /// or higher it uses the combo button's own inner spinner. Otherwise one hidden spinner is
        /// created once, added to ContentLayout and reused for both types.
        /// </summary>
        private void ShowSpinner(int type, string title, ComboButtonWhite combo)
        {
            if (Global.Instance.OSVersion.Major >= 4)
            {
                spinner = combo.InnerSpinner;

                if (spinner != null)
                {
                    spinner.Visible();

                    // The lambda reads the spinner field when it runs, not the instance it saw
                    // here, so it passes the most recently assigned spinner to the handler.
                    spinner.ItemSelectedAction = selectedIndex =>
                    {
                        HandleOnSpinnerItemSelected(spinner, selectedIndex);
                    };
                }
            }
            else
            {
                if (spinner == null)
                {
                    spinner = new ExtendedSpinner(this);
                    spinner.Visibility = ViewStates.Invisible;
                    ContentLayout.AddView(spinner);

                    spinner.ItemSelectedAction = selectedIndex =>
                    {
                        HandleOnSpinnerItemSelected(spinner, selectedIndex);
                    };
                }
            }

            // Selection example: with selectedSquad 2 the squad list opens on position 3 because
            // of the leading placeholder, and with -1 it opens on the placeholder at 0. Divisions
            // use selectedDivision unchanged.
            int selectedIndexToUse = 0;
            ArrayAdapter<ComboButtonFactory.SpinnerItemData> adapter = ComboButtonFactory.CreateAdapter(this);

            switch (type)
            {
                case 1: // squad
                    adapter.Add("Ikke valgt");
                    selectedIndexToUse = selectedSquad + 1;
                    tcViewModel.Squads.ForEach(s =>
                    {
                        adapter.Add(s.Name);
                    });
                    break;

                case 2: // division
                    selectedIndexToUse = selectedDivision;
                    GlobalUI.GetInstance().DivisionList.ForEach(d =>
                    {
                        adapter.Add(d.DisplayText);
                    });
                    break;
            }

            spinner.Prompt = title;
            // HandleOnSpinnerItemSelected reads the Tag back to tell which list was shown.
            spinner.Tag = type;
            spinner.Adapter = adapter;
            spinner.SetSelection(selectedIndexToUse);
            // PerformClick opens the list at once, so the combo button only acts as a trigger.
            spinner.PerformClick();
        }

        /// <summary>
        /// Uses the spinner's SelectedItemPosition rather than the index passed in. Squad position
        /// 0 is the placeholder, so it becomes -1 and the button shows the not-chosen text;
        /// position 3 becomes squad index 2. Division positions map directly to DivisionList
        /// indexes.
        /// </summary>
        private void HandleOnSpinnerItemSelected(ExtendedSpinner es, int selectedIndex)
        {
            switch ((int)es.Tag)
            {
                case 1: // squad
                    selectedSquad = es.SelectedItemPosition - 1;
                    if (selectedSquad >= 0)
                    {
                        squadButton.SetText(tcViewModel.Squads[selectedSquad].Name);
                    }
                    else
                    {
                        squadButton.SetText("Ikke valgt");
                    }
                    break;

                case 2: // division
                    selectedDivision = es.SelectedItemPosition;
                    if (selectedDivision >= 0)
                    {
                        divisionButton.SetText(GlobalUI.Instance.DivisionList[selectedDivision].DisplayText);
                    }
                    else
                    {
                        divisionButton.SetText("Ikke valgt");
                    }
                    break;
            }
        }

        /// <summary>
        /// Wraps the box from InfoBoxFactory with match-parent width, wrap-content height, equal
        /// margins on all four sides and extra bottom padding.
        /// </summary>
        private RelativeLayout GetInfoBox(string header)
        {
            int margin = DisplayHelper.GetPixelsFromDips(10);

            RelativeLayout box = InfoBoxFactory.Create(this, DisplayHelper.GetPixelsFromDips(7), header);
            box.LayoutParameters = new RelativeLayout.LayoutParams(LP.MatchParent, LP.WrapContent);
            (box.LayoutParameters as RelativeLayout.LayoutParams).With(lp =>
            {
                lp.SetMargins(margin, margin, margin, margin);
            });
            box.SetPadding(0, 0, 0, AndroidViewExtensions.Pixels(10));
            box.Id = NextControlId();

            return box;
        }

        /// <summary>
        /// Shows a progress wheel on the squad button while tcViewModel.GetSquads runs. Both
        /// callbacks post to the main looper because they touch views. On success the selection
        /// resets to none, or the button reports that no squads are available when NotNullAndAny is
        /// false. Edit data is filled only on the success path.
        /// </summary>
        private void LoadSquads()
        {
            squadButton.StartProgress(ProgressView.WheelColor.White).With(p =>
            {
                (p.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.AlignParentLeft);
                (p.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.CenterVertical);
                (p.LayoutParameters as RelativeLayout.LayoutParams).LeftMargin = AndroidViewExtensions.Pixels(10);
            });

            tcViewModel.GetSquads(() =>
            {
                new Handler(Looper.MainLooper).Post(() =>
                {
                    squadButton.StopProgress();

                    if (tcViewModel.Squads.NotNullAndAny())
                    {
                        selectedSquad = -1;
                        squadButton.SetText(TXT.Get("not_chosen"));
                    }
                    else
                    {
                        squadButton.SetText(TXT.Get("no_squads_available_short"));
                    }

                    if (editTeam)
                    {
                        SetupEditTeamData();
                    }
                });
            }, (ex, err) =>
            {
                new Handler(Looper.MainLooper).Post(() =>
                {
                    squadButton.SetText(TXT.Get("no_squads_available_short"));
                    squadButton.StopProgress();
                    DialogHelper.ShowAlertDialog(this, TXT.Get("woops_error_while_loading_", "squads"), TXT.Get("error"));
                });
            });
        }

        /// <summary>
        /// Returns the form to its empty state on the main thread: both selections go to -1, and
        /// the placeholder image, an empty name and the not-chosen texts come back.
        /// </summary>
        private void ResetFields()
        {
            this.RunOnMainThread(() =>
            {
                selectedSquad = -1;
                selectedDivision = -1;
                img.imgMain.SetImageResource(Resource.Drawable.icon_add_image);
                txtName.Text = "";
                squadButton.SetText("Ikke valgt");
                divisionButton.SetText("Ikke valgt");
            });
        }

        /// <summary>
        /// Only the name is required, and whitespace-only text counts as empty. An alert is shown
        /// and false is returned, so the save is skipped.
        /// </summary>
        private bool ValidateUserInputs()
        {
            if (string.IsNullOrWhiteSpace(txtName.Text))
            {
                DialogHelper.ShowAlertDialog(this, "Du skal skal angive et navn", "");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Builds a new PlannerTeam from the form instead of modifying plannerEditTeam, then runs
        /// ViewModel.SaveTeam. The outcome arrives through TeamCreatedResult or TeamUpdatedResult
        /// in SetUpRX.
        /// </summary>
        private void HandleSaveButtonClick(object sender, EventArgs e)
        {
            if (ValidateUserInputs())
            {
                PlannerTeam team = new PlannerTeam()
                {
                    Name = txtName.Text
                };

                // A picked bitmap is used when its upload data differs from "0". Otherwise, for an
                // edited team with an image URL, the data comes from the bitmap held by img, which
                // SetupEditTeamData loaded from that URL.
                if(imageBitmap.ToImageDataForUpload() != "0")
                {
                    team.ImageData = imageBitmap.ToImageDataForUpload();
                }
                else if(plannerEditTeam != null && plannerEditTeam.ImageUrl != null && plannerEditTeam.ImageUrl.HasVisibleCharacters())
                {
                    team.ImageData = img.bitmap.ToImageDataForUpload();
                }

                // A squad is copied only for an index of 0 or more, so a -1 selection leaves
                // SquadId and SquadName unset.
                if (selectedSquad.IsNotNull() && selectedSquad > -1)
                {
                    team.SquadId = tcViewModel.Squads[selectedSquad].Id;
                    team.SquadName = tcViewModel.Squads[selectedSquad].Name;
                }

                // Division data is copied only when the index is above 0. The string Id from
                // DivisionList is converted with ToInt.
                if (selectedDivision > 0)
                {
                    team.DivisionId = GlobalUI.GetInstance().DivisionList[selectedDivision].Id.ToInt();
                    team.DivisionName = GlobalUI.GetInstance().DivisionList[selectedDivision].DisplayText;
                }

                // In edit mode the new team takes the old Id, or 0 when IsNotNull is false. It
                // also replaces plannerEditTeam, so the success dialog can store it in Global.
                if(editTeam)
                {
                    team.Id = plannerEditTeam.Id.IsNotNull() ? plannerEditTeam.Id : 0;
                    plannerEditTeam = team;
                }

                // The returned observable is subscribed only to start the save; its values are
                // unused because the outcome is read from the result properties watched in
                // SetUpRX.
                ViewModel.SaveTeam.Execute(team).Subscribe();
            }
        }

        /// <summary>
        /// Opens the image source menu. With OS major version 4 or higher it uses the spinner found
        /// inside img by a fixed id. Otherwise a hidden spinner is created once in ContentLayout,
        /// and later calls reset it.
        /// </summary>
        private void ShowImageSpinner()
        {
            if (Global.Instance.OSVersion.Major >= 4)
            {
                imgSpinner = img.FindViewById<ExtendedSpinner>(50010);

                if (imgSpinner != null)
                {
                    imgSpinner.Visible();

                    imgSpinner.ItemSelectedAction = selectedIndex =>
                    {
                        HandleOnProfileImageSpinnerItemSelected(selectedIndex);
                    };
                }
            }
            else
            {
                if (imgSpinner == null)
                {
                    imgSpinner = new ExtendedSpinner(this);
                    imgSpinner.Visibility = ViewStates.Invisible;
                    ContentLayout.AddView(imgSpinner);

                    imgSpinner.ItemSelectedAction = selectedIndex =>
                    {
                        HandleOnProfileImageSpinnerItemSelected(selectedIndex);
                    };
                }
                else
                {
                    imgSpinner.Reset();
                }
            }

            ArrayAdapter<ComboButtonFactory.SpinnerItemData> adapter = ComboButtonFactory.CreateAdapter(this);
            imgSpinnerItems = new List<ComboButtonFactory.SpinnerItemData>();
            // HandleOnProfileImageSpinnerItemSelected switches on these Id strings. The adapter
            // only receives DisplayText in the same order, so list and adapter positions line up.
            imgSpinnerItems.Add(new ComboButtonFactory.SpinnerItemData("gallery", "Vælg i bibliotek", string.Empty, 1)); // 1
            imgSpinnerItems.Add(new ComboButtonFactory.SpinnerItemData("camera", "Tag billede", string.Empty, 2)); // 2
            imgSpinnerItems.Add(new ComboButtonFactory.SpinnerItemData("cancel", "Annuller", string.Empty, 3)); // 3

            foreach (ComboButtonFactory.SpinnerItemData data in imgSpinnerItems)
            {
                adapter.Add(data.DisplayText);
            }

            imgSpinner.Prompt = "";
            imgSpinner.Adapter = adapter;
            // Preselects the last entry, cancel at index 2, so the menu opens on the item that
            // does nothing.
            imgSpinner.SetSelection(imgSpinnerItems.Count - 1);
            imgSpinner.PerformClick();
        }

        /// <summary>
        /// Maps the position back through imgSpinnerItems. Camera starts CameraActivity with
        /// request code 3, gallery opens the chooser with code 4, and cancel matches no case.
        /// Exceptions, such as an out-of-range position, are only logged.
        /// </summary>
        private void HandleOnProfileImageSpinnerItemSelected(int selectedIndex)
        {
            try
            {
                switch (imgSpinnerItems[selectedIndex].Id)
                {
                    case "camera":
                        StartActivityForResult(new Intent(this, typeof(Camera.CameraActivity)), 3);
                        break;
                    case "gallery":
                        {
                            PickGalleryImage();
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }
        /// <summary>
        /// Requests any image type through ACTION_GET_CONTENT wrapped in a chooser. The result
        /// returns to OnActivityResult under code 4.
        /// </summary>
        private void PickGalleryImage()
        {
            Intent intent = new Intent();
            intent.SetType("image/*");
            intent.SetAction(Intent.ActionGetContent);
            StartActivityForResult(Intent.CreateChooser(intent, "Vælg billede"), 4);
        }

        /// <summary>
        /// Decodes the picked image and passes it through BitmapUtils.FixOrientation on a
        /// thread-pool task, showing a HUD meanwhile. imageBitmap is assigned on that background
        /// thread, and RunOnUiThread sends the HUD dismissal and the image update back to the UI
        /// thread. A failure in either step closes the HUD and shows an error alert.
        /// </summary>
        private void ProcessPickedImage(Android.Net.Uri uri)
        {
            Task.Run(async () =>
            {
                RunOnUiThread(() => {
                    DialogHelper.Hud.ShowSpinner(this, "Behandler billedet...");
                });

                try
                {
                    var originalBitmap = MediaStore.Images.Media.GetBitmap(ContentResolver, uri);
                    var fixedBitmap = await BitmapUtils.FixOrientation(this, originalBitmap, uri, false);

                    imageBitmap = fixedBitmap;

                    RunOnUiThread(() => {
                        DialogHelper.Hud.Dismiss(this);
                        img.LoadBitmap(imageBitmap);
                    });
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                    RunOnUiThread(() => {
                        DialogHelper.Hud.Dismiss(this);
                        DialogHelper.ShowAlertDialog(this, "Der opstod en fejl under behandling af billedet. Prøv venligst igen.", "Fejl");
                    });
                }
            });
        }
    }
}
