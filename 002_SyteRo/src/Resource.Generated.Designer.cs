// Generated from Resources/ (layout, values, drawable, anim, mipmap) and the referenced libraries' resources,
// numbered like aapt does: 0x7f, type, entry. The entries the other Resource*.cs pieces hold are not repeated here.
#pragma warning disable 1591

namespace SyteRo {

	public partial class Resource {

		public partial class Animation {

			public const int fragment_fast_out_extra_slow_in = 2130771968;
			public const int progress_drawable = 2130771969;
			public const int progress_drawable_light = 2130771970;
			static Animation() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Animation() {
			}
		}

		public partial class Animator {

			public const int fragment_close_enter = 2130837504;
			public const int fragment_close_exit = 2130837505;
			public const int fragment_fade_enter = 2130837506;
			public const int fragment_fade_exit = 2130837507;
			public const int fragment_open_enter = 2130837508;
			public const int fragment_open_exit = 2130837509;
			static Animator() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Animator() {
			}
		}

		public partial class Attribute {

			public const int ahBarColor = 2130903040;
			public const int ahBarLength = 2130903041;
			public const int ahBarWidth = 2130903042;
			public const int ahCircleColor = 2130903043;
			public const int ahDelayMillis = 2130903044;
			public const int ahRadius = 2130903045;
			public const int ahRimColor = 2130903046;
			public const int ahRimWidth = 2130903047;
			public const int ahSpinSpeed = 2130903048;
			public const int ahText = 2130903049;
			public const int ahTextColor = 2130903050;
			public const int ahTextSize = 2130903051;
			public const int alpha = 2130903052;
			public const int buttonSize = 2130903053;
			public const int circleCrop = 2130903054;
			public const int colorScheme = 2130903055;
			public const int coordinatorLayoutStyle = 2130903056;
			public const int font = 2130903057;
			public const int fontProviderAuthority = 2130903058;
			public const int fontProviderCerts = 2130903059;
			public const int fontProviderFetchStrategy = 2130903060;
			public const int fontProviderFetchTimeout = 2130903061;
			public const int fontProviderPackage = 2130903062;
			public const int fontProviderQuery = 2130903063;
			public const int fontStyle = 2130903064;
			public const int fontVariationSettings = 2130903065;
			public const int fontWeight = 2130903066;
			public const int imageAspectRatio = 2130903067;
			public const int imageAspectRatioAdjust = 2130903068;
			public const int keylines = 2130903069;
			public const int layout_anchor = 2130903070;
			public const int layout_anchorGravity = 2130903071;
			public const int layout_behavior = 2130903072;
			public const int layout_dodgeInsetEdges = 2130903073;
			public const int layout_insetEdge = 2130903074;
			public const int layout_keyline = 2130903075;
			public const int scopeUris = 2130903076;
			public const int statusBarBackground = 2130903077;
			public const int ttcIndex = 2130903078;
		}

		public partial class Color {

			public const int androidx_core_ripple_material_light = 2131034112;
			public const int androidx_core_secondary_text_default_material_light = 2131034113;
			public const int common_google_signin_btn_text_dark = 2131034114;
			public const int common_google_signin_btn_text_dark_default = 2131034115;
			public const int common_google_signin_btn_text_dark_disabled = 2131034116;
			public const int common_google_signin_btn_text_dark_focused = 2131034117;
			public const int common_google_signin_btn_text_dark_pressed = 2131034118;
			public const int common_google_signin_btn_text_light = 2131034119;
			public const int common_google_signin_btn_text_light_default = 2131034120;
			public const int common_google_signin_btn_text_light_disabled = 2131034121;
			public const int common_google_signin_btn_text_light_focused = 2131034122;
			public const int common_google_signin_btn_text_light_pressed = 2131034123;
			public const int common_google_signin_btn_tint = 2131034124;
			public const int notification_action_color_filter = 2131034125;
			public const int notification_icon_bg_color = 2131034126;
			public const int notification_material_background_media_default_color = 2131034127;
			public const int primary_text_default_material_dark = 2131034128;
			public const int ripple_material_light = 2131034129;
			public const int secondary_text_default_material_dark = 2131034130;
			public const int secondary_text_default_material_light = 2131034131;
		}

		public partial class Dimension {

			public const int compat_button_inset_horizontal_material = 2131099648;
			public const int compat_button_inset_vertical_material = 2131099649;
			public const int compat_button_padding_horizontal_material = 2131099650;
			public const int compat_button_padding_vertical_material = 2131099651;
			public const int compat_control_corner_material = 2131099652;
			public const int compat_notification_large_icon_max_height = 2131099653;
			public const int compat_notification_large_icon_max_width = 2131099654;
			public const int notification_action_icon_size = 2131099655;
			public const int notification_action_text_size = 2131099656;
			public const int notification_big_circle_margin = 2131099657;
			public const int notification_content_margin_start = 2131099658;
			public const int notification_large_icon_height = 2131099659;
			public const int notification_large_icon_width = 2131099660;
			public const int notification_main_column_padding_top = 2131099661;
			public const int notification_media_narrow_margin = 2131099662;
			public const int notification_right_icon_size = 2131099663;
			public const int notification_right_side_padding_top = 2131099664;
			public const int notification_small_icon_background_padding = 2131099665;
			public const int notification_small_icon_size_as_large = 2131099666;
			public const int notification_subtext_size = 2131099667;
			public const int notification_top_pad = 2131099668;
			public const int notification_top_pad_large_text = 2131099669;
		}

		public partial class Drawable {

