/*
 * Builds a small form for one task person: a name label, a pair of checkboxes for signing up or
 * unregistering, a comment field and a submit button, all placed with RelativeLayout rules. The
 * constructor stores the callback and the task person before InitView runs, because InitView reads
 * both while building. Each control that another control positions itself against gets an id from
 * NextControlId before that rule is added. When the shown person is the current user, the controls
 * are prefilled from the task person. Pressing the button passes the two checkbox states and the
 * comment text to the callback.
 */
using System;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using TalreLio;
using TalreLio.DAL.SQLite.Entity;
using TalreLio.DAL.WebService.AppService.DTO;
using SyteRo.Classes;
using SyteRo.Factories;
using SyteRo.CustomUIControl;
using static SyteRo.AndroidViewExtensions;

namespace SyteRo.Activities.JALLALIXActivity.DialogContent
{
	using UserAccount = TalreLio.DAL.SQLite.Entity.UserAccount;
	public class TaskStatusDialog : JALLALIXDialogBaseContent
    {
        JALLALIXActivityTaskPersonDTO _taskPerson;
        TextView taskInfoLabel;

        /// <summary>
        /// Receives, in order, the sign-up checkbox state, the unregister checkbox state and the
        /// comment text when the button is clicked; if it is null, clicking does nothing.
        /// </summary>
        Action<bool, bool, string> submitAction;

        EditText commentField;

        CheckBox<RelativeLayout.LayoutParams> signupBox;
        CheckBox<RelativeLayout.LayoutParams> unregisterBox;

        public TaskStatusDialog(Android.Content.Context context, JALLALIXActivityTaskPersonDTO taskPerson, Action<bool, bool, string> submitAction) : base(context) 
        {
            // Both fields must be set before InitView, which reads the task person's name and
            // flags and wires this callback into the button.
            this.submitAction = submitAction;
            _taskPerson = taskPerson;
            InitView();
        }

