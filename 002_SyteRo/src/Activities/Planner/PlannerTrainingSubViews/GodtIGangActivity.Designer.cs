using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using SyteRo.Activities.Base;
using SyteRo.CustomUIControl;
using SyteRo.Helper;


namespace SyteRo.Activities.Planner.PlannerTrainingSubViews
{
    [Activity(Label = "GodtIGangActivity", ScreenOrientation = ScreenOrientation.Portrait)]            
	public class GodtIGangActivity : BaseReactiveActivity
    {


        private GradientButton topInfoBox;

        RelativeLayout btnU7;
        RelativeLayout btnU8;
        RelativeLayout btnU9;
        RelativeLayout btnU10;
        RelativeLayout btnU12;
        RelativeLayout btnU14;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);


            this.SetContentView(Resource.Layout.GodtIGang);




            tn = this.FindViewById<RelativeLayout>(Resource.Id.main);

            TopInfoBox();

        }



        public void TopInfoBox()
        {
            int margin = 32;
            int labelHeight = 32.Pixels();

            
            int outerMargins = DisplayHelper.GetPixelsFromDips((int)DisplayHelper.ScreenSizeDips().Height) - 10.Pixels(); 
            int width = DisplayHelper.GetPixelsFromDips((int)DisplayHelper.ScreenSizeDips().Width) - 10.Pixels();
            int height = 110.Pixels();
            int height2 = 110.Pixels();
            int margin2 = 30.Pixels();
            int margin3 = 20.Pixels();
            
           
            ScrollView sc = new ScrollView(this);
            RelativeLayout.LayoutParams sclayout = new RelativeLayout.LayoutParams(width, outerMargins);
            sclayout.LeftMargin = 10.Pixels();
            sclayout.RightMargin = 10.Pixels();
            sclayout.TopMargin = 10.Pixels();
            sclayout.BottomMargin = 10.Pixels();
            sc.LayoutParameters = sclayout;
            sc.SetMinimumHeight(outerMargins);
            sc.VerticalFadingEdgeEnabled = false; ;
            tn.AddView(sc);
            RelativeLayout lmain = new RelativeLayout(this);
            lmain.LayoutParameters = new RelativeLayout.LayoutParams(-1, -2);
            lmain.SetMinimumHeight(height2 - 50.Pixels());
            lmain.Id = NextControlId();
            sc.AddView(lmain);
            this.topInfoBox = new GradientButton(this, -1, -2, "Vælg aldersgruppe og \"Kom godt i gang\"", GradientButton.ButtonType.Standard, GradientButton.ColorProfile.DarkGray, 12, 7, true, null);
            this.topInfoBox.LayoutParameters = new LinearLayout.LayoutParams(-1, 30.Pixels()) { LeftMargin = 10.Pixels(), RightMargin = 10.Pixels(), TopMargin = 10.Pixels()}; 
            this.topInfoBox.Id = NextControlId();
            lmain.AddView(this.topInfoBox);


            // U7
            this.btnU7 = SyteRo.Helper.UIHelper.Graphics.CreateRoundedRectWithStrokeAndBgImage(this, height, height2, 7.Pixels(), 6.Pixels(), Color.Black, Resource.Drawable.gg_u7);
            this.btnU7.Id = NextControlId();
            (this.btnU7.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, this.topInfoBox.Id);
            (this.btnU7.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.AlignParentLeft);
            (this.btnU7.LayoutParameters as RelativeLayout.LayoutParams).SetMargins(margin2, margin3, 0, 0);
            lmain.AddView(this.btnU7);
            this.btnU7.Click += (object sender, EventArgs e) =>
            {
                HandleClick(1);
            };


            //Lav label
            var ll = SyteRo.Helper.UIHelper.TextViewFactory.Create(this, "U7", 0, labelHeight, -2, Color.White,
                                                                  margin, true, GravityFlags.Center);
            

            btnU7.AddView(ll);

            //U8
            this.btnU8 = SyteRo.Helper.UIHelper.Graphics.CreateRoundedRectWithStrokeAndBgImage(this, height, height2, 7.Pixels(), 6.Pixels(), Color.Black, Resource.Drawable.gg_u8);
            this.btnU8.Id = NextControlId();
            (this.btnU8.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, this.topInfoBox.Id);
            (this.btnU8.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.AlignParentRight);
            (this.btnU8.LayoutParameters as RelativeLayout.LayoutParams).SetMargins(margin2, margin3, margin2, 0);
            lmain.AddView(this.btnU8);
            this.btnU8.Click += delegate (object sender, EventArgs e)
            {	
                HandleClick(13);
            };
            // Lav label
            var ll2 = SyteRo.Helper.UIHelper.TextViewFactory.Create(this, "U8", 0, labelHeight, -2, Color.White,
                                                                  margin, true, GravityFlags.Center);
            

            btnU8.AddView(ll2);

            
            //U9
            this.btnU9 = SyteRo.Helper.UIHelper.Graphics.CreateRoundedRectWithStrokeAndBgImage(this, height, height2, 7.Pixels(), 6.Pixels(), Color.Black, Resource.Drawable.gg_u9);
            this.btnU9.Id = NextControlId();
            (this.btnU9.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, this.btnU8.Id);
            (this.btnU9.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.AlignParentLeft);
            (this.btnU9.LayoutParameters as RelativeLayout.LayoutParams).SetMargins(margin2, margin3, margin2, 0);
            lmain.AddView(this.btnU9);
            this.btnU9.Click += delegate (object sender, EventArgs e)
            {
                HandleClick(2);
            };

            // Lav label
            var ll3 = SyteRo.Helper.UIHelper.TextViewFactory.Create(this, "U9", 0, labelHeight, -2, Color.White,
                                                                  margin, true, GravityFlags.Center);
            

            btnU9.AddView(ll3);


            //U10
            this.btnU10 = SyteRo.Helper.UIHelper.Graphics.CreateRoundedRectWithStrokeAndBgImage(this, height, height2, 7.Pixels(), 6.Pixels(), Color.Black, Resource.Drawable.gg_u10);
            this.btnU10.Id = NextControlId();
            (this.btnU10.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, this.btnU7.Id);
            (this.btnU10.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.AlignParentRight);
            (this.btnU10.LayoutParameters as RelativeLayout.LayoutParams).SetMargins(margin2, margin3, margin2, 0);
            btnU10.Click += (object sender, EventArgs e) =>
            {
                HandleClick(3);
            };
            // Lav label
            var ll4 = SyteRo.Helper.UIHelper.TextViewFactory.Create(this, "U11", 0, labelHeight, -2, Color.White,
                                                                  margin, true, GravityFlags.Center);
            

            btnU10.AddView(ll4);

            lmain.AddView(this.btnU10);

            // U12
            this.btnU12 = SyteRo.Helper.UIHelper.Graphics.CreateRoundedRectWithStrokeAndBgImage(this, height, height2, 7.Pixels(), 6.Pixels(), Color.Black, Resource.Drawable.gg_u12);
            this.btnU12.Id = NextControlId();
            (this.btnU12.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, this.btnU9.Id);
            (this.btnU12.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.AlignParentLeft);
            (this.btnU12.LayoutParameters as RelativeLayout.LayoutParams).SetMargins(margin2, margin3, margin2, 0);
            // Lav label
            this.btnU12.Click += (object sender, EventArgs e) =>
            {
                HandleClick(4);
            };

            var ll5 = SyteRo.Helper.UIHelper.TextViewFactory.Create(this, "U13", 0, labelHeight, -2, Color.White,
                                                                  margin, true, GravityFlags.Center);
            
            btnU12.AddView(ll5);

            lmain.AddView(this.btnU12);

            // U14
            this.btnU14 = SyteRo.Helper.UIHelper.Graphics.CreateRoundedRectWithStrokeAndBgImage(this, height, height2, 7.Pixels(), 6.Pixels(), Color.Black, Resource.Drawable.gg_u14);
            this.btnU14.Id = NextControlId();
            (this.btnU14.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, this.btnU10.Id);
            (this.btnU14.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.AlignParentRight);
            (this.btnU14.LayoutParameters as RelativeLayout.LayoutParams).SetMargins(margin2, margin3, margin2, 0);
            lmain.AddView(this.btnU14);
            this.btnU14.Click += delegate (object sender, EventArgs e)
            {
                HandleClick(5);
            };

            // Lav label
            var ll6 = SyteRo.Helper.UIHelper.TextViewFactory.Create(this, "U15", 0, labelHeight, -2, Color.White,
                                                                  margin, true, GravityFlags.Center);
            

            btnU14.AddView(ll6);

         
        }


        public void HandleClick(int i)
        {

            Intent intent = new Intent(this, typeof(TrainingActivity));

            intent.PutExtra("fromgodttgang", true);
            intent.PutExtra("Id", i);


            this.StartActivity(intent);

        }

        public void Render ()
        {
		



        }




    }
		
		
}