			public const int ArrowRight = 2131165684;
			public const int ArrowRight_Orange = 2131165685;
			public const int BGallround = 2131165686;
			public const int BackImage = 2131165687;
			public const int Background = 2131165688;
			public const int BackgroundPortrait = 2131165689;
			public const int BadgeBackground = 2131165690;
			public const int BottomSeparator = 2131165691;
			public const int BtcIcon = 2131165692;
			public const int CameraIcon = 2131165693;
			public const int Check = 2131165694;
			public const int CheckedBoxCross = 2131165695;
			public const int DialogButtonBorderScaleGrayDark = 2131165696;
			public const int DialogButtonBorderScaleGrayDarkDown = 2131165697;
			public const int Divider4 = 2131165698;
			public const int DownArrow = 2131165699;
			public const int DropDownArrow = 2131165700;
			public const int EvenListViewSkin = 2131165701;
			public const int EvenListViewSkinSelected = 2131165702;
			public const int HeaderIconStadium = 2131165703;
			public const int IcnBckArrow = 2131165704;
			public const int IcnBckArrowHome = 2131165705;
			public const int InfoIcon = 2131165706;
			public const int Information_i = 2131165707;
			public const int JALLALIXLogo = 2131165708;
			public const int JALLALIX_Logo = 2131165709;
			public const int LightGreyBorder = 2131165710;
			public const int Logo = 2131165711;
			public const int LogoDarkBlueRounded = 2131165712;
			public const int Logo_Header = 2131165713;
			public const int MainBG = 2131165714;
			public const int MainBackground_CirkelOnly = 2131165715;
			public const int Menu = 2131165716;
			public const int MundbindhjemmeBaggrund4 = 2131165717;
			public const int PlaceholderXamForms_L = 2131165718;
			public const int PopupWindowDrawable = 2131165719;
			public const int RoundBorder = 2131165720;
			public const int RoundWhite = 2131165721;
			public const int RoundedBorderWhite = 2131165722;
			public const int RoundedGreyBorderBottom = 2131165723;
			public const int RoundedGreyBorderTop = 2131165724;
			public const int RoundedRectBlack = 2131165725;
			public const int SecondaryHeaderBackground = 2131165726;
			public const int SimpleTextBoxBackground = 2131165727;
			public const int SurveyRoundedBorder = 2131165728;
			public const int TrainNowHero = 2131165729;
			public const int Transparent = 2131165730;
			public const int XIcon = 2131165731;
			public const int activity_registered_icon = 2131165732;
			public const int activity_unregister_icon = 2131165733;
			public const int activitytask_status_signedup = 2131165734;
			public const int activitytask_status_unregistered = 2131165735;
			public const int add_sign = 2131165736;
			public const int alert_Border = 2131165737;
			public const int appIcon = 2131165738;
			public const int arrow_down_orange = 2131165739;
			public const int back = 2131165740;
			public const int back_arrow_white = 2131165741;
			public const int backgroundWithTopnavigation = 2131165742;
			public const int background_dark = 2131165743;
			public const int background_mask = 2131165744;
			public const int background_medium = 2131165745;
			public const int background_medium_opaque = 2131165746;
			public const int baggrund_englehaj = 2131165747;
			public const int ball_icon_30dp = 2131165748;
			public const int ball_icon_56dp = 2131165749;
			public const int banner = 2131165750;
			public const int bg_grid_corner = 2131165751;
			public const int bg_jallalixBgLight = 2131165752;
			public const int bg_main_06 = 2131165753;
			public const int black_rounded_border_left_right = 2131165754;
			public const int bno_logo_0 = 2131165755;
			public const int border2 = 2131165756;
			public const int boxBg_WithBorder = 2131165757;
			public const int box_intervention_pic = 2131165758;
			public const int button_orange_wide = 2131165759;
			public const int button_orange_wide_downarrow = 2131165760;
			public const int button_orange_wide_downarrow_select = 2131165761;
			public const int button_orange_wide_select = 2131165762;
			public const int calender_icon_30dp = 2131165763;
			public const int calender_icon_56dp = 2131165764;
			public const int checkmark = 2131165765;
			public const int circle = 2131165766;
			public const int close = 2131165767;
			public const int club_task_accepted_dark_24889x = 2131165768;
			public const int club_tasks_black_5_38379x = 2131165769;
			public const int cog = 2131165770;
			public const int contact_person_add = 2131165771;
			public const int course_60 = 2131165772;
			public const int cross = 2131165773;
			public const int dark_grey_orange_border_button = 2131165774;
			public const int dash = 2131165775;
			public const int default_picture = 2131165776;
			public const int down_arrow = 2131165777;
			public const int downarrow = 2131165778;
			public const int dropdown_mask = 2131165779;
			public const int dvf_image = 2131165780;
			public const int editTextGrayBorderBlackFont = 2131165781;
			public const int email_icon_30dp = 2131165782;
			public const int email_icon_56dp = 2131165783;
			public const int favorit = 2131165784;
			public const int formsinnerborder = 2131165785;
			public const int gg_u10 = 2131165786;
			public const int gg_u12 = 2131165787;
			public const int gg_u14 = 2131165788;
			public const int gg_u7 = 2131165789;
			public const int gg_u8 = 2131165790;
			public const int gg_u9 = 2131165791;
			public const int globe_icon_30dp = 2131165792;
			public const int globe_icon_56dp = 2131165793;
			public const int golden_medal = 2131165794;
			public const int gradient_box = 2131165795;
			public const int haandbold_bg = 2131165796;
			public const int haandboldbaggrund = 2131165797;
			public const int haandboldheader = 2131165798;
			public const int handball_logo = 2131165799;
			public const int handball_logo_icon = 2131165800;
			public const int header_content = 2131165801;
			public const int ic_clock = 2131165802;
			public const int ic_menu_club_activities = 2131165803;
			public const int ic_menu_teams = 2131165804;
			public const int ic_scoreboard = 2131165805;
			public const int ic_users = 2131165806;
			public const int iconFeather_03_location = 2131165807;
			public const int iconFeather_12_file = 2131165808;
			public const int iconFeather_29_accept = 2131165809;
			public const int iconFeather_30_cancel_remove_delete = 2131165810;
			public const int iconFeather_31_arrow_down_in_box_black = 2131165811;
			public const int iconFeather_33_arrow_up_from_box_serie = 2131165812;
			public const int icon_add_image = 2131165813;
			public const int icon_back_green = 2131165814;
			public const int icon_background_30dp = 2131165815;
			public const int icon_background_56dp = 2131165816;
			public const int icon_cross = 2131165817;
			public const int icon_kontakt = 2131165818;
			public const int icon_men = 2131165819;
			public const int icon_profile = 2131165820;
			public const int icon_tabkonto = 2131165821;
			public const int icon_videos_blue = 2131165822;
			public const int img_border_circle = 2131165823;
			public const int img_headmro = 2131165824;
			public const int info = 2131165825;
			public const int jallalixDarkRoundedCorner = 2131165826;
			public const int jallalix_logo = 2131165827;
			public const int list_favorite = 2131165828;
			public const int list_not_favorite = 2131165829;
			public const int list_rounded_top_bottom = 2131165830;
			public const int list_rounded_top_bottom_blue = 2131165831;
			public const int location_icon_30dp = 2131165832;
			public const int location_icon_56dp = 2131165833;
			public const int loginBackground = 2131165834;
			public const int login_border_bg = 2131165835;
			public const int logo = 2131165836;
			public const int logo_playwithpassion = 2131165837;
			public const int menu_menu = 2131165838;
			public const int my_team_cell_markFavoriteTeam_off = 2131165839;
			public const int my_team_cell_markFavoriteTeam_on = 2131165840;
			public const int outside_image_1 = 2131165841;
			public const int paragraph_icon_56dp = 2131165842;
			public const int phone_icon_30dp = 2131165843;
			public const int phone_icon_56dp = 2131165844;
			public const int photo_image_placeholder = 2131165845;
			public const int playCenter = 2131165846;
			public const int play_btn = 2131165847;
			public const int plus = 2131165848;
			public const int profil_intervention = 2131165849;
			public const int profil_intervention_black = 2131165850;
			public const int rating_ic_off = 2131165851;
			public const int rating_ic_on = 2131165852;
			public const int redremove = 2131165853;
			public const int roundCornerWhite = 2131165854;
			public const int round_btn = 2131165855;
			public const int round_btn_account = 2131165856;
			public const int round_btn_book = 2131165857;
			public const int round_btn_pool = 2131165858;
			public const int round_corners_top_border = 2131165859;
			public const int rounded_extended_listview_background = 2131165860;
			public const int roundfield = 2131165861;
			public const int roundfield_container = 2131165862;
			public const int search_icon_30dp = 2131165863;
			public const int search_icon_56dp = 2131165864;
			public const int search_title_icon = 2131165865;
			public const int segmented_control_end_deselected = 2131165866;
			public const int segmented_control_end_selected = 2131165867;
			public const int segmented_control_middle_deselected = 2131165868;
			public const int segmented_control_middle_selected = 2131165869;
			public const int segmented_control_start_deselected = 2131165870;
			public const int segmented_control_start_selected = 2131165871;
			public const int share = 2131165872;
			public const int skiptoolLogo = 2131165873;
			public const int splash = 2131165874;
			public const int star_small_off = 2131165875;
			public const int star_small_on = 2131165876;
			public const int stockvideoplaceholder = 2131165877;
			public const int straightlines = 2131165878;
			public const int tabBarList = 2131165879;
			public const int tabBarSearch = 2131165880;
			public const int tabBarSettings = 2131165881;
			public const int tab_bar_info = 2131165882;
			public const int tab_bar_match = 2131165883;
			public const int tab_bar_position = 2131165884;
			public const int tab_bar_team = 2131165885;
			public const int tab_img_gettingstarted = 2131165886;
			public const int tab_img_team = 2131165887;
			public const int tab_img_trainings = 2131165888;
			public const int tab_img_videos = 2131165889;
			public const int tab_officials_button = 2131165890;
			public const int tab_search_button = 2131165891;
			public const int tab_search_union = 2131165892;
			public const int tab_search_venue = 2131165893;
			public const int tab_teamcard_button = 2131165894;
			public const int teamcard_coin = 2131165895;
			public const int time_icon_56dp = 2131165896;
			public const int topLogo = 2131165897;
			public const int topnav_bg = 2131165898;
			public const int triangle_dark = 2131165899;
			public const int upload_bg_rework_default = 2131165900;
			public const int video = 2131165901;
			public const int video_placeholder = 2131165902;
			public const int whistle_icon_30dp = 2131165903;
			public const int whistle_icon_56dp = 2131165904;
			public const int white_background = 2131165905;
			public const int white_gradient_roundedcornerrect = 2131165906;
			public const int youtube = 2131165907;
		}

