/*
 * Runs a logged-in user's questionnaire screen. It first asks a SurveyViewModel whether the person
 * has already answered the survey, and only if not does it load the survey, store it in
 * Global.Instance.Survey and show one question at a time. Questions of type 1 appear as a tappable
 * list of answer choices and any other type as a free-text box with a Next button. Both paths
 * record a SurveyAnswer in the shared answers list and move questionId on through UpdateCount and
 * UpdateView. After the last question the whole list is submitted through a fresh model, and a
 * thank-you message replaces the question views. Each server step wires its handlers on a new
 * SurveyViewModel, and the UI changes made from its events go through RunOnUiThread.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Util;
using Android.Widget;
using TalreLio;
using TalreLio.DAL.SQLite.Entity;
using TalreLio.DAL.WebService.AppService.DTO;
using TalreLio.ViewModel;
using SyteRo.Helper;
using SyteRo.CustomUIControl;
using Android.Views;
using Java.Lang;
using Android.Graphics;
using SyteRo.Factories;
using AndroidX.Core.Content;
using Android.Text;
using SyteRo.Classes;

namespace SyteRo.Activities.UserAccount.Survey
{
    [Activity(Label = "Spørgeskema", ScreenOrientation = ScreenOrientation.Landscape )]
    public class SurveyActivity : BaseActivity
    {
        /// <summary>
        /// Replaced by a new SurveyViewModel at each server step (answered check, survey load,
        /// submit), so it refers to the model of the most recent step, whose events are the ones
        /// wired.
        /// </summary>
        SurveyViewModel model;

        private string surveyId;
        private string surveyInvitationId;
        /// <summary>
        /// Zero-based index into Global.Instance.Survey.Questions of the question on screen;
        /// UpdateCount raises it and the toolbar's previous button lowers it.
        /// </summary>
        private int questionId;

        /// <summary>
        /// Stays null until the first answer. An answer for a question seen before replaces the
        /// entry at list index questionId, otherwise it is appended, so answering in order leaves
        /// entry n holding question n's answer.
        /// </summary>
        List<SurveyAnswer> answers;

        private ListView listView;
        private RelativeLayout barOuter;
        private RelativeLayout listViewLayout;
        private TextView questionLabel;
        private EditText txtAnswer;
        private ShinyButton btnNext;
        private RelativeLayout questionTypeTwoContainer;
        private TextView questionTypeTwoQuestionLabel;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.Activity_Survey_1s);

            contentLayout = FindViewById<RelativeLayout>(Resource.Id.contentLayout);
            FindViewById<ImageView>(Resource.Id.imageViewBackground).LoadImageResource(this, Resource.Drawable.BackgroundPortrait);

            SetTitle("Spørgeskema");

            SetupNavigationBar(true, true, false);
            SetupToolbar();

            // Checked before any intent extras are read, so a logged-out user is sent away without
            // any request being made.
            if (!TalreLio.DAL.SQLite.Entity.UserAccount.IsLoggedIn())
            {
                SendUserToMain();
                return;
            }

            if (!Intent.HasExtra("surveyId"))
            {
                ShowNoResultMessage(Color.DarkGray, "Spørgeskemaet kan ikke vises");
                return;
            }

            ShowProgress(false); // skal være inden getsurey kald
            surveyId = Intent.Extras.GetString("surveyId");

            // A missing or empty invitation id is passed on to the view model as "0".
            if (Intent.HasExtra("surveyInvitationId") && !string.IsNullOrEmpty(Intent.Extras.GetString("surveyInvitationId")))
            {
                surveyInvitationId = Intent.Extras.GetString("surveyInvitationId");
            }
            else
                surveyInvitationId = "0";

            // The handlers are attached before GetSurveyAnswered is called, so the result event
            // cannot fire with nothing listening.
            WireSurveyAnsweredModel();
            model.GetSurveyAnswered(TalreLio.DAL.SQLite.Entity.UserAccount.GetPersonId().ToString(), surveyId, surveyInvitationId);
        }

        /// <summary>
        /// Clears the survey shared through Global.Instance, which Render, UpdateCount, UpdateView
        /// and LoadNewQuestion read while this screen is open.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            Global.Instance.Survey = null;
        }

        protected override void OnResume()
        {
            base.OnResume();
            Classes.AppAnalyticsTracker.TrackPageView ( "UserAccount/Survey", null );
        }

        /// <summary>
        /// Has two modes. The first call builds the free-text view (question label, text box, Next
        /// button) and returns without showing the keyboard. Later calls reuse those views, set the
        /// label, show the keyboard and restore an earlier answer. Render calls it and then reaches
        /// it again through UpdateView and LoadNewQuestion, so on the first text question both
        /// modes run in the same pass.
        /// </summary>
        private void GetQuestionTypeTwo(Question q)
        {
            if (questionTypeTwoContainer == null)
            {
                questionTypeTwoContainer = new RelativeLayout(this)
                {
                    LayoutParameters = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent)
                };
                // These ids let the Below layout rules on the text box and the button refer to the
                // views above them.
                questionTypeTwoContainer.Id = 2131;
                contentLayout.AddView(questionTypeTwoContainer);

                RelativeLayout container = new RelativeLayout(this);
                var containerParams = new RelativeLayout.LayoutParams(LP.MatchParent, LP.WrapContent)
                {
                    LeftMargin = AndroidViewExtensions.Pixels(10),
                    RightMargin = AndroidViewExtensions.Pixels(10),
                    TopMargin = AndroidViewExtensions.Pixels(10),
                    BottomMargin = AndroidViewExtensions.Pixels(10)
                };

                // Tapping the empty area around the views closes the keyboard, but only while the
                // text box has focus.
                questionTypeTwoContainer.Touch += (sender, e) => {
                    if (txtAnswer.IsFocused)
                        UIHelper.OnScreenKeyboard.Hide(this, txtAnswer);
                };

                container.LayoutParameters = containerParams;
                container.Background = ContextCompat.GetDrawable(this, 2131165620);
                container.SetPadding(AndroidViewExtensions.Pixels(5), AndroidViewExtensions.Pixels(5), AndroidViewExtensions.Pixels(5), AndroidViewExtensions.Pixels(5));
                container.Id = 2132;
                questionTypeTwoContainer.AddView(container);

                questionTypeTwoQuestionLabel = new TextView(this)
                {
                    LayoutParameters = new RelativeLayout.LayoutParams(LP.MatchParent, LP.WrapContent),
                    Text = q.Text,
                    Id = 2133
                };
                questionTypeTwoQuestionLabel.SetTextColor(Color.Black);
                questionTypeTwoQuestionLabel.SetTextSize(ComplexUnitType.Sp, 14f);
                questionTypeTwoQuestionLabel.SetTypeface(null, TypefaceStyle.Bold);
                container.AddView(questionTypeTwoQuestionLabel);

                txtAnswer = new EditTextFactory<RelativeLayout>().SimpleEditTextBox(this);
                txtAnswer.Id = 2133;
                txtAnswer.SetTextColor(Color.Black);
                txtAnswer.Gravity = GravityFlags.CenterVertical;
                txtAnswer.SetTextSize(ComplexUnitType.Sp, 11f);
                txtAnswer.SetBackgroundColor(Color.White);
                txtAnswer.Gravity = GravityFlags.Top;
                txtAnswer.LayoutParameters = new RelativeLayout.LayoutParams(LP.MatchParent, AndroidViewExtensions.Pixels(200));
                (txtAnswer.LayoutParameters as RelativeLayout.LayoutParams).With(lp => {
                    // The text box sits under the bordered label container, and the Next button is
                    // placed under the text box the same way.
                    lp.AddRule(LayoutRules.Below, container.Id);
                    lp.AddRule(LayoutRules.CenterHorizontal);
                    lp.SetMargins(AndroidViewExtensions.Pixels(10), AndroidViewExtensions.Pixels(10), AndroidViewExtensions.Pixels(10), AndroidViewExtensions.Pixels(10));
                });
                questionTypeTwoContainer.AddView(txtAnswer);

                btnNext = new ShinyButton(this, "Næste", 24f)
                {
                    Id = 2134,
                    LayoutParameters = new RelativeLayout.LayoutParams(LP.MatchParent, DisplayHelper.GetPixelsFromDips(60))
                };
                (btnNext.LayoutParameters as RelativeLayout.LayoutParams).With(lp => {
                    lp.AddRule(LayoutRules.Below, txtAnswer.Id);
                    lp.AddRule(LayoutRules.CenterHorizontal);
                    lp.SetMargins(AndroidViewExtensions.Pixels(10), AndroidViewExtensions.Pixels(10), AndroidViewExtensions.Pixels(10), AndroidViewExtensions.Pixels(10));
                });
                questionTypeTwoContainer.AddView(btnNext);

                // Only created once, so the handler reads questionId at click time and always
                // records the answer for the question currently shown.
                btnNext.Click += (sender, e) => {
                    // Text that is empty or only spaces shows an alert and keeps the user on the
                    // same question with nothing recorded.
                    if (txtAnswer.Text.Trim().IsNullEmptyOrWhiteSpace())
                    {
                        DialogHelper.ShowAlertDialog(this, "Der skal angives en besvarelse", "");
                        return;
                    }

                    UIHelper.OnScreenKeyboard.Hide(this, txtAnswer);

                    if (answers == null) {
                        answers = new List<SurveyAnswer>();
                    }

                    SurveyAnswer answer = new SurveyAnswer
                    {
                        PersonId = TalreLio.DAL.SQLite.Entity.UserAccount.GetPersonId().ToString(),
                        QuestionId = questionId.ToString(),
                        TextAnswer = txtAnswer.Text
                    };
                    // Cleared after the answer is captured, so the next text question starts with
                    // an empty box unless an earlier answer is restored.
                    txtAnswer.Text = "";

                    if (answers.Exists(o => o.QuestionId == questionId.ToString())) {
                        answers[questionId] = answer;
                    } else {
                        answers.Add(answer);
                    }

                    // UpdateCount either submits and returns true on the last question, or
                    // advances questionId and returns false; in the second case UpdateView loads
                    // the next question.
                    UpdateView(UpdateCount());
                };
                // The views are now built; showing them is left to the second call that comes
                // through LoadNewQuestion.
                return;
            }

            questionTypeTwoContainer.Visible();
            questionTypeTwoQuestionLabel.Text = q.Text;
            UIHelper.OnScreenKeyboard.Show(this, txtAnswer);

            // Fills the box when the user comes back to a question with the previous button,
            // looking the answer up by list index questionId like the click handler.
            if (answers != null && answers.Exists(o => o.QuestionId == questionId.ToString()))
            {
                SurveyAnswer answer = answers[questionId];
                txtAnswer.Text = answer.TextAnswer;
            }
        }

        /// <summary>
        /// Used when the survey data arrives and after the previous button. It hides the view of
        /// the other question type and builds the list layout once, then UpdateView(false) fills in
        /// the content. Example: going back from index 3 to a type-1 question at index 2 hides the
        /// text view, reuses the list, shows that question's answers and sets the counter to "3/n".
        /// </summary>
        private void Render()
        {
            Question q = Global.Instance.Survey.Questions [questionId];

            if (q.QuestionType == 1) {
                if (questionTypeTwoContainer != null)
                    questionTypeTwoContainer.Visibility = ViewStates.Gone;

                if (listViewLayout == null)
                    RenderListView();
            }
            else {
                if (listViewLayout != null)
                    listViewLayout.Visibility = ViewStates.Gone;

                GetQuestionTypeTwo(q);
            }

            UpdateView(false);
        }

        private void RenderListView()
        {
            Question q = Global.Instance.Survey.Questions [questionId];
            GravityFlags gravity = GravityFlags.Left | GravityFlags.CenterVertical;
            int textSize = DisplayHelper.GetPixelsFromDips(15);

            // One-column setup: each array holds a single entry for gravity, text size and weight.
            // The factory returns the list and the question label through out parameters.
            listViewLayout = UIHelper.ListViewFactory.CreateSurveyRounded(this, GlobalUI.Instance.BaseSideMargin, new string[0], new GravityFlags[] { gravity }, new int[] { textSize }, new float[] { 1f }, 1f, out listView, out questionLabel, 11f);
            questionLabel.Text = q.Text;
            contentLayout.AddView(listViewLayout);

            // The adapter holds only this question's answers; LoadNewQuestion swaps in a new
            // adapter for each later type-1 question.
            listView.Adapter = new AnswersListAdapter(this, q.Answers);
            listView.ItemClick += (sender, e) => {
                ListView list = (ListView)sender;
                // The tapped row position indexes the adapter's Items, so the stored AnswerId is
                // the ID of the Answer shown in that row.
                string answerId = (list.Adapter as AnswersListAdapter).Items[e.Position].ID;

                if (answers == null) {
                    answers = new List<SurveyAnswer>();
                }

                SurveyAnswer surveyAnswer = new SurveyAnswer
                {
                    AnswerId = answerId,
                    PersonId = TalreLio.DAL.SQLite.Entity.UserAccount.GetPersonId().ToString(),
                    QuestionId = questionId.ToString()
                };

                if (answers.Exists(o => o.QuestionId == questionId.ToString())) {
                    answers[questionId] = surveyAnswer;
                } else {
                    answers.Add(surveyAnswer);
                }

                UpdateView(UpdateCount());
            };
        }

        /// <summary>
        /// Returns true after starting the submission when the current question is the last,
        /// otherwise moves to the next question and returns false. Example: with 5 questions,
        /// questionId 4 submits and questionId 2 becomes 3.
        /// </summary>
        private bool UpdateCount()
        {
            if ((Global.Instance.Survey.Questions.Count - 1) == questionId)
            {
                // Stops further taps on choices while the submission runs; the failure handler
                // enables the list again.
                if (listView != null)
                    listView.Enabled = false;
                // show spinner!!
                ShowProgress(true);

                // A fresh model with the insert handlers is wired before InsertSurveyAnswer, so
                // its result is caught.
                WireInsertModel();

                model.InsertSurveyAnswer(answers, surveyInvitationId);

                return true;
            }


            questionId++;
            return false;
        }

        /// <summary>
        /// done is UpdateCount's result. When it is true the counter is still refreshed, but the
        /// previous button is hidden and no new question is loaded while the answers are being
        /// saved.
        /// </summary>
        private void UpdateView(bool done)
        {
            int currentQuestion = questionId + 1;
            int totalQuestions = Global.Instance.Survey.Questions.Count;
            // One-based display: questionId 2 of 5 questions shows "3/5".
            questionNumber.Text = currentQuestion + "/" + totalQuestions;

            if (questionId != 0 && done == false)
            {
                toolbarPrevButton.Visibility = ViewStates.Visible;
            }
            else
            {
                toolbarPrevButton.Visibility = ViewStates.Gone;
            }

            if (done == false)
                LoadNewQuestion();
        }

        /// <summary>
        /// Shows the question at questionId. Type 1 reuses or creates the list view and swaps its
        /// adapter and label; any other type hides the list and goes through GetQuestionTypeTwo.
        /// </summary>
        private void LoadNewQuestion ()
        {
            Question question = Global.Instance.Survey.Questions [questionId];
            if (question.QuestionType == 1) {
                if (questionTypeTwoContainer != null)
                    questionTypeTwoContainer.Visibility = ViewStates.Gone;

                if (listViewLayout == null) {
                    RenderListView();
                } else {
                    RunOnUiThread (() => {
                        listViewLayout.Visibility = ViewStates.Visible;
                        listView.Adapter = new AnswersListAdapter(this, question.Answers);
                    });
                }

                // Also runs right after RenderListView, which already set the label, so this has
                // an effect only when the list view is reused.
                questionLabel.Text = question.Text;
                return;
            }

            if (listViewLayout != null)
                listViewLayout.Visibility = ViewStates.Gone;

            GetQuestionTypeTwo(question);
        }

        #region toolbar stuff

        // en bar med prev knap og spørgsmåls nr
        private GradientButton toolbarPrevButton;
        private TextView questionNumber;

        /// <summary>
        /// Builds the top bar inside layoutTopMenu: the previous button goes in the first of three
        /// equal slots and the "current/total" counter in the second.
        /// </summary>
        private void SetupToolbar()
        {
            barOuter = FindViewById<RelativeLayout>(Resource.Id.layoutTopMenu);

            LinearLayout barInner = new LinearLayout(this)
            {
                Orientation = Orientation.Horizontal,
                WeightSum = 3,
                LayoutParameters = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent)
            };
            (barInner.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.CenterVertical);
            barOuter.AddView(barInner);

            RelativeLayout wrapper1, wrapper2, wrapper3;
            GlobalUI ui = GlobalUI.Instance;
            int p = DisplayHelper.GetPixelsFromDips(5);
            // Each of the three wrappers gets weight 1 against the WeightSum of 3, so each one
            // takes a third of the bar.
            AddRelativeLayout(out wrapper1, barInner, 1, ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
            AddRelativeLayout(out wrapper2, barInner, 1, ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
            AddRelativeLayout(out wrapper3, barInner, 1, ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);

            toolbarPrevButton = new GradientButton(this, ViewGroup.LayoutParams.MatchParent, ui.ToolBarButtonHeight,
                "<<", GradientButton.ButtonType.BarButton, GradientButton.ColorProfile.BarDarkGrayOrangeBorder, 12, ui.BarButtonCornerRadius, true,
                new int[] { p, ui.ToolBarButtonPaddingV, p, ui.ToolBarButtonPaddingV });

            questionNumber = UIHelper.TextViewFactory.Create(this, "", 0, 0, ViewGroup.LayoutParams.WrapContent, Color.White, DisplayHelper.GetPixelsFromDips(18), false, GravityFlags.Center, false);

            wrapper1.AddView(toolbarPrevButton);
            // Hidden until UpdateView shows it on any question after the first.
            toolbarPrevButton.Visibility = ViewStates.Gone;

            wrapper2.AddView(questionNumber);

            toolbarPrevButton.Click += toolbarPrevButton_Click;
        }

        /// <summary>
        /// Steps back one question and re-renders it. answers is left as it is, so a text answer is
        /// restored into the box and can be replaced.
        /// </summary>
        void toolbarPrevButton_Click(object sender, EventArgs e)
        {
            questionId--;
            Render();
        }
        #endregion

        #region InsertSurveyAnswer model
        /// <summary>
        /// Hides every question view, the previous button and the counter, then shows the thank-you
        /// message in their place.
        /// </summary>
        void HandleOnInsertSurveyAnswerSuccess(object sender, EventArgs e)
        {
            RunOnUiThread(() => {
                HideProgress();
                UnWireInsertModel();

                toolbarPrevButton.Visibility = ViewStates.Gone;
                if (listViewLayout != null)
                {
                    listViewLayout.Visibility = ViewStates.Gone;
                    listView.Visibility = ViewStates.Gone;
                }
                if (questionTypeTwoContainer != null)
                    questionTypeTwoContainer.Visibility = ViewStates.Gone;
                questionNumber.Visibility = ViewStates.Gone;

                ShowInsertComplete();
            });
        }

        void ShowInsertComplete()
        {
            ShowNoResultMessage(Color.White, "Tak for din besvarelse");
        }

        /// <summary>
        /// questionId stays at the last index and answers keeps its entries, so choosing an answer
        /// or pressing Next again goes back through UpdateCount and sends the submission again.
        /// </summary>
        void HandleOnInsertSurveyAnswerFailure(object sender, EventArgs e)
        {
            RunOnUiThread(() => {
                HideProgress();
                UnWireInsertModel();
                if (listView != null)
                    listView.Enabled = true;
                DialogHelper.ShowAlertDialog(this, "Spørgeskemaet kunne ikke gemmes", "");
            });
        }

        void WireInsertModel()
        {
            model = new SurveyViewModel(surveyId);
            model.OnInsertSurveyAnswerSuccess += HandleOnInsertSurveyAnswerSuccess;
            model.OnInsertSurveyAnswerFailure += HandleOnInsertSurveyAnswerFailure;
        }

        void UnWireInsertModel()
        {
            model.OnInsertSurveyAnswerSuccess -= HandleOnInsertSurveyAnswerSuccess;
            model.OnInsertSurveyAnswerFailure -= HandleOnInsertSurveyAnswerFailure;
        }
        #endregion

        #region GetSurveyAnswered model
        void WireSurveyAnsweredModel()
        {
            model = new SurveyViewModel(surveyId);
            model.OnGetSurveyAnsweredSucces += HandleOnGetSurveyAnsweredSucces;
            model.OnGetSurveyAnsweredFailure += HandleOnGetSurveyAnsweredSuccesFailure;
        }

        void UnWireSurveyAnsweredModel()
        {
            model.OnInsertSurveyAnswerSuccess -= HandleOnGetSurveyAnsweredSucces;
            model.OnGetSurveyAnsweredFailure -= HandleOnGetSurveyAnsweredSuccesFailure;
        }

        /// <summary>
        /// The sender's SurveyAnswered flag decides the outcome. A survey that was already answered
        /// only shows a message, with the progress indicator hidden. Otherwise the progress
        /// indicator stays up until the load handlers hide it.
        /// </summary>
        void HandleOnGetSurveyAnsweredSucces(object sender, EventArgs e)
        {
            RunOnUiThread(() => {
                UnWireSurveyAnsweredModel();
                if ((sender as SurveyViewModel).SurveyAnswered)
                {
                    // Surveyen er allerede besvaret
                    HideProgress();
                    ShowNoResultMessage(Color.White, "Spørgeskemaet er blevet besvaret");
                }
                else
                {
                    // A new model with the data-load handlers replaces the one used for the
                    // answered check before the survey is loaded.
                    InitModel();
                    model.LoadServiceData();
                }
            });
        }

        void HandleOnGetSurveyAnsweredSuccesFailure (object sender, EventArgs e)
        {
            RunOnUiThread(() => {
                HideProgress();
                UnWireSurveyAnsweredModel();
                ShowNoResultMessage(Color.DarkGray, "Spørgeskemaet kunne ikke hentes");
            });
        }
        #endregion

        #region instantiate model
        /// <summary>
        /// OnFailure and OnServiceDataLoadFailure share one handler, so both failures end in the
        /// same "could not be fetched" message.
        /// </summary>
        private void InitModel()
        {
            model = new SurveyViewModel(surveyId);
            model.OnDataReady += HandleOnDataReady;
            model.OnFailure += HandleOnFailure;
            model.OnServiceDataLoadFailure += HandleOnFailure;

        }

        /// <summary>
        /// Handles the on load service data failure.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">E.</param>
        private void HandleOnFailure(object sender, ViewModelEventArgs e)
        {
            RunOnUiThread(() =>
                {
                    HideProgress();

                    ShowNoResultMessage(Color.DarkGray, "Spørgeskemaet kunne ikke hentes");
                });
        }

        private void HandleOnDataReady(object sender, ViewModelEventArgs e)
        {
            RunOnUiThread(() => {
                HideProgress();
                // The survey is published globally before Render, because every question method
                // reads Global.Instance.Survey rather than the model.
                Global.Instance.Survey = model.Survey;

                Render();
            });
        }
        #endregion

        #region util
        /// <summary>
        /// Returns a scroll view laid out between the views with ids 50003 and 50004, and hands
        /// back through contentView the wrap-content layout inside it that callers fill.
        /// </summary>
        private ScrollView GetScrollView(out RelativeLayout contentView)
        {
            ScrollView scrollView = new ScrollView(this);
            scrollView.LayoutParameters = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
            scrollView.VerticalFadingEdgeEnabled = false;

            (scrollView.LayoutParameters as RelativeLayout.LayoutParams).With(lp => {
                lp.AddRule(LayoutRules.Below, 50003);
                lp.AddRule(LayoutRules.Above, 50004);
            });

            contentView = new RelativeLayout(this);
            contentView.LayoutParameters = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);

            scrollView.AddView(contentView);

            return scrollView;
        }
        #endregion

        /// <summary>
        /// Shows each Answer's Text in a Row_MoreInfoList row. Items is the same list given to the
        /// base ArrayAdapter, and the click handler reads answer IDs from it.
        /// </summary>
        public class AnswersListAdapter : ArrayAdapter<Answer>
        {
            Context context;

            public List<Answer> Items { get; set; }

            public AnswersListAdapter(Context context, List<Answer> items) : base(context, Resource.Layout.Row_MoreInfoList, items)
            {
                this.context = context;
                Items = items;
            }

            public override View GetView(int position, View convertView, ViewGroup parent)
            {
                View row = null;

                // Inflates a new row only when Android offers no recycled view; otherwise it
                // reuses convertView.
                if (convertView == null)
                {
                    LayoutInflater inflater = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
                    row = inflater.Inflate(Resource.Layout.Row_MoreInfoList, parent, false);
                }
                else
                {
                    row = convertView;
                }

                var txtHeader = new TextView(context); 
                // If looking up the header as an EllipsizingTextView throws, txtHeader stays the
                // detached TextView made above, so the text and the two-line limit do not reach
                // the row.
                try {
                    txtHeader = row.FindViewById<CustomUIControl.EllipsizingTextView>(Resource.Id.txtMoreInfoHeader) as CustomUIControl.EllipsizingTextView;
                }
                catch (System.Exception) {
                }
                txtHeader.Text = Items[position].Text;
                txtHeader.SetMaxLines(2);

                // The row's header is given the text again through a plain TextView lookup, which
                // does not depend on the typed lookup above.
                row.FindViewById<TextView>(Resource.Id.txtMoreInfoHeader).Text = Items[position].Text;

                return row;
            }
        }

    }
}
