/*
 * Builds a horizontal tab bar whose tabs share the width equally and which tracks one selected
 * tab. Tabs are queued with AddItem; Build then creates the views, selects the first tab and
 * deselects the rest. Each Item must build its own views before Select or Deselect, since both
 * swap the image on its background view. Tapping a tab calls back into the bar's SelectItem, which
 * updates the selection and raises ItemSelected. Items read FontSize and the content margins from
 * the bar while building, so those must be set before Build.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Widget;
using Android.Graphics;
using Android.Views;
using TalreLio;
using TalreLio.Geometry;
using SyteRo.Helper;

namespace ZalbeTix.Droid.CustomUIControl
{
    public class TopTabBar : RelativeLayout
    {
        /// <summary>
        /// Created by the first AddItem. Build reads it without a null check, so at least one item
        /// must be added before Build.
        /// </summary>
        List<Item> items;
        LinearLayout itemsContainer;

        /// <summary>
        /// The constructors without this argument leave it at zero, and zero means Build adds no
        /// background view.
        /// </summary>
        int backgroundRes;
        int itemBackgroundNormalRes;
        int itemBackgroundSelectedRes;
        Margins itemContentMargins;

        public Item SelectedItem
        {
            get; private set;
        }

        /// <summary>
        /// Starts at 0 and stays unchanged when SelectItem gets an index that no item has.
        /// </summary>
        public int SelectedIndex { get; private set; }
        /// <summary>
        /// Every constructor sets it to 14. Each Item's label reads it only when that item is
        /// built, so later changes do not affect tabs already built.
        /// </summary>
        public int FontSize { get; set; }

        public event EventHandler<EventArgs> ItemSelected;

        void RaiseItemSelected()
        {
            if (ItemSelected != null)
            {
                ItemSelected(this, EventArgs.Empty);
            }
        }

        public TopTabBar(Context context, int itemBackgroundNormalRes, int itemBackgroundSelectedRes) : base(context)
        {
            this.itemBackgroundNormalRes = itemBackgroundNormalRes;
            this.itemBackgroundSelectedRes = itemBackgroundSelectedRes;
            this.itemContentMargins = new Margins();
            this.FontSize = 14;
        }

        public TopTabBar(Context context, int backgroundRes, int itemBackgroundNormalRes, int itemBackgroundSelectedRes) : base(context)
        {
            this.backgroundRes = backgroundRes;
            this.itemBackgroundNormalRes = itemBackgroundNormalRes;
            this.itemBackgroundSelectedRes = itemBackgroundSelectedRes;
            this.itemContentMargins = new Margins();
            this.FontSize = 14;
        }

        public TopTabBar(Context context, int itemBackgroundNormalRes, int itemBackgroundSelectedRes, Margins itemContentMargins) : base(context)
        {
            this.itemBackgroundNormalRes = itemBackgroundNormalRes;
            this.itemBackgroundSelectedRes = itemBackgroundSelectedRes;
            this.itemContentMargins = itemContentMargins;
            this.FontSize = 14;
        }

        public TopTabBar(Context context, int backgroundRes, int itemBackgroundNormalRes, int itemBackgroundSelectedRes, Margins itemContentMargins) : base(context)
        {
            this.backgroundRes = backgroundRes;
            this.itemBackgroundNormalRes = itemBackgroundNormalRes;
            this.itemBackgroundSelectedRes = itemBackgroundSelectedRes;
            this.itemContentMargins = itemContentMargins;
            this.FontSize = 14;
        }

        public void AddItem(string title, int iconRes, string tag)
        {
            if (this.items == null)
            {
                this.items = new List<Item>();
            }

            // The index is the item's position in the list, which SelectItem later matches
            // against.
            Item item = new Item(this.items.Count, title, iconRes, this.itemBackgroundNormalRes, this.itemBackgroundSelectedRes, this);
            item.Tag = tag;
            this.items.Add(item);
        }

        public void Build()
        {
            if (this.backgroundRes > 0)
            {
                ImageView backgroundView = new ImageView(this.Context);
                backgroundView.SetBackgroundResource(this.backgroundRes);
                this.AddView(backgroundView);
            }

            this.itemsContainer = new LinearLayout(this.Context);
            this.itemsContainer.LayoutParameters = new LayoutParams(LayoutParams.MatchParent, LayoutParams.MatchParent);
            // WeightSum equals the item count and each item gets weight 1 with zero width in
            // Item.Build, so every tab gets an equal share; four tabs get a quarter of the width
            // each.
            this.itemsContainer.WeightSum = this.items.Count;
            this.AddView(this.itemsContainer);

            for (int i = 0; i < this.items.Count; i++)
            {
                Item item = this.items[i];
                // IsFirst and IsLast must be set before item.Build, which reads them to decide
                // which divider lines to draw.
                item.IsFirst = (i == 0);
                item.IsLast = (i == this.items.Count - 1);

                // Build has to come before Select or Deselect, since both use the background view
                // it creates.
                item.Build();

                try
                {
                    if (i == 0)
                    {
                        item.Select();
                        this.SelectedItem = item;
                        this.SelectedIndex = 0;
                    }
                    else
                    {
                        item.Deselect();
                    }
                }
                catch(Exception ex)
                {
                    // A failure while setting the first selection is only written to the console,
                    // and the item is still added to the container.
                    System.Console.WriteLine(ex.Message);
                }

                this.itemsContainer.AddView(item);
            }
        }

        /// <summary>
        /// Does nothing while the bar is disabled. Otherwise it selects the item with the given
        /// index and deselects all others. ItemSelected is raised after every enabled call, even
        /// when that index was already selected. If no item has that index, every tab ends up
        /// deselected.
        /// </summary>
        public void SelectItem(int index)
        {
            if (this.Enabled == false)
            {
                // Cannot select new item when enabled is false
                return;
            }

            foreach (Item item in this.items)
            {
                if (item.Index == index)
                {
                    if (item.Selected == false)
                    {
                        item.Select();
                        this.SelectedIndex = item.Index;
                        this.SelectedItem = item;
                    }
                }
                else
                {
                    if (item.Selected == true)
                    {
                        item.Deselect();
                    }
                }
            }

            this.RaiseItemSelected();
        }

        /// <summary>
        /// One tab: a stretched background image under a content layer that holds an optional icon,
        /// an optional label and divider lines.
        /// </summary>
        public class Item : RelativeLayout
        {
            int backgroundNormalRes;
            int backgroundSelectedRes;

            readonly int iconRes;

            ImageView backgroundImage;
            ImageView iconImage;
            TextView label;

            /// <summary>
            /// The owning bar, which supplies the context, font size and content margins and
            /// handles selection on click.
            /// </summary>
            readonly TopTabBar bar;

            /// <summary>
            /// Makes repeated Build calls do nothing, so views and the click handler are added only
            /// once.
            /// </summary>
            bool built = false;

            public string Title { get; private set; }
            public bool IsFirst { get; set; }
            public bool IsLast { get; set; }
            public int Index { get; private set; }
            public RelativeLayout ContentView { get; private set; }

            public Item(int index, string title, int iconRes, int backgroundNormalRes, int backgroundSelectedRes, TopTabBar bar) : base(bar.Context)
            {
                this.Index = index;
                this.Title = title;
                this.iconRes = iconRes;
                this.backgroundNormalRes = backgroundNormalRes;
                this.backgroundSelectedRes = backgroundSelectedRes;

                this.bar = bar;
            }

            public void Select()
            {
                // Uses the view's own Selected state, which the bar reads in SelectItem, together
                // with the background image swap.
                this.Selected = true;
                this.backgroundImage.SetImageResource(this.backgroundSelectedRes);
            }

            public void Deselect()
            {
                this.Selected = false;
                this.backgroundImage.SetImageResource(this.backgroundNormalRes);
            }

            public void Build()
            {
                if (this.built == false)
                {
                    // Outer wrapper
                    this.LayoutParameters = new LinearLayout.LayoutParams(0, LayoutParams.MatchParent, 1);

                    this.backgroundImage = new ImageView(this.bar.Context);
                    this.backgroundImage.LayoutParameters = new RelativeLayout.LayoutParams(LayoutParams.MatchParent, LayoutParams.MatchParent);
                    this.backgroundImage.SetScaleType(ImageView.ScaleType.FitXy);
                    this.AddView(this.backgroundImage);
                    
                    // Content inner wrapper
                    if (this.iconRes > 0)
                    {
                        this.iconImage = new ImageView(this.bar.Context);
                        this.iconImage.SetImageResource(this.iconRes);
                        // A fixed id lets the label be placed to the right of the icon further
                        // down.
                        this.iconImage.Id = 201;
                        this.iconImage.SetScaleType(ImageView.ScaleType.CenterInside);
                        this.iconImage.SetAdjustViewBounds(true);
                        this.iconImage.LayoutParameters = new RelativeLayout.LayoutParams(LayoutParams.WrapContent, LayoutParams.MatchParent);
                        // Two dp of top and bottom margin keep the full-height icon off the tab's
                        // edges.
                        int margin = DisplayHelper.GetPixelsFromDips((2));
                        ((this.iconImage.LayoutParameters as RelativeLayout.LayoutParams) as ViewGroup.MarginLayoutParams).SetMargins(0, margin, 0, margin);
                    }

                    // A title without visible characters gets no label, which leaves an icon-only
                    // tab.
                    if (this.Title.HasVisibleCharacters())
                    {
                        this.label = SyteRo.Helper.UIHelper.TextViewFactory.Create(this.bar.Context, this.Title, 0, 0, LayoutParams.MatchParent, Color.White, this.bar.FontSize, true, GravityFlags.Center, true);
                    }

                    // The content layer is inset by the bar's itemContentMargins, so the icon, the
                    // label and the dividers all sit inside that inset.
                    this.ContentView = new RelativeLayout(this.bar.Context);
                    this.ContentView.LayoutParameters = new RelativeLayout.LayoutParams(LayoutParams.MatchParent, LayoutParams.MatchParent);
                    ((this.ContentView.LayoutParameters as RelativeLayout.LayoutParams) as ViewGroup.MarginLayoutParams).SetMargins(this.bar.itemContentMargins.Left, this.bar.itemContentMargins.Top, this.bar.itemContentMargins.Right, this.bar.itemContentMargins.Bottom);
                    if (this.iconImage != null)
                    {
                        this.ContentView.AddView(this.iconImage);
                    }

                    // The label is centred vertically and, when an icon exists, placed right of it
                    // through the icon's id.
                    if (this.label != null)
                    {
                        this.ContentView.AddView(this.label);
                        (this.label.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.CenterVertical);
                        if (this.iconImage != null)
                        {
                            (this.label.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.RightOf, this.iconImage.Id);
                        }
                    }

                    this.AddView(this.ContentView);

                    // Dividers are 1 dp wide, full height and all drawn in one fixed color.
                    int pixels = DisplayHelper.GetPixelsFromDips(1);

                    // Every tab except the first draws a divider at its left edge, and every tab
                    // except the last draws one at its right edge. Two neighbouring tabs therefore
                    // show two lines side by side at their shared border.
                    if (this.IsFirst == false)
                    {
                        View view = SyteRo.Helper.UIHelper.GetLineView(this.Context, 0, 0, pixels, LayoutParams.MatchParent, new Color(26, 44, 0));
                        this.ContentView.AddView(view);
                    }

                    if (this.IsLast == false)
                    {
                        View view = SyteRo.Helper.UIHelper.GetLineView(this.Context, 0, 0, pixels, LayoutParams.MatchParent, new Color(26, 44, 0));
                        (view.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.AlignParentRight);
                        this.ContentView.AddView(view);
                    }

                    // Tapping goes through the bar, so selection changes and the ItemSelected
                    // event are handled in one place.
                    this.Click += (sender, e) =>
                    {
                        this.bar.SelectItem(this.Index);
                    };
                }

                this.built = true;
            }
        }
    }
}