		public partial class Id {

			public const int AddVideoActivityLayoutId = 2131296256;
			public const int CameraIcon = 2131296257;
			public const int ContentContainer = 2131296258;
			public const int ContentLayout = 2131296259;
			public const int ControlGroup = 2131296260;
			public const int CourseContentLayout = 2131296261;
			public const int ExtraTopBarLayout = 2131296262;
			public const int FavoritCell_BtnEdit = 2131296263;
			public const int FavoritCell_Root = 2131296264;
			public const int FavoriteCellMainWrapper = 2131296265;
			public const int Favorite_Rekke = 2131296266;
			public const int Favorite_TeamName = 2131296267;
			public const int Favorite_TourYear = 2131296268;
			public const int FavoritesLayoutCustomActionBarMainLayout = 2131296269;
			public const int FavoritesLayoutHeaderLogoImageView = 2131296270;
			public const int ImageBackground = 2131296271;
			public const int ImageView01 = 2131296272;
			public const int ImageView_Container = 2131296273;
			public const int MainRelativeLayout = 2131296274;
			public const int MainToolBarHolder = 2131296275;
			public const int MainView = 2131296276;
			public const int ParticipantComment = 2131296277;
			public const int ParticipantName = 2131296278;
			public const int ParticipantStatus = 2131296279;
			public const int Position_Goal_Difference = 2131296280;
			public const int Position_ID = 2131296281;
			public const int Position_Line_After_Color = 2131296282;
			public const int Position_Line_After_Dash = 2131296283;
			public const int Position_Match = 2131296284;
			public const int Position_Point = 2131296285;
			public const int Position_Team_Name = 2131296286;
			public const int RelativeLayout1 = 2131296287;
			public const int RelativeLayout2 = 2131296288;
			public const int RelativeLayout_Container = 2131296289;
			public const int StaticBackgroundImage = 2131296290;
			public const int SubHeaderImageView = 2131296291;
			public const int TextView01 = 2131296292;
			public const int TextView02 = 2131296293;
			public const int TextView03 = 2131296294;
			public const int TitleLabel = 2131296295;
			public const int TouchableMainView = 2131296296;
			public const int TrainingName = 2131296297;
			public const int TranningListLayout = 2131296298;
			public const int VideoTrainNowRelaxBackgroundImage = 2131296299;
			public const int accessibility_action_clickable_span = 2131296300;
			public const int accessibility_custom_action_0 = 2131296301;
			public const int accessibility_custom_action_1 = 2131296302;
			public const int accessibility_custom_action_10 = 2131296303;
			public const int accessibility_custom_action_11 = 2131296304;
			public const int accessibility_custom_action_12 = 2131296305;
			public const int accessibility_custom_action_13 = 2131296306;
			public const int accessibility_custom_action_14 = 2131296307;
			public const int accessibility_custom_action_15 = 2131296308;
			public const int accessibility_custom_action_16 = 2131296309;
			public const int accessibility_custom_action_17 = 2131296310;
			public const int accessibility_custom_action_18 = 2131296311;
			public const int accessibility_custom_action_19 = 2131296312;
			public const int accessibility_custom_action_2 = 2131296313;
			public const int accessibility_custom_action_20 = 2131296314;
			public const int accessibility_custom_action_21 = 2131296315;
			public const int accessibility_custom_action_22 = 2131296316;
			public const int accessibility_custom_action_23 = 2131296317;
			public const int accessibility_custom_action_24 = 2131296318;
			public const int accessibility_custom_action_25 = 2131296319;
			public const int accessibility_custom_action_26 = 2131296320;
			public const int accessibility_custom_action_27 = 2131296321;
			public const int accessibility_custom_action_28 = 2131296322;
			public const int accessibility_custom_action_29 = 2131296323;
			public const int accessibility_custom_action_3 = 2131296324;
			public const int accessibility_custom_action_30 = 2131296325;
			public const int accessibility_custom_action_31 = 2131296326;
			public const int accessibility_custom_action_4 = 2131296327;
			public const int accessibility_custom_action_5 = 2131296328;
			public const int accessibility_custom_action_6 = 2131296329;
			public const int accessibility_custom_action_7 = 2131296330;
			public const int accessibility_custom_action_8 = 2131296331;
			public const int accessibility_custom_action_9 = 2131296332;
			public const int action0 = 2131296333;
			public const int actionBar = 2131296334;
			public const int action_container = 2131296335;
			public const int action_divider = 2131296336;
			public const int action_image = 2131296337;
			public const int action_text = 2131296338;
			public const int actions = 2131296339;
			public const int activityviewTaskPersonComment = 2131296340;
			public const int activityviewTaskPersonContainer = 2131296341;
			public const int activityviewTaskPersonLastUpdate = 2131296342;
			public const int activityviewTaskPersonName = 2131296343;
			public const int activityviewTaskPersonStatusIcon = 2131296344;
			public const int addicon = 2131296345;
			public const int address = 2131296346;
			public const int addressLabel = 2131296347;
			public const int adjust_height = 2131296348;
			public const int adjust_width = 2131296349;
			public const int agenda_text = 2131296350;
			public const int all = 2131296351;
			public const int append_to_team_team_name = 2131296352;
			public const int async = 2131296353;
			public const int auto = 2131296354;
			public const int back = 2131296355;
			public const int backgroundImage = 2131296356;
			public const int backgroundImageView = 2131296357;
			public const int badge = 2131296358;
			public const int badge_layout = 2131296359;
			public const int badge_text_view = 2131296360;
			public const int birthDateTextView = 2131296361;
			public const int blocking = 2131296362;
			public const int bottom = 2131296363;
			public const int bottomBarLayout = 2131296364;
			public const int bottomline = 2131296365;
			public const int btnChangeStatus = 2131296366;
			public const int btnSignupRow = 2131296367;
			public const int cameraContainer = 2131296368;
			public const int cancel_action = 2131296369;
			public const int center = 2131296370;
			public const int center_horizontal = 2131296371;
			public const int center_vertical = 2131296372;
			public const int choosePaingUnion_mainRelativeLayout = 2131296373;
			public const int chronometer = 2131296374;
			public const int clMain = 2131296375;
			public const int clip_horizontal = 2131296376;
			public const int clip_vertical = 2131296377;
			public const int clubTask_addess = 2131296378;
			public const int clubTask_club = 2131296379;
			public const int clubTask_numberOfVolunteers = 2131296380;
			public const int clubTask_periode = 2131296381;
			public const int clubTask_title = 2131296382;
			public const int col0 = 2131296383;
			public const int col1 = 2131296384;
			public const int column1TV = 2131296385;
			public const int column2TV = 2131296386;
			public const int column3TV = 2131296387;
			public const int column4TV = 2131296388;
			public const int commentLayout = 2131296389;
			public const int common_title_bar_title = 2131296390;
			public const int contactperson_text = 2131296391;
			public const int container = 2131296392;
			public const int containerCourseOrderReceipt = 2131296393;
			public const int containerLayout = 2131296394;
			public const int containerRL = 2131296395;
			public const int content = 2131296396;
			public const int contentArea = 2131296397;
			public const int contentHolder = 2131296398;
			public const int contentLayout = 2131296399;
			public const int contentLayout1 = 2131296400;
			public const int contentRelativeLayout = 2131296401;
			public const int contentView2 = 2131296402;
			public const int content_frame = 2131296403;
			public const int content_layout = 2131296404;
			public const int content_titlebar = 2131296405;
			public const int content_view = 2131296406;
			public const int contentplaceholder = 2131296407;
			public const int copyright = 2131296408;
			public const int countNamelbl = 2131296409;
			public const int cource = 2131296410;
			public const int courceDateTxt = 2131296411;
			public const int courceNameTxt = 2131296412;
			public const int courseName = 2131296413;
			public const int coursedate = 2131296414;
			public const int dark = 2131296415;
			public const int date = 2131296416;
			public const int dateLbl = 2131296417;
			public const int delete_text = 2131296418;
			public const int dialog_button = 2131296419;
			public const int dispensationImageView = 2131296420;
			public const int district = 2131296421;
			public const int eCertIV = 2131296422;
			public const int eIdImageView = 2131296423;
			public const int emailIconContainer = 2131296424;
			public const int end = 2131296425;
			public const int end_padder = 2131296426;
			public const int eventDateTxt = 2131296427;
			public const int favoriteIconView = 2131296428;
			public const int fictitiousPlayerImageView = 2131296429;
			public const int fill = 2131296430;
			public const int fill_horizontal = 2131296431;
			public const int fill_vertical = 2131296432;
			public const int firstNameLabel = 2131296433;
			public const int forever = 2131296434;
			public const int fragmentLayout = 2131296435;
			public const int fragment_container_view_tag = 2131296436;
			public const int fragment_create_useraccount_scrollview_content = 2131296437;
			public const int fragment_header_img = 2131296438;
			public const int fullContentLayout = 2131296439;
			public const int fullScreenImage = 2131296440;
			public const int fullScreenLayoutContainer = 2131296441;
			public const int head_bg = 2131296442;
			public const int header = 2131296443;
			public const int headerBackButton = 2131296444;
			public const int headerBarTitle = 2131296445;
			public const int header_bar = 2131296446;
			public const int icon = 2131296447;
			public const int iconLayout = 2131296448;
			public const int iconView = 2131296449;
			public const int icon_group = 2131296450;
			public const int icon_only = 2131296451;
			public const int idContainerLinearLayout = 2131296452;
			public const int idLabel = 2131296453;
			public const int idTextView = 2131296454;
			public const int imageBackground = 2131296455;
			public const int imageView1 = 2131296456;
			public const int imageViewBackground = 2131296457;
			public const int imageViewHeader = 2131296458;
			public const int imageView_icon = 2131296459;
			public const int imageviewBanner = 2131296460;
			public const int imageview_logo = 2131296461;
			public const int imgBackground = 2131296462;
			public const int imgDMLogoCenter = 2131296463;
			public const int imgNavBackground = 2131296464;
			public const int img_e_cert = 2131296465;
			public const int img_e_dispensation = 2131296466;
			public const int img_e_fictitiousplayer = 2131296467;
			public const int img_e_uplayer = 2131296468;
			public const int img_header = 2131296469;
			public const int img_navigationbar_logo = 2131296470;
			public const int inc_titlebar = 2131296471;
			public const int info = 2131296472;
			public const int infoText = 2131296473;
			public const int info_box_header = 2131296474;
			public const int info_notify_5 = 2131296475;
			public const int informationButton = 2131296476;
			public const int information_container = 2131296477;
			public const int isDispensationIV = 2131296478;
			public const int isFictitiousPlayerIV = 2131296479;
			public const int italic = 2131296480;
			public const int ivBackground = 2131296481;
			public const int ivBackgroundImage = 2131296482;
			public const int layout = 2131296483;
			public const int layoutRoot = 2131296484;
			public const int layoutTopMenu = 2131296485;
			public const int lblTitle = 2131296486;
			public const int left = 2131296487;
			public const int lgImg = 2131296488;
			public const int light = 2131296489;
			public const int line1 = 2131296490;
			public const int line3 = 2131296491;
			public const int listButton1 = 2131296492;
			public const int listButton2 = 2131296493;
			public const int listButton3 = 2131296494;
			public const int listButton4 = 2131296495;
			public const int listButton5 = 2131296496;
			public const int listButton6 = 2131296497;
			public const int listContent = 2131296498;
			public const int listContentLoader = 2131296499;
			public const int listDescriptionText = 2131296500;
			public const int listHeader = 2131296501;
			public const int listLoadText = 2131296502;
			public const int listNameText = 2131296503;
			public const int listSectionHeaderTextViewMain = 2131296504;
			public const int listText2 = 2131296505;
			public const int listText3 = 2131296506;
			public const int listText4 = 2131296507;
			public const int listText5 = 2131296508;
			public const int listText6 = 2131296509;
			public const int listTextBottom = 2131296510;
			public const int listTextTop = 2131296511;
			public const int listThemeText = 2131296512;
			public const int listThumbNailPlaceholder = 2131296513;
			public const int listViewSectionHeaderTitle = 2131296514;
			public const int listViewSectionHeaderTitleContainer = 2131296515;
			public const int list_rounded_row_detail_textView = 2131296516;
			public const int list_rounded_row_extra_textView = 2131296517;
			public const int list_rounded_row_key_textView = 2131296518;
			public const int list_rounded_row_value_textView = 2131296519;
			public const int llContainer = 2131296520;
			public const int llTitleButtonsContainer = 2131296521;
			public const int loadingImage = 2131296522;
			public const int loadingProgressBar = 2131296523;
			public const int loadingProgressWheel = 2131296524;
			public const int logo = 2131296525;
			public const int logoImage = 2131296526;
			public const int logoImageView = 2131296527;
			public const int logoLayout = 2131296528;
			public const int logo_BLOCK = 2131296529;
			public const int main = 2131296530;
			public const int main_activity_image_logo = 2131296531;
			public const int main_activity_relativelayout = 2131296532;
			public const int main_background_container = 2131296533;
			public const int main_tabbar = 2131296534;
			public const int main_textview_title = 2131296535;
			public const int main_topbar_content = 2131296536;
			public const int matchDescriptionLabel = 2131296537;
			public const int matchTitleLabel = 2131296538;
			public const int media_actions = 2131296539;
			public const int menu_settings_menu_image = 2131296540;
			public const int menu_settings_relative = 2131296541;
			public const int myDynamicContent = 2131296542;
			public const int myTeamsIconView = 2131296543;
			public const int name = 2131296544;
			public const int nameLabel = 2131296545;
			public const int nameLbl = 2131296546;
			public const int nameText = 2131296547;
			public const int nameTextView = 2131296548;
			public const int navigationBar = 2131296549;
			public const int navigationBarLayout = 2131296550;
			public const int navigationLayout = 2131296551;
			public const int navigation_bar = 2131296552;
			public const int noData = 2131296553;
			public const int noDataCheckBox = 2131296554;
			public const int none = 2131296555;
			public const int normal = 2131296556;
			public const int notice = 2131296557;
			public const int notification_background = 2131296558;
			public const int notification_main_column = 2131296559;
			public const int notification_main_column_container = 2131296560;
			public const int numberTextView = 2131296561;
			public const int officialListItemOfficialIdTextView = 2131296562;
			public const int officialListItemOfficialName = 2131296563;
			public const int officialListItemRowContainer = 2131296564;
			public const int officialListItemTitle = 2131296565;
			public const int optionA = 2131296566;
			public const int optionB = 2131296567;
			public const int optionC = 2131296568;
			public const int optionD = 2131296569;
			public const int pageContentContainer = 2131296570;
			public const int page_buttonnav = 2131296571;
			public const int person = 2131296572;
			public const int phoneIconContainer = 2131296573;
			public const int planBackground = 2131296574;
			public const int policy_textview = 2131296575;
			public const int poolName = 2131296576;
			public const int position_button = 2131296577;
			public const int profileViewContainer = 2131296578;
			public const int rLayoutAll = 2131296579;
			public const int refQualificationsScrollView = 2131296580;
			public const int refereeCardFullScreenLayout = 2131296581;
			public const int register_button = 2131296582;
			public const int rela = 2131296583;
			public const int relativeLayout_Content = 2131296584;
			public const int relativeLayout_List_Row_Content = 2131296585;
			public const int removeField = 2131296586;
			public const int removeOfficialTextView = 2131296587;
			public const int res_name = 2131296588;
			public const int right = 2131296589;
			public const int rightContainer = 2131296590;
			public const int right_icon = 2131296591;
			public const int right_side = 2131296592;
			public const int rlContent = 2131296593;
			public const int rl_training_footer_container = 2131296594;
			public const int rootFrameLayout = 2131296595;
			public const int rootLayout = 2131296596;
			public const int rounded_list_item_text = 2131296597;
			public const int rowName = 2131296598;
			public const int signText = 2131296599;
			public const int special_effects_controller_view_tag = 2131296600;
			public const int squadNameLabel = 2131296601;
			public const int standard = 2131296602;
			public const int start = 2131296603;
			public const int status = 2131296604;
			public const int statusCommentLayout = 2131296605;
			public const int statusTxt = 2131296606;
			public const int status_bar_latest_event_content = 2131296607;
			public const int sub_header = 2131296608;
			public const int switchView1 = 2131296609;
			public const int tabImageView = 2131296610;
			public const int tabTextView = 2131296611;
			public const int tableNamesLayout = 2131296612;
			public const int tag_accessibility_actions = 2131296613;
			public const int tag_accessibility_clickable_spans = 2131296614;
			public const int tag_accessibility_heading = 2131296615;
			public const int tag_accessibility_pane_title = 2131296616;
			public const int tag_screen_reader_focusable = 2131296617;
			public const int tag_transition_group = 2131296618;
			public const int tag_unhandled_key_event_manager = 2131296619;
			public const int tag_unhandled_key_listeners = 2131296620;
			public const int taskHeaderContainer = 2131296621;
			public const int taskHeading = 2131296622;
			public const int taskSubHeading = 2131296623;
			public const int taskSubHeadingContainer = 2131296624;
			public const int taskTextContainer = 2131296625;
			public const int teamName = 2131296626;
			public const int teamOwnerLabel = 2131296627;
			public const int team_card_coin_image = 2131296628;
			public const int text = 2131296629;
			public const int text1 = 2131296630;
			public const int text2 = 2131296631;
			public const int textPoolMatchProgramItemSex = 2131296632;
			public const int textPoolMatchProgramItemSubTitle = 2131296633;
			public const int textPoolMatchProgramItemTitle = 2131296634;
			public const int textView = 2131296635;
			public const int textViewReload = 2131296636;
			public const int textViewStatus = 2131296637;
			public const int threeContainerLayout = 2131296638;
			public const int time = 2131296639;
			public const int timeLbl = 2131296640;
			public const int title = 2131296641;
			public const int titleTxt = 2131296642;
			public const int title_bar_root = 2131296643;
			public const int title_bar_title = 2131296644;
			public const int titlebar = 2131296645;
			public const int tn = 2131296646;
			public const int tn_bar = 2131296647;
			public const int tn_logo = 2131296648;
			public const int top = 2131296649;
			public const int topNav = 2131296650;
			public const int topNavigator = 2131296651;
			public const int topbar = 2131296652;
			public const int topbarContent = 2131296653;
			public const int transparentRoundedButton = 2131296654;
			public const int transparentRoundedButtonPressed = 2131296655;
			public const int tvTeamInfoName = 2131296656;
			public const int tvTeamInfoTPC = 2131296657;
			public const int tvTeamInfoTPCCaption = 2131296658;
			public const int tvTitle = 2131296659;
			public const int tvUniform1Text = 2131296660;
			public const int tvUniform1TextCaption = 2131296661;
			public const int tvUniform2Text = 2131296662;
			public const int tvUniform2TextCaption = 2131296663;
			public const int txt1 = 2131296664;
			public const int txt2 = 2131296665;
			public const int txt3 = 2131296666;
			public const int txtDate = 2131296667;
			public const int txtHomeAwayTeam = 2131296668;
			public const int txtMatchKind = 2131296669;
			public const int txtMatchPlaceName = 2131296670;
			public const int txtMoreInfoHeader = 2131296671;
			public const int txtScore = 2131296672;
			public const int txtView = 2131296673;
			public const int txt_name = 2131296674;
			public const int txt_number = 2131296675;
			public const int txt_official_type = 2131296676;
			public const int txt_year = 2131296677;
			public const int txtcol1Row1 = 2131296678;
			public const int txtcol1Row2 = 2131296679;
			public const int uIdImageView = 2131296680;
			public const int uSpillerIV = 2131296681;
			public const int unregister_button = 2131296682;
			public const int venue_row_favorite_star = 2131296683;
			public const int videoLayout = 2131296684;
			public const int videoPlaceholder = 2131296685;
			public const int view_tree_lifecycle_owner = 2131296686;
			public const int view_tree_saved_state_registry_owner = 2131296687;
			public const int view_tree_view_model_store_owner = 2131296688;
			public const int visible_removing_fragment_view_tag = 2131296689;
			public const int wide = 2131296690;
			public const int yearLabel = 2131296691;
			public const int post_subject = 2131296692;
			public const int post_from = 2131296693;
			public const int post_date = 2131296694;
			public const int addPerson_username = 2131296695;
			public const int addPerson_password = 2131296696;
			public const int addPerson_button = 2131296697;
			public const int teamTraining_name = 2131296698;
			public const int teamTraining_date = 2131296699;
			public const int teamTraining_time = 2131296700;
			static Id() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Id() {
			}
		}

