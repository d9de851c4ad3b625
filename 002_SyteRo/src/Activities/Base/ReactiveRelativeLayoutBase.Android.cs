/*
 * RelativeLayout base class that gives subclasses lifecycle hooks and shared UI helpers. Attaching
 * to and detaching from a window call the virtual AddedToSuperview and RemovedFromSuperview hooks.
 * SetupRX runs SetupRXBindings and then SetupRXValueObservables, and does so only once per
 * instance. Subscriptions that subclasses store in valueObservables are disposed together by
 * UnsubscribeValueObservables. The class also manages one progress dialog, a lazily created
 * no-result message, a running control-id counter and a DismissRequest event.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Util;
using Android.Widget;
using Android.Views;
using ReactiveUI;
using Android.App;
using Android.Graphics;
using static SyteRo.Helper.UIHelper;
using SyteRo.CustomUIControl;
using SyteRo.Helper;
using TalreLio.ViewModel.Base;
using TalreLio;
using static Java.Util.Jar.Attributes;

namespace SyteRo.Activities.Base
{
    /// <summary>
    /// A custom Android View that is ReactiveUI friendly.
    /// </summary>
    public class ReactiveRelativeLayoutBase : RelativeLayout
    {
        protected RelativeLayout contentLayout;
        protected bool didSetupRX = false;
        private IDisposable interactionHandler;
        private IDisposable legacyUserMessageHandler;
        protected TextView noResultMessageText;
        protected SyteRo.CustomUIControl.ProgressDialog progressDialog;

        /// <summary>
        /// Raised only through RaiseDismissRequest, which always passes null as the argument.
        /// </summary>
        public event Action<object> DismissRequest;

        public ReactiveRelativeLayoutBase(Context context) : base(context)
        {
            Initialize();
        }

        public ReactiveRelativeLayoutBase(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public ReactiveRelativeLayoutBase(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        protected void RaiseDismissRequest()
        {
            // The null-conditional call makes raising the event harmless when nobody has
            // subscribed.
            DismissRequest?.Invoke(null);
        }
        private void Initialize()
        {
        }

        protected override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();
            AddedToSuperview();
        }

        protected override void OnDetachedFromWindow()
        {
            base.OnDetachedFromWindow();
            RemovedFromSuperview();
        }

        /// <summary>
        /// Subclasses add their subscriptions here so that UnsubscribeValueObservables can dispose
        /// all of them in one call.
        /// </summary>
        protected List<IDisposable> valueObservables = new List<IDisposable>();

        public void UnsubscribeValueObservables()
        {
            valueObservables.ForEachIfNotNull(x => x.Dispose());
            // Clearing the list after disposing means a second call does not dispose the same
            // subscriptions again.
            valueObservables?.Clear();
        }

        /// <summary>
        /// Counter behind NextControlId and PreviousControlId; ids handed out by this instance
        /// start above 32000.
        /// </summary>
        protected int controlId = 32000;

        protected int NextControlId()
        {
            // The counter is incremented before it is returned, so the first call gives 32001 and
            // the second gives 32002.
            controlId++;
            return controlId;
        }

        protected int PreviousControlId()
        {
            // Returns the id issued before the latest one. After two NextControlId calls the
            // counter is 32002, so this returns 32001.
            return controlId - 1;
        }

        protected void ShowProgress(bool modal = true)
        {
            try
            {
                // A dialog that is already showing is kept, so repeated calls do not stack
                // dialogs, and its modal setting is not changed.
                if (progressDialog != null && progressDialog.IsShowing) return;
                progressDialog = SyteRo.CustomUIControl.ProgressDialog.Show(Context, modal);
            }
            catch (Exception e)
            {

            }
        }

        protected void HideProgress()
        {
            try
            {
                if (progressDialog != null) progressDialog.Dismiss();
                // Clearing the field lets the next ShowProgress create a fresh dialog.
                progressDialog = null;
            }
            catch (Exception e)
            {

            }
        }

        protected void ShowNoResultMessage(string text = "Data kunne ikke vises")
        {
            ShowNoResultMessage(Color.White, text);
        }

        protected void ShowNoResultMessage(Color textColor, string text = "Data kunne ikke vises")
        {
            // The text view is created and added on the first call only; later calls just replace
            // its text and make it visible again.
            if (noResultMessageText == null)
            {
                noResultMessageText = UIHelper.TextViewFactory.Create(Context, text, 0, 0, -1, textColor, 16, true, GravityFlags.Center, true);
                (noResultMessageText.LayoutParameters as RelativeLayout.LayoutParams).With(lp =>
                {
                    // The margins are converted to pixels, and the view is vertically centred
                    // within this layout.
                    lp.AddRule(LayoutRules.CenterVertical);
                    lp.SetMargins(AndroidViewExtensions.Pixels(10), 0, AndroidViewExtensions.Pixels(10), 0);
                });

                noResultMessageText.Id = 50002;
                AddView(noResultMessageText);
            }
            else
            {
                noResultMessageText.Text = text;
                noResultMessageText.Visible();
            }
        }

        protected void RemoveNoResultMessage()
        {
            // After removal and disposal the field is null, so a later ShowNoResultMessage builds
            // a new text view.
            if (noResultMessageText != null)
            {
                RemoveView(noResultMessageText);
                noResultMessageText.Dispose();
                noResultMessageText = null;
            }
        }

        protected virtual void SetupRXBindings()
        {

        }

        protected virtual void SetupRXValueObservables()
        {

        }

        protected virtual void SetupRX()
        {
            // didSetupRX blocks a second run, so bindings and observables are not subscribed twice
            // when SetupRX is called again.
            if (didSetupRX) return;

            SetupRXBindings();
            SetupRXValueObservables();

            didSetupRX = true;
        }

        protected virtual void AddedToSuperview()
        {

        }

        protected virtual void RemovedFromSuperview()
        {

        }

        /// <summary>
        /// The four fade hooks are empty virtual methods for subclasses to override; this class
        /// never calls them itself.
        /// </summary>
        public virtual void WillFadeOut()
        {

        }

        public virtual void DidFadeOut()
        {

        }

        public virtual void WillFadeIn()
        {

        }

        public virtual void DidFadeIn()
        {

        }
    }
}