        void InitView()
        {
            int leftMargin = Pixels(10);

            LayoutParameters = new RelativeLayout.LayoutParams(LP.WrapContent, LP.WrapContent);
            taskInfoLabel = new TextViewFactory<RelativeLayout.LayoutParams>().Create(Context, _taskPerson.Name, 0, 0, LP.WrapContent, Color.Black, 14, true, GravityFlags.Left);
            (taskInfoLabel.LayoutParameters as RelativeLayout.LayoutParams).With(lp =>
            {
                lp.AddRule(LayoutRules.AlignParentLeft);
                lp.LeftMargin = leftMargin;
                lp.TopMargin = Pixels(10);
            });
            // The id lets later rules such as Below and AlignTop refer to this view; the two text
            // labels further down never get one because nothing is positioned against them.
            taskInfoLabel.Id = NextControlId();
            AddView(taskInfoLabel);

            signupBox = new CheckBox<RelativeLayout.LayoutParams>(Context, Pixels(20), new Color(230, 230, 230));
            signupBox.Id = NextControlId();
            (signupBox.LayoutParameters as RelativeLayout.LayoutParams).With(lp =>
            {
                lp.AddRule(LayoutRules.Below, taskInfoLabel.Id);
                lp.AddRule(LayoutRules.AlignLeft);
				lp.LeftMargin = leftMargin;
				lp.RightMargin = Pixels(10);
                lp.TopMargin = Pixels(10);
            });
            AddView(signupBox);

            TextView signupLabel = new TextViewFactory<RelativeLayout.LayoutParams>().Create(Context,
                                                                                         "Tilmeld",
                                                                                         0, 0,
                                                                                         LP.WrapContent,
                                                                                         Color.Black,
                                                                                         12,
                                                                                         false,
                                                                                         GravityFlags.Left);
            (signupLabel.LayoutParameters as RelativeLayout.LayoutParams).With(lp =>
            {
                // The box starts at the left margin of 10 and is 20 wide, so it ends at 30 in
                // Pixels units, and a left margin of 35 puts this label just right of it on the
                // same row.
                lp.AddRule(LayoutRules.AlignTop, signupBox.Id);
                lp.LeftMargin = Pixels(35);
                lp.AddRule(LayoutRules.CenterVertical);
            });
            signupLabel.SetSingleLine(false);
            AddView(signupLabel);

			unregisterBox = new CheckBox<RelativeLayout.LayoutParams>(Context, Pixels(20), new Color(230, 230, 230));
			unregisterBox.Id = NextControlId();
			(unregisterBox.LayoutParameters as RelativeLayout.LayoutParams).With(lp =>
			{
				// Aligning with the top of the sign-up box keeps both choices on one row; its
				// label below sits at 130, past this box's right edge at 100 + 20 = 120.
				lp.AddRule(LayoutRules.AlignTop, signupBox.Id);
				lp.LeftMargin = Pixels(100);
                lp.AddRule(LayoutRules.AlignLeft);
			});
			AddView(unregisterBox);

			TextView unregisterLabel = new TextViewFactory<RelativeLayout.LayoutParams>().Create(Context,
                                                                                         "Frameld",
                                                                                         0, 0,
                                                                                         LP.WrapContent,
                                                                                         Color.Black,
                                                                                         12,
                                                                                         false,
                                                                                         GravityFlags.Left);
			(unregisterLabel.LayoutParameters as RelativeLayout.LayoutParams).With(lp =>
			{
                lp.AddRule(LayoutRules.AlignTop, signupBox.Id);
                lp.LeftMargin = Pixels(130);
                lp.AddRule(LayoutRules.CenterVertical);
			});
			unregisterLabel.SetSingleLine(false);
            AddView(unregisterLabel);

            // The two boxes exclude each other: touching one clears the other only if the touched
            // box reads as checked, and never checks the other. For example, with signup checked,
            // unregister &= false turns it off; with signup unchecked, unregister stays as it was.
            signupBox.Touch += (sender, e) => {
                unregisterBox.Checked &= !signupBox.Checked;
            };
			unregisterBox.Touch += (sender, e) =>
			{
                signupBox.Checked &= !unregisterBox.Checked;
			};

			commentField = new EditTextFactory<RelativeLayout.LayoutParams>().Create(Context,
                                                                              "",
                                                                          "Skriv evt. en kommentar...",
                                                                          0, 0,
                                                                          LP.MatchParent,
                                                                          Pixels(80),
                                                                          Color.Black,
                                                                          12,
                                                                          false,
                                                                          GravityFlags.Left);
            (commentField.LayoutParameters as RelativeLayout.LayoutParams).With(lp =>
            {
                // Placed below the sign-up box, which shares its row with the unregister box, so
                // the comment field sits under both choices.
                lp.AddRule(LayoutRules.Below, signupBox.Id);
                lp.AddRule(LayoutRules.AlignLeft);
                lp.SetMargins(Pixels(5), Pixels(10), Pixels(5), Pixels(5));
            });
            commentField.Id = NextControlId();
            commentField.SetHintTextColor(Color.Gray);
            AddView(commentField);

            DialogButton<RelativeLayout.LayoutParams> yesButton = new DialogButton<RelativeLayout.LayoutParams>(Context, 0, 0, Pixels(150), Pixels(35), "Svar", 13, DialogButton<RelativeLayout.LayoutParams>.TitleTextAlignmentMode.Center, DialogButton<RelativeLayout.LayoutParams>.ColorScheme.Gray, DialogButton<RelativeLayout.LayoutParams>.Icon.None);
            (yesButton.LayoutParameters as RelativeLayout.LayoutParams).With(lp =>
            {
                lp.AddRule(LayoutRules.CenterHorizontal);
                lp.AddRule(LayoutRules.Below, commentField.Id);
                lp.TopMargin = Pixels(20);
            });
            yesButton.Clicked += (a, b) =>
            {
                // Reads the live control states at click time, so the prefilled values or whatever
                // the user last changed are what get submitted.
                submitAction?.Invoke(signupBox.Checked, unregisterBox.Checked, commentField.Text);
            };
            AddView(yesButton);

            if(_taskPerson != null)
            {
                // Prefill applies only to the logged-in user's own entry; for anyone else the form
                // starts empty and enabled.
                if(_taskPerson.PersonId == UserAccount.GetPersonId())
                {
                    if(_taskPerson.PersonIsSignedup)
                    {
                        // An existing sign-up is shown as checked and locked, so it can't be
                        // unticked here; a false flag leaves the box editable.
                        signupBox.Checked = true;
                        signupBox.Disable();
                    }
                    if (_taskPerson.PersonIsUnRegistered)
                    {
                        unregisterBox.Checked = true;
                        unregisterBox.Disable();
                    }
                    // Blank or whitespace-only stored comments are skipped, so the hint text stays
                    // visible.
                    if (!String.IsNullOrWhiteSpace(_taskPerson.Comment))
                    {
                        commentField.Text = _taskPerson.Comment;
                    }
                }
            }
        }
    }
}