		public partial class Integer {

			public const int cancel_button_image_alpha = 2131361792;
			public const int google_play_services_version = 2131361793;
			public const int status_bar_notification_info_maxnum = 2131361794;
			static Integer() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Integer() {
			}
		}

		public partial class Layout {

			public const int ActionBarHeader = 2131492864;
			public const int Activity = 2131492865;
			public const int ActivityDetailsSimple = 2131492866;
			public const int ActivityWebPage = 2131492867;
			public const int Activity_Survey_1s = 2131492868;
			public const int AddVideoActivityLayout = 2131492869;
			public const int BaseLayout = 2131492870;
			public const int BaseTabbarActivity = 2131492871;
			public const int CameraLayer = 2131492872;
			public const int CardViewChildLayout = 2131492873;
			public const int ChoosePayingUnionLayout = 2131492874;
			public const int ClubTeamsListRow = 2131492875;
			public const int ComboButtonItem = 2131492876;
			public const int ComboButtonItemV4 = 2131492877;
			public const int CommonLayout = 2131492878;
			public const int ContactPersonItemLayout = 2131492879;
			public const int CourseInfoModulesActivity = 2131492880;
			public const int CourseInfoModulesRowViewLayout = 2131492881;
			public const int CourseViewLayout = 2131492882;
			public const int CustomListRowModel = 2131492883;
			public const int DualModeEditText = 2131492884;
			public const int FavoriteCellWithButton = 2131492885;
			public const int FavoriteCellWithButtonVenue = 2131492886;
			public const int FavoritesLayout = 2131492887;
			public const int FiltrationView = 2131492888;
			public const int FragmentCreateUserAccount = 2131492889;
			public const int FragmentCreateUserAccountWithHeader = 2131492890;
			public const int FragmentIdentityCard = 2131492891;
			public const int FrameLayout = 2131492892;
			public const int GenericRelativeLayout = 2131492893;
			public const int GodtIGang = 2131492894;
			public const int HomeTeamCardModelListItem = 2131492895;
			public const int LayoutTournamentPoolInfo = 2131492896;
			public const int ListItemTextOnly = 2131492897;
			public const int ListItemVenueSearchResult = 2131492898;
			public const int ListViewPosition_Row = 2131492899;
			public const int Listview_item_contact = 2131492900;
			public const int Listview_item_info_and_name = 2131492901;
			public const int Main = 2131492902;
			public const int Main_LandingPage = 2131492903;
			public const int MasterActivity = 2131492904;
			public const int MatchCheckActivity = 2131492905;
			public const int MatchInfoAway = 2131492906;
			public const int MatchInfoHomeOfficalRow = 2131492907;
			public const int MatchInfoHomeRow = 2131492908;
			public const int MatchProgramTableColumn = 2131492909;
			public const int MatchProgramTableReloadColumn = 2131492910;
			public const int MergePersonsLayout = 2131492911;
			public const int ModuleListItemLayout = 2131492912;
			public const int MyCourseListItem = 2131492913;
			public const int MyCoursesLayout = 2131492914;
			public const int MyPasAct = 2131492915;
			public const int MyTextFiel = 2131492916;
			public const int Navigation2Layout = 2131492917;
			public const int NormalSmallText = 2131492918;
			public const int OfficialsActivity = 2131492919;
			public const int OfficialsActivity_listitem = 2131492920;
			public const int PhoneNumberSelectDialog = 2131492921;
			public const int PlannerTrainingTabViews = 2131492922;
			public const int Planner_Training_Shared_Row = 2131492923;
			public const int Planner_Training_Shared_With = 2131492924;
			public const int PoolTabBarSubView_MatchProgram = 2131492925;
			public const int PoolTabs_Layout = 2131492926;
			public const int PostLayout = 2131492927;
			public const int PresentableView = 2131492928;
			public const int QuestionnaireItem = 2131492929;
			public const int RefereeCardFullScreenLayout = 2131492930;
			public const int RelativeLayoutContainerScrollableChanged = 2131492931;
			public const int RosterClubOfficialListItem = 2131492932;
			public const int RoundedListItem = 2131492933;
			public const int Row_MoreInfoList = 2131492934;
			public const int RowsListLayout1 = 2131492935;
			public const int RowsListRowLayout = 2131492936;
			public const int Screen_AutoSearch = 2131492937;
			public const int Screen_Club = 2131492938;
			public const int SearchClubView = 2131492939;
			public const int SearchVenueView = 2131492940;
			public const int SimpleListItem1 = 2131492941;
			public const int Spinner_simple_item = 2131492942;
			public const int StandaloneContainerView = 2131492943;
			public const int T5_CourseSearchActivity = 2131492944;
			public const int TabLayout = 2131492945;
			public const int TabPosition_Layout = 2131492946;
			public const int TeamCardMatchListItemCell = 2131492947;
			public const int TeamCardPlayersActivity = 2131492948;
			public const int TeamCardPlayersActivity_listitem = 2131492949;
			public const int TeamInfoView = 2131492950;
			public const int Team_Details_AddPlayers_Row = 2131492951;
			public const int ToolBookLayout = 2131492952;
			public const int TrainingRow_v2 = 2131492953;
			public const int TrainingsLayout_v2 = 2131492954;
			public const int TrainingsShared_Row = 2131492955;
			public const int TransparentRoundedButton = 2131492956;
			public const int TwoRowsTwoIconsLayout = 2131492957;
			public const int VideoView = 2131492958;
			public const int VideosListView = 2131492959;
			public const int VideosListViewItem = 2131492960;
			public const int ViewModel = 2131492961;
			public const int ViewTemplate5 = 2131492962;
			public const int View_TeamCard = 2131492963;
			public const int YoutubeVideoView = 2131492964;
			public const int about = 2131492965;
			public const int activityActivityListView = 2131492966;
			public const int activityActivityListViewListRow = 2131492967;
			public const int activityActivityListViewRowLoader = 2131492968;
			public const int activity_base = 2131492969;
			public const int activity_courseorderreceipt = 2131492970;
			public const int activity_multi_login = 2131492971;
			public const int activity_video = 2131492972;
			public const int activitytask_list_item = 2131492973;
			public const int addvideos = 2131492974;
			public const int cell_checkbox = 2131492975;
			public const int clubTasksListView_item = 2131492976;
			public const int clubTasksParticipant_item = 2131492977;
			public const int content = 2131492978;
			public const int content3V2 = 2131492979;
			public const int coursesRow = 2131492980;
			public const int ctrlTabView = 2131492981;
			public const int custom_dialog = 2131492982;
			public const int default_bottombar_layout = 2131492983;
			public const int empty_fragment_layout = 2131492984;
			public const int inc_training_container = 2131492985;
			public const int layout_landing = 2131492986;
			public const int list_rounded_extended = 2131492987;
			public const int loading = 2131492988;
			public const int loadingimage = 2131492989;
			public const int loadingprogress = 2131492990;
			public const int mainPage = 2131492991;
			public const int menu_settings = 2131492992;
			public const int my_team_row = 2131492993;
			public const int notification_action = 2131492994;
			public const int notification_action_tombstone = 2131492995;
			public const int notification_media_action = 2131492996;
			public const int notification_media_cancel_action = 2131492997;
			public const int notification_template_big_media = 2131492998;
			public const int notification_template_big_media_custom = 2131492999;
			public const int notification_template_big_media_narrow = 2131493000;
			public const int notification_template_big_media_narrow_custom = 2131493001;
			public const int notification_template_custom_big = 2131493002;
			public const int notification_template_icon_group = 2131493003;
			public const int notification_template_lines_media = 2131493004;
			public const int notification_template_media = 2131493005;
			public const int notification_template_media_custom = 2131493006;
			public const int notification_template_part_chronometer = 2131493007;
			public const int notification_template_part_time = 2131493008;
			public const int other_plannerConfig = 2131493009;
			public const int participant_list_item = 2131493010;
			public const int planner_settings_team_select_item = 2131493011;
			public const int row_menu_item = 2131493012;
			public const int row_modul = 2131493013;
			public const int row_pool_match_programitem = 2131493014;
			public const int screen_standing_results = 2131493015;
			public const int searchlayout = 2131493016;
			public const int searchuserlistitem = 2131493017;
			public const int tab_club = 2131493018;
			public const int tabcontainerlayout = 2131493019;
			public const int teamcard_playersearch_view = 2131493020;
			public const int venue_favorite_row = 2131493021;
			public const int videoListItem = 2131493022;
			public const int video_list_item = 2131493023;
			public const int PostListItem = 2131493024;
			public const int ClubTaskLayout = 2131493025;
			public const int AddPersonLayout = 2131493026;
			public const int TeamTrainingRow = 2131493027;
			static Layout() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Layout() {
			}
		}

