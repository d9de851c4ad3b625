/*
 * A Spinner that passes selected positions to an ItemSelectedAction callback and, by default,
 * skips the first ItemSelected event it counts. Every constructor attaches the same ItemSelected
 * handler, which counts events in itemSelectCount. After a forwarded selection, ResetOnSelect (on
 * by default) zeroes the counter, and HideDelayedOnSelect makes the spinner invisible 500 ms
 * later. While ItemSelectedAction is null nothing is forwarded, but events are still counted.
 */
using System;
using Android.Content;
using Android.Widget;

namespace SyteRo.CustomUIControl
{
    public class ExtendedSpinner : Spinner
    {
        /// <summary>
        /// Counts ItemSelected events since construction or the last Reset. Android spinners
        /// typically raise one such event when first laid out, which the default rule skips.
        /// </summary>
        private int itemSelectCount = 0;
        
        /// <summary>
        /// When true, every event is forwarded regardless of the counter.
        /// </summary>
        public bool IgnoreItemSelectCount { get; set; }

        public bool OmitItemSelected { get; set; }

        public Action<int> ItemSelectedAction { get; set; }

        public bool HideDelayedOnSelect { get; set; }

        public bool ResetOnSelect { get; set; }

        /// <summary>
        /// Every constructor sets ResetOnSelect to true and HideDelayedOnSelect to false, then
        /// wires the handler.
        /// </summary>
        public ExtendedSpinner(Context context) : base(context)
        {
            ResetOnSelect = true;
            HideDelayedOnSelect = false;

            this.ItemSelected += (sender, e) =>
            {
                // Trace with the defaults: the first event makes the count 1 and is skipped. The
                // second makes it 2 and is forwarded, then Reset brings it back to 0, so the third
                // event is skipped again.
                itemSelectCount++;

                if (IgnoreItemSelectCount || itemSelectCount > 1)
                {
                    if (ItemSelectedAction != null)
                    {
                        // SelectedItemPosition is already the newly selected index when this event
                        // runs.
                        ItemSelectedAction(this.SelectedItemPosition);

                        if (ResetOnSelect)
                            Reset();

                        if (HideDelayedOnSelect)
                            HideDelayed();
                    }
                }
            };
        }

        public ExtendedSpinner(Context context, Action<int> itemSelectedAction) : base(context)
        {
            this.ItemSelectedAction = itemSelectedAction;
            ResetOnSelect = true;
            HideDelayedOnSelect = false;

            this.ItemSelected += (sender, e) =>
            {
                itemSelectCount++;

                if (IgnoreItemSelectCount || itemSelectCount > 1)
                {
                    if (ItemSelectedAction != null)
                    {
                        ItemSelectedAction(this.SelectedItemPosition);

                        if (ResetOnSelect)
                            Reset();

                        if (HideDelayedOnSelect)
                            HideDelayed();
                    }
                }
            };
        }

        public ExtendedSpinner(Context context, SpinnerMode mode) : base(context, mode)
        {
            ResetOnSelect = true;
            HideDelayedOnSelect = false;

            this.ItemSelected += (sender, e) =>
            {
                itemSelectCount++;

                if (IgnoreItemSelectCount || itemSelectCount > 1)
                {
                    if (ItemSelectedAction != null)
                    {
                        ItemSelectedAction(this.SelectedItemPosition);

                        if (ResetOnSelect)
                            Reset();

                        if (HideDelayedOnSelect)
                            HideDelayed();
                    }
                }
            };
        }

        public ExtendedSpinner(Context context, Action<int> itemSelectedAction, SpinnerMode mode) : base(context, mode)
        {
            this.ItemSelectedAction = itemSelectedAction;
            ResetOnSelect = true;
            HideDelayedOnSelect = false;

            this.ItemSelected += (sender, e) =>
            {
                itemSelectCount++;

                if (IgnoreItemSelectCount || itemSelectCount > 1)
                {
                    if (ItemSelectedAction != null)
                    {
                        ItemSelectedAction(this.SelectedItemPosition);

                        if (ResetOnSelect)
                            Reset();

                        if (HideDelayedOnSelect)
                            HideDelayed();
                    }
                }
            };
        }

        public void Reset()
        {
            itemSelectCount = 0;
        }

        public void Hide()
        {
            this.Invisible();
        }

        /// <summary>
        /// Hide runs on the view's UI thread after 500 ms. The post is not cancelled, so if the
        /// spinner is made visible again within that time it still ends hidden.
        /// </summary>
        public void HideDelayed()
        {
            this.PostDelayed(() => 
                             {
                                 Hide();

                             }, 500);
        }
    }
}