		public partial class Mipmap {

			public const int Background = 2131558400;
			public const int clubJALLALIX = 2131558401;
			public const int dropShadow = 2131558402;
			static Mipmap() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Mipmap() {
			}
		}

		public partial class String {

			public const int app_name = 2131755008;
			public const int common_google_play_services_enable_button = 2131755009;
			public const int common_google_play_services_enable_text = 2131755010;
			public const int common_google_play_services_enable_title = 2131755011;
			public const int common_google_play_services_install_button = 2131755012;
			public const int common_google_play_services_install_text = 2131755013;
			public const int common_google_play_services_install_title = 2131755014;
			public const int common_google_play_services_notification_channel_name = 2131755015;
			public const int common_google_play_services_notification_ticker = 2131755016;
			public const int common_google_play_services_unknown_issue = 2131755017;
			public const int common_google_play_services_unsupported_text = 2131755018;
			public const int common_google_play_services_update_button = 2131755019;
			public const int common_google_play_services_update_text = 2131755020;
			public const int common_google_play_services_update_title = 2131755021;
			public const int common_google_play_services_updating_text = 2131755022;
			public const int common_google_play_services_wear_update_text = 2131755023;
			public const int common_open_on_phone = 2131755024;
			public const int common_signin_button_text = 2131755025;
			public const int common_signin_button_text_long = 2131755026;
			public const int hello = 2131755027;
			public const int library_name = 2131755028;
			public const int status_bar_notification_info_overflow = 2131755029;
			static String() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private String() {
			}
		}

		public partial class Style {

			public const int BlankDlgTheme = 2131820544;
			public const int FullScreenOverlayViewTheme = 2131820545;
			public const int PopUpWindowAnimation = 2131820546;
			public const int SSDialog = 2131820547;
			public const int TextAppearance_Compat_Notification = 2131820548;
			public const int TextAppearance_Compat_Notification_Info = 2131820549;
			public const int TextAppearance_Compat_Notification_Info_Media = 2131820550;
			public const int TextAppearance_Compat_Notification_Line2 = 2131820551;
			public const int TextAppearance_Compat_Notification_Line2_Media = 2131820552;
			public const int TextAppearance_Compat_Notification_Media = 2131820553;
			public const int TextAppearance_Compat_Notification_Time = 2131820554;
			public const int TextAppearance_Compat_Notification_Time_Media = 2131820555;
			public const int TextAppearance_Compat_Notification_Title = 2131820556;
			public const int TextAppearance_Compat_Notification_Title_Media = 2131820557;
			public const int Theme_Dialog_Fullscreen = 2131820558;
			public const int Widget_Compat_NotificationActionContainer = 2131820559;
			public const int Widget_Compat_NotificationActionText = 2131820560;
			public const int Widget_Support_CoordinatorLayout = 2131820561;
		}

		public partial class Styleable {

			public static int[] ColorStateListItem = new int[] {
					16843173, 16843551, 2130903052};

			public const int ColorStateListItem_android_color = 0;
			public const int ColorStateListItem_android_alpha = 1;
			public const int ColorStateListItem_alpha = 2;
			public static int[] CoordinatorLayout = new int[] {
					2130903069, 2130903077};

			public const int CoordinatorLayout_keylines = 0;
			public const int CoordinatorLayout_statusBarBackground = 1;
			public static int[] CoordinatorLayout_Layout = new int[] {
					16842931, 2130903070, 2130903071, 2130903072, 2130903073, 2130903074, 2130903075};

			public const int CoordinatorLayout_Layout_android_layout_gravity = 0;
			public const int CoordinatorLayout_Layout_layout_anchor = 1;
			public const int CoordinatorLayout_Layout_layout_anchorGravity = 2;
			public const int CoordinatorLayout_Layout_layout_behavior = 3;
			public const int CoordinatorLayout_Layout_layout_dodgeInsetEdges = 4;
			public const int CoordinatorLayout_Layout_layout_insetEdge = 5;
			public const int CoordinatorLayout_Layout_layout_keyline = 6;
			public static int[] FontFamily = new int[] {
					2130903058, 2130903059, 2130903060, 2130903061, 2130903062, 2130903063};

			public const int FontFamily_fontProviderAuthority = 0;
			public const int FontFamily_fontProviderCerts = 1;
			public const int FontFamily_fontProviderFetchStrategy = 2;
			public const int FontFamily_fontProviderFetchTimeout = 3;
			public const int FontFamily_fontProviderPackage = 4;
			public const int FontFamily_fontProviderQuery = 5;
			public static int[] FontFamilyFont = new int[] {
					16844082, 16844144, 16844145, 16844146, 16844147, 2130903057, 2130903064, 2130903065, 2130903066, 2130903078};

			public const int FontFamilyFont_android_font = 0;
			public const int FontFamilyFont_android_fontStyle = 1;
			public const int FontFamilyFont_android_fontWeight = 2;
			public const int FontFamilyFont_android_ttcIndex = 3;
			public const int FontFamilyFont_android_fontVariationSettings = 4;
			public const int FontFamilyFont_font = 5;
			public const int FontFamilyFont_fontStyle = 6;
			public const int FontFamilyFont_fontVariationSettings = 7;
			public const int FontFamilyFont_fontWeight = 8;
			public const int FontFamilyFont_ttcIndex = 9;
			public static int[] Fragment = new int[] {
					16842755, 16842960, 16842961};

			public const int Fragment_android_name = 0;
			public const int Fragment_android_id = 1;
			public const int Fragment_android_tag = 2;
			public static int[] FragmentContainerView = new int[] {
					16842755, 16842961};

			public const int FragmentContainerView_android_name = 0;
			public const int FragmentContainerView_android_tag = 1;
			public static int[] GradientColor = new int[] {
					16843165, 16843166, 16843169, 16843170, 16843171, 16843172, 16843265, 16843275, 16844048, 16844049, 16844050, 16844051};

			public const int GradientColor_android_startColor = 0;
			public const int GradientColor_android_endColor = 1;
			public const int GradientColor_android_type = 2;
			public const int GradientColor_android_gradientRadius = 3;
			public const int GradientColor_android_centerX = 4;
			public const int GradientColor_android_centerY = 5;
			public const int GradientColor_android_tileMode = 6;
			public const int GradientColor_android_centerColor = 7;
			public const int GradientColor_android_startX = 8;
			public const int GradientColor_android_startY = 9;
			public const int GradientColor_android_endX = 10;
			public const int GradientColor_android_endY = 11;
			public static int[] GradientColorItem = new int[] {
					16843173, 16844052};

			public const int GradientColorItem_android_color = 0;
			public const int GradientColorItem_android_offset = 1;
			public static int[] LoadingImageView = new int[] {
					2130903054, 2130903067, 2130903068};

			public const int LoadingImageView_circleCrop = 0;
			public const int LoadingImageView_imageAspectRatio = 1;
			public const int LoadingImageView_imageAspectRatioAdjust = 2;
			public static int[] ProgressWheel = new int[] {
					2130903040, 2130903041, 2130903042, 2130903043, 2130903044, 2130903045, 2130903046, 2130903047, 2130903048, 2130903049, 2130903050, 2130903051};

			public const int ProgressWheel_ahBarColor = 0;
			public const int ProgressWheel_ahBarLength = 1;
			public const int ProgressWheel_ahBarWidth = 2;
			public const int ProgressWheel_ahCircleColor = 3;
			public const int ProgressWheel_ahDelayMillis = 4;
			public const int ProgressWheel_ahRadius = 5;
			public const int ProgressWheel_ahRimColor = 6;
			public const int ProgressWheel_ahRimWidth = 7;
			public const int ProgressWheel_ahSpinSpeed = 8;
			public const int ProgressWheel_ahText = 9;
			public const int ProgressWheel_ahTextColor = 10;
			public const int ProgressWheel_ahTextSize = 11;
			public static int[] SignInButton = new int[] {
					2130903053, 2130903055, 2130903076};

			public const int SignInButton_buttonSize = 0;
			public const int SignInButton_colorScheme = 1;
			public const int SignInButton_scopeUris = 2;
		}
	}
}
#pragma warning restore 1591
