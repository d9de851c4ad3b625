#pragma warning disable 1591

namespace SyteRo {
	
	
	/// <summary>
	/// Ressource class which generates a strongly-typed resource accessor after parsing your ressources.xml
	/// </summary>
	public partial class Resource {
		
		public partial class Dimension {
			static Dimension() {
				Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Dimension() {
			}
		}
		
		public partial class Drawable {
			
			public const int abc_ab_share_pack_mtrl_alpha = 2131165224;
			
			public const int abc_action_bar_item_background_material = 2131165225;
			
			public const int abc_btn_borderless_material = 2131165226;
			
			public const int abc_btn_check_material = 2131165227;
			
			public const int abc_btn_check_material_anim = 2131165228;
			
			public const int abc_btn_check_to_on_mtrl_000 = 2131165229;
			
			public const int abc_btn_check_to_on_mtrl_015 = 2131165230;
			
			public const int abc_btn_colored_material = 2131165231;
			
			public const int abc_btn_default_mtrl_shape = 2131165232;
			
			public const int abc_btn_radio_material = 2131165233;
			
			public const int abc_btn_radio_material_anim = 2131165234;
			
			public const int abc_btn_radio_to_on_mtrl_000 = 2131165235;
			
			public const int abc_btn_radio_to_on_mtrl_015 = 2131165236;
			
			public const int abc_btn_switch_to_on_mtrl_00001 = 2131165237;
			
			public const int abc_btn_switch_to_on_mtrl_00012 = 2131165238;
			
			public const int abc_cab_background_internal_bg = 2131165239;
			
			public const int abc_cab_background_top_material = 2131165240;
			
			public const int abc_cab_background_top_mtrl_alpha = 2131165241;
			
			public const int abc_control_background_material = 2131165242;
			
			public const int abc_dialog_material_background = 2131165243;
			
			public const int abc_edit_text_material = 2131165244;
			
			public const int abc_ic_ab_back_material = 2131165245;
			
			public const int abc_ic_arrow_drop_right_black_24dp = 2131165246;
			
			public const int abc_ic_clear_material = 2131165247;
			
			public const int abc_ic_commit_search_api_mtrl_alpha = 2131165248;
			
			public const int abc_ic_go_search_api_material = 2131165249;
			
			public const int abc_ic_menu_copy_mtrl_am_alpha = 2131165250;
			
			public const int abc_ic_menu_cut_mtrl_alpha = 2131165251;
			
			public const int abc_ic_menu_overflow_material = 2131165252;
			
			public const int abc_ic_menu_paste_mtrl_am_alpha = 2131165253;
			
			public const int abc_ic_menu_selectall_mtrl_alpha = 2131165254;
			
			public const int abc_ic_menu_share_mtrl_alpha = 2131165255;
			
			public const int abc_ic_search_api_material = 2131165256;
			
			public const int abc_ic_voice_search_api_material = 2131165257;
			
			public const int abc_item_background_holo_dark = 2131165258;
			
			public const int abc_item_background_holo_light = 2131165259;
			
			public const int abc_list_divider_material = 2131165260;
			
			public const int abc_list_divider_mtrl_alpha = 2131165261;
			
			public const int abc_list_focused_holo = 2131165262;
			
			public const int abc_list_longpressed_holo = 2131165263;
			
			public const int abc_list_pressed_holo_dark = 2131165264;
			
			public const int abc_list_pressed_holo_light = 2131165265;
			
			public const int abc_list_selector_background_transition_holo_dark = 2131165266;
			
			public const int abc_list_selector_background_transition_holo_light = 2131165267;
			
			public const int abc_list_selector_disabled_holo_dark = 2131165268;
			
			public const int abc_list_selector_disabled_holo_light = 2131165269;
			
			public const int abc_list_selector_holo_dark = 2131165270;
			
			public const int abc_list_selector_holo_light = 2131165271;
			
			public const int abc_menu_hardkey_panel_mtrl_mult = 2131165272;
			
			public const int abc_popup_background_mtrl_mult = 2131165273;
			
			public const int abc_ratingbar_indicator_material = 2131165274;
			
			public const int abc_ratingbar_material = 2131165275;
			
			public const int abc_ratingbar_small_material = 2131165276;
			
			public const int abc_scrubber_control_off_mtrl_alpha = 2131165277;
			
			public const int abc_scrubber_control_to_pressed_mtrl_000 = 2131165278;
			
			public const int abc_scrubber_control_to_pressed_mtrl_005 = 2131165279;
			
			public const int abc_scrubber_primary_mtrl_alpha = 2131165280;
			
			public const int abc_scrubber_track_mtrl_alpha = 2131165281;
			
			public const int abc_seekbar_thumb_material = 2131165282;
			
			public const int abc_seekbar_tick_mark_material = 2131165283;
			
			public const int abc_seekbar_track_material = 2131165284;
			
			public const int abc_spinner_mtrl_am_alpha = 2131165285;
			
			public const int abc_spinner_textfield_background_material = 2131165286;
			
			public const int abc_star_black_48dp = 2131165287;
			
			public const int abc_star_half_black_48dp = 2131165288;
			
			public const int abc_switch_thumb_material = 2131165289;
			
			public const int abc_switch_track_mtrl_alpha = 2131165290;
			
			public const int abc_tab_indicator_material = 2131165291;
			
			public const int abc_tab_indicator_mtrl_alpha = 2131165292;
			
			public const int abc_textfield_activated_mtrl_alpha = 2131165297;
			
			public const int abc_textfield_default_mtrl_alpha = 2131165298;
			
			public const int abc_textfield_search_activated_mtrl_alpha = 2131165299;
			
			public const int abc_textfield_search_default_mtrl_alpha = 2131165300;
			
			public const int abc_textfield_search_material = 2131165301;
			
			public const int abc_text_cursor_material = 2131165293;
			
			public const int abc_text_select_handle_left_mtrl = 2131165294;
			
			public const int abc_text_select_handle_middle_mtrl = 2131165295;
			
			public const int abc_text_select_handle_right_mtrl = 2131165296;
			
			public const int abc_vector_test = 2131165302;
			
			public const int activity_icon_clock = 2131165303;
			
			public const int activity_icon_clock__2x = 2131165304;
			
			public const int activity_icon_file = 2131165305;
			
			public const int activity_icon_position = 2131165306;
			
			public const int activity_icon_position__2x = 2131165307;
			
			public const int activity_icon_register = 2131165308;
			
			public const int activity_icon_registered = 2131165310;
			
			public const int activity_icon_registered__2x = 2131165311;
			
			public const int activity_icon_register__2x = 2131165309;
			
			public const int activity_icon_speech = 2131165312;
			
			public const int activity_icon_speech__2x = 2131165313;
			
			public const int activity_icon_unsubscribe = 2131165314;
			
			public const int activity_icon_unsubscribed = 2131165316;
			
			public const int activity_icon_unsubscribed__2x = 2131165317;
			
			public const int activity_icon_unsubscribe__2x = 2131165315;
			
			public const int advancedbutton_a_checkbox_checked = 2131165318;
			
			public const int AdvancedButton_A_CheckBox_Checkmark = 2131165319;
			
			public const int advancedbutton_a_checkbox_unchecked = 2131165320;
			
			public const int Android_Badge_Blue_32px = 2131165321;
			
			public const int Android_Badge_Red = 2131165322;
			
			public const int android_navigation_btn_back = 2131165323;
			
			public const int android_navigation_btn_home = 2131165324;
			
			public const int app_logo_3_96 = 2131165325;
			
			public const int app_logo_96 = 2131165326;
			
			public const int avd_hide_password = 2131165327;
			
			public const int avd_show_password = 2131165328;
			
			public const int bars_background = 2131165329;
			
			public const int bars_background_bottom = 2131165330;
			
			public const int bg_main = 2131165331;
			
			public const int bg_main__2x = 2131165332;
			
			public const int blackbox = 2131165333;
			
			public const int blackbox_buttonoverlay = 2131165334;
			
			public const int BlackCursor = 2131165335;
			
			public const int bottombar_settings_button_cog__2x = 2131165336;
			
			public const int bottombar_shadow = 2131165337;
			
			public const int btn_checkbox_checked_mtrl = 2131165338;
			
			public const int btn_checkbox_checked_to_unchecked_mtrl_animation = 2131165339;
			
			public const int btn_checkbox_unchecked_mtrl = 2131165340;
			
			public const int btn_checkbox_unchecked_to_checked_mtrl_animation = 2131165341;
			
			public const int btn_icon_Add_ContactPerson = 2131165342;
			
			public const int btn_icon_backarrow = 2131165343;
			
			public const int btn_icon_plus = 2131165344;
			
			public const int btn_radio_off_mtrl = 2131165345;
			
			public const int btn_radio_off_to_on_mtrl_animation = 2131165346;
			
			public const int btn_radio_on_mtrl = 2131165347;
			
			public const int btn_radio_on_to_off_mtrl_animation = 2131165348;
			
			public const int checkbox_lollipop_gray = 2131165349;
			
			public const int checkbox_lollipop_gray_36_checked = 2131165350;
			
			public const int checkbox_lollipop_gray_36_unchecked = 2131165351;
			
			public const int combobutton = 2131165352;
			
			public const int ComboButtonArrow = 2131165353;
			
			public const int ComboButtonArrowBlack = 2131165355;
			
			public const int ComboButtonArrowBlack__2x = 2131165356;
			
			public const int ComboButtonArrow__2x = 2131165354;
			
			public const int combobuttondown = 2131165357;
			
			public const int common_full_open_on_phone = 2131165358;
			
			public const int common_google_signin_btn_icon_dark = 2131165359;
			
			public const int common_google_signin_btn_icon_dark_focused = 2131165360;
			
			public const int common_google_signin_btn_icon_dark_normal = 2131165361;
			
			public const int common_google_signin_btn_icon_dark_normal_background = 2131165362;
			
			public const int common_google_signin_btn_icon_disabled = 2131165363;
			
			public const int common_google_signin_btn_icon_light = 2131165364;
			
			public const int common_google_signin_btn_icon_light_focused = 2131165365;
			
			public const int common_google_signin_btn_icon_light_normal = 2131165366;
			
			public const int common_google_signin_btn_icon_light_normal_background = 2131165367;
			
			public const int common_google_signin_btn_text_dark = 2131165368;
			
			public const int common_google_signin_btn_text_dark_focused = 2131165369;
			
			public const int common_google_signin_btn_text_dark_normal = 2131165370;
			
			public const int common_google_signin_btn_text_dark_normal_background = 2131165371;
			
			public const int common_google_signin_btn_text_disabled = 2131165372;
			
			public const int common_google_signin_btn_text_light = 2131165373;
			
			public const int common_google_signin_btn_text_light_focused = 2131165374;
			
			public const int common_google_signin_btn_text_light_normal = 2131165375;
			
			public const int common_google_signin_btn_text_light_normal_background = 2131165376;
			
			public const int ContactAndLinkIcons_ball30 = 2131165377;
			
			public const int ContactAndLinkIcons_ball30__2x = 2131165378;
			
			public const int ContactAndLinkIcons_ball45 = 2131165379;
			
			public const int ContactAndLinkIcons_ball45__2x = 2131165380;
			
			public const int ContactAndLinkIcons_bg30 = 2131165381;
			
			public const int ContactAndLinkIcons_bg30__2x = 2131165382;
			
			public const int ContactAndLinkIcons_bg45 = 2131165383;
			
			public const int ContactAndLinkIcons_bg45__2x = 2131165384;
			
			public const int ContactAndLinkIcons_calendar30__2x = 2131165385;
			
			public const int ContactAndLinkIcons_calendar45__2x = 2131165386;
			
			public const int ContactAndLinkIcons_email30 = 2131165387;
			
			public const int ContactAndLinkIcons_email30__2x = 2131165388;
			
			public const int ContactAndLinkIcons_email45 = 2131165389;
			
			public const int ContactAndLinkIcons_email45__2x = 2131165390;
			
			public const int ContactAndLinkIcons_globe30 = 2131165391;
			
			public const int ContactAndLinkIcons_globe30__2x = 2131165392;
			
			public const int ContactAndLinkIcons_globe45 = 2131165393;
			
			public const int ContactAndLinkIcons_globe45__2x = 2131165394;
			
			public const int ContactAndLinkIcons_location30 = 2131165395;
			
			public const int ContactAndLinkIcons_location30__2x = 2131165396;
			
			public const int ContactAndLinkIcons_location45 = 2131165397;
			
			public const int ContactAndLinkIcons_location45__2x = 2131165398;
			
			public const int ContactAndLinkIcons_paragraph45 = 2131165399;
			
			public const int ContactAndLinkIcons_phone30 = 2131165400;
			
			public const int ContactAndLinkIcons_phone30__2x = 2131165401;
			
			public const int ContactAndLinkIcons_phone45 = 2131165402;
			
			public const int ContactAndLinkIcons_phone45__2x = 2131165403;
			
			public const int ContactAndLinkIcons_search30__2x = 2131165404;
			
			public const int ContactAndLinkIcons_search45__2x = 2131165405;
			
			public const int ContactAndLinkIcons_time30__2x = 2131165406;
			
			public const int ContactAndLinkIcons_time45__2x = 2131165407;
			
			public const int ContactAndLinkIcons_whistle30 = 2131165408;
			
			public const int ContactAndLinkIcons_whistle30__2x = 2131165409;
			
			public const int ContactAndLinkIcons_whistle45 = 2131165410;
			
			public const int ContactAndLinkIcons_whistle45__2x = 2131165411;
			
			public const int custom_dialog_bg = 2131165412;
			
			public const int datebg = 2131165413;
			
			public const int datebg__2x = 2131165414;
			
			public const int defaultbutton = 2131165417;
			
			public const int defaultbuttondown = 2131165418;
			
			public const int default_button_down = 2131165415;
			
			public const int default_button_up = 2131165416;
			
			public const int Delete_Glossy_100 = 2131165419;
			
			public const int design_fab_background = 2131165420;
			
			public const int design_ic_visibility = 2131165421;
			
			public const int design_ic_visibility_off = 2131165422;
			
			public const int design_password_eye = 2131165423;
			
			public const int design_snackbar_background = 2131165424;
			
			public const int jallalixLogo_white = 2131165429;
			
			public const int jallalix_diagram = 2131165425;
			
			public const int jallalix_logo_100 = 2131165426;
			
			public const int jallalix_logo_100_3 = 2131165427;
			
			public const int jallalix_logo_100__2x = 2131165428;
			
			public const int dialogbutton_gray = 2131165430;
			
			public const int dialogbutton_gray_down = 2131165431;
			
			public const int DialogButton_Share_iOS_23 = 2131165432;
			
			public const int DialogButton_Share_iOS_23__2x = 2131165433;
			
			public const int DialogButton_WhiteCheckMark = 2131165434;
			
			public const int DialogButton_WhiteCheckMark__2x = 2131165435;
			
			public const int DialogButton_WhiteCross = 2131165436;
			
			public const int DialogButton_WhiteCross__2x = 2131165437;
			
			public const int DialogButton_WhiteDash = 2131165438;
			
			public const int DialogButton_WhiteDash__2x = 2131165439;
			
			public const int DialogButton_WhitePlus = 2131165440;
			
			public const int DialogButton_WhitePlus__2x = 2131165441;
			
			public const int DialogCloseButtonWhite = 2131165442;
			
			public const int edittext_bg_border_a2a2a2 = 2131165443;
			
			public const int edittext_bg_border_a9a9a9 = 2131165444;
			
			public const int edittext_bg_border_f5f5f5 = 2131165445;
			
			public const int edittext_cursor = 2131165446;
			
			public const int edittext_rounded4_stroke1 = 2131165447;
			
			public const int edittext_rounded4_stroke2 = 2131165448;
			
			public const int edittext_rounded6_stroke1 = 2131165449;
			
			public const int FavoritesStar_Active = 2131165450;
			
			public const int FavoritesStar_Active__2x = 2131165451;
			
			public const int FavoritesStar_Inactive = 2131165452;
			
			public const int FavoritesStar_Inactive__2x = 2131165453;
			
			public const int googleg_disabled_color_18 = 2131165454;
			
			public const int googleg_standard_color_18 = 2131165455;
			
			public const int gyldigt = 2131165456;
			
			public const int HODialogCloseButtonGray = 2131165457;
			
			public const int HorizontalFlipSymbol_CCW_130x80 = 2131165458;
			
			public const int Icon = 2131165484;
			
			public const int ic_arrow_back_black_24 = 2131165459;
			
			public const int ic_arrow_drop_down_white_36dp = 2131165460;
			
			public const int ic_call_answer = 2131165461;
			
			public const int ic_call_answer_low = 2131165462;
			
			public const int ic_call_answer_video = 2131165463;
			
			public const int ic_call_answer_video_low = 2131165464;
			
			public const int ic_call_decline = 2131165465;
			
			public const int ic_call_decline_low = 2131165466;
			
			public const int ic_clear_black_24 = 2131165467;
			
			public const int ic_clock_black_24dp = 2131165468;
			
			public const int ic_close_white_36dp = 2131165469;
			
			public const int ic_done_white_36dp = 2131165470;
			
			public const int ic_errorstatus = 2131165471;
			
			public const int ic_keyboard_black_24dp = 2131165472;
			
			public const int ic_m3_chip_check = 2131165473;
			
			public const int ic_m3_chip_checked_circle = 2131165474;
			
			public const int ic_m3_chip_close = 2131165475;
			
			public const int ic_mtrl_checked_circle = 2131165476;
			
			public const int ic_mtrl_chip_checked_black = 2131165477;
			
			public const int ic_mtrl_chip_checked_circle = 2131165478;
			
			public const int ic_mtrl_chip_close_circle = 2131165479;
			
			public const int ic_person = 2131165480;
			
			public const int ic_person__2x = 2131165481;
			
			public const int ic_search_black_24 = 2131165482;
			
			public const int ic_successstatus = 2131165483;
			
			public const int identityCardBackground = 2131165485;
			
			public const int IdentityCardBackgroundGradient = 2131165486;
			
			public const int lightGray_color = 2131165487;
			
			public const int listview_divider = 2131165488;
			
			public const int listview_section_headerbg = 2131165489;
			
			public const int ListViewItemBgSelected = 2131165490;
			
			public const int ListViewItemBgSelector = 2131165491;
			
			public const int ListViewItemBgSelector_ = 2131165492;
			
			public const int ListViewItemBgSelector_NoHighlight = 2131165493;
			
			public const int ListViewItemBgUnselected = 2131165494;
			
			public const int login_icon_facebook__2x = 2131165495;
			
			public const int logo_frontpage_jallalix = 2131165496;
			
			public const int logo_frontpage_ss = 2131165497;
			
			public const int m3_appbar_background = 2131165498;
			
			public const int m3_avd_hide_password = 2131165499;
			
			public const int m3_avd_show_password = 2131165500;
			
			public const int m3_password_eye = 2131165501;
			
			public const int m3_popupmenu_background_overlay = 2131165502;
			
			public const int m3_radiobutton_ripple = 2131165503;
			
			public const int m3_selection_control_ripple = 2131165504;
			
			public const int m3_tabs_background = 2131165505;
			
			public const int m3_tabs_line_indicator = 2131165506;
			
			public const int m3_tabs_rounded_line_indicator = 2131165507;
			
			public const int m3_tabs_transparent_background = 2131165508;
			
			public const int MainMenuIcon_Club = 2131165509;
			
			public const int MainMenuIcon_Favorites = 2131165510;
			
			public const int MainMenuIcon_Messages = 2131165511;
			
			public const int MainMenuIcon_MyProfile = 2131165512;
			
			public const int MainMenuIcon_Row = 2131165513;
			
			public const int MainMenuIcon_Search = 2131165514;
			
			public const int MainMenuIcon_ToolBox = 2131165515;
			
			public const int map_overlay_button__2x = 2131165516;
			
			public const int matchinfo_scorefield_bg = 2131165517;
			
			public const int matchprogram_listitem_score_bg = 2131165518;
			
			public const int matchprogram_roundbutton_noarrow__2x = 2131165519;
			
			public const int material_cursor_drawable = 2131165520;
			
			public const int material_ic_calendar_black_24dp = 2131165521;
			
			public const int material_ic_clear_black_24dp = 2131165522;
			
			public const int material_ic_edit_black_24dp = 2131165523;
			
			public const int material_ic_keyboard_arrow_left_black_24dp = 2131165524;
			
			public const int material_ic_keyboard_arrow_next_black_24dp = 2131165525;
			
			public const int material_ic_keyboard_arrow_previous_black_24dp = 2131165526;
			
			public const int material_ic_keyboard_arrow_right_black_24dp = 2131165527;
			
			public const int material_ic_menu_arrow_down_black_24dp = 2131165528;
			
			public const int material_ic_menu_arrow_up_black_24dp = 2131165529;
			
			public const int mtrl_bottomsheet_drag_handle = 2131165530;
			
			public const int mtrl_checkbox_button = 2131165531;
			
			public const int mtrl_checkbox_button_checked_unchecked = 2131165532;
			
			public const int mtrl_checkbox_button_icon = 2131165533;
			
			public const int mtrl_checkbox_button_icon_checked_indeterminate = 2131165534;
			
			public const int mtrl_checkbox_button_icon_checked_unchecked = 2131165535;
			
			public const int mtrl_checkbox_button_icon_indeterminate_checked = 2131165536;
			
			public const int mtrl_checkbox_button_icon_indeterminate_unchecked = 2131165537;
			
			public const int mtrl_checkbox_button_icon_unchecked_checked = 2131165538;
			
			public const int mtrl_checkbox_button_icon_unchecked_indeterminate = 2131165539;
			
			public const int mtrl_checkbox_button_unchecked_checked = 2131165540;
			
			public const int mtrl_dialog_background = 2131165541;
			
			public const int mtrl_dropdown_arrow = 2131165542;
			
			public const int mtrl_ic_arrow_drop_down = 2131165543;
			
			public const int mtrl_ic_arrow_drop_up = 2131165544;
			
			public const int mtrl_ic_cancel = 2131165545;
			
			public const int mtrl_ic_check_mark = 2131165546;
			
			public const int mtrl_ic_checkbox_checked = 2131165547;
			
			public const int mtrl_ic_checkbox_unchecked = 2131165548;
			
			public const int mtrl_ic_error = 2131165549;
			
			public const int mtrl_ic_indeterminate = 2131165550;
			
			public const int mtrl_navigation_bar_item_background = 2131165551;
			
			public const int mtrl_popupmenu_background = 2131165552;
			
			public const int mtrl_popupmenu_background_overlay = 2131165553;
			
			public const int mtrl_switch_thumb = 2131165554;
			
			public const int mtrl_switch_thumb_checked = 2131165555;
			
			public const int mtrl_switch_thumb_checked_pressed = 2131165556;
			
			public const int mtrl_switch_thumb_checked_unchecked = 2131165557;
			
			public const int mtrl_switch_thumb_pressed = 2131165558;
			
			public const int mtrl_switch_thumb_pressed_checked = 2131165559;
			
			public const int mtrl_switch_thumb_pressed_unchecked = 2131165560;
			
			public const int mtrl_switch_thumb_unchecked = 2131165561;
			
			public const int mtrl_switch_thumb_unchecked_checked = 2131165562;
			
			public const int mtrl_switch_thumb_unchecked_pressed = 2131165563;
			
			public const int mtrl_switch_track = 2131165564;
			
			public const int mtrl_switch_track_decoration = 2131165565;
			
			public const int mtrl_tabs_default_indicator = 2131165566;
			
			public const int NavBackButton_32 = 2131165567;
			
			public const int navigation_backarrow__2x = 2131165568;
			
			public const int navigation_empty_icon = 2131165569;
			
			public const int Navigation_Home = 2131165570;
			
			public const int navigation_homesquares__2x = 2131165571;
			
			public const int notification_action_background = 2131165572;
			
			public const int notification_bg = 2131165573;
			
			public const int notification_bg_low = 2131165574;
			
			public const int notification_bg_low_normal = 2131165575;
			
			public const int notification_bg_low_pressed = 2131165576;
			
			public const int notification_bg_normal = 2131165577;
			
			public const int notification_bg_normal_pressed = 2131165578;
			
			public const int notification_icon_background = 2131165579;
			
			public const int notification_template_icon_bg = 2131165580;
			
			public const int notification_template_icon_low_bg = 2131165581;
			
			public const int notification_tile_bg = 2131165582;
			
			public const int notify_panel_notification_icon_bg = 2131165583;
			
			public const int NoVideo = 2131165584;
			
			public const int planner_team_noimage = 2131165585;
			
			public const int pool_position_line2 = 2131165586;
			
			public const int ProfileImageContainerBG__2x = 2131165587;
			
			public const int ProfileImageContainerFrameBlack__2x = 2131165589;
			
			public const int ProfileImageContainerFrame__2x = 2131165588;
			
			public const int ProfileImageDefault__2x = 2131165590;
			
			public const int Progress = 2131165591;
			
			public const int ProgressWheel_01 = 2131165592;
			
			public const int ProgressWheel_02 = 2131165593;
			
			public const int ProgressWheel_03 = 2131165594;
			
			public const int ProgressWheel_04 = 2131165595;
			
			public const int ProgressWheel_05 = 2131165596;
			
			public const int ProgressWheel_06 = 2131165597;
			
			public const int ProgressWheel_07 = 2131165598;
			
			public const int ProgressWheel_08 = 2131165599;
			
			public const int ProgressWheel_09 = 2131165600;
			
			public const int ProgressWheel_10 = 2131165601;
			
			public const int ProgressWheel_11 = 2131165602;
			
			public const int ProgressWheel_12 = 2131165603;
			
			public const int ProgressWheel_White_01 = 2131165604;
			
			public const int ProgressWheel_White_02 = 2131165605;
			
			public const int ProgressWheel_White_03 = 2131165606;
			
			public const int ProgressWheel_White_04 = 2131165607;
			
			public const int ProgressWheel_White_05 = 2131165608;
			
			public const int ProgressWheel_White_06 = 2131165609;
			
			public const int ProgressWheel_White_07 = 2131165610;
			
			public const int ProgressWheel_White_08 = 2131165611;
			
			public const int ProgressWheel_White_09 = 2131165612;
			
			public const int ProgressWheel_White_10 = 2131165613;
			
			public const int ProgressWheel_White_11 = 2131165614;
			
			public const int ProgressWheel_White_12 = 2131165615;
			
			public const int roundedbg = 2131165616;
			
			public const int roundedbgdark = 2131165617;
			
			public const int RoundedBot = 2131165618;
			
			public const int RoundedRecRedBorder = 2131165619;
			
			public const int RoundedRectangle = 2131165620;
			
			public const int RoundedTop = 2131165621;
			
			public const int RoundedTopDark = 2131165622;
			
			public const int segmentedcontrol_selected_left = 2131165623;
			
			public const int segmentedcontrol_selected_middle = 2131165624;
			
			public const int segmentedcontrol_selected_right = 2131165625;
			
			public const int segmentedcontrol_unselected_left = 2131165626;
			
			public const int segmentedcontrol_unselected_middle = 2131165627;
			
			public const int segmentedcontrol_unselected_right = 2131165628;
			
			public const int splash_640x1136 = 2131165629;
			
			public const int splash_logos = 2131165630;
			
			public const int belririo_logo_100x116_m_dropshadow__2x = 2131165631;
			
			public const int Survey_QuestionBorder = 2131165632;
			
			public const int TabBarIcon_Club = 2131165633;
			
			public const int TabbarIcon_ContactPerson = 2131165634;
			
			public const int TabBarIcon_Field = 2131165635;
			
			public const int TabbarIcon_HaandboldPass = 2131165636;
			
			public const int TabbarIcon_HaandboldPass2 = 2131165637;
			
			public const int TabBarIcon_Info__2x = 2131165638;
			
			public const int TabBarIcon_MatchProgram__2x = 2131165639;
			
			public const int TabBarIcon_Official = 2131165640;
			
			public const int TabBarIcon_Position__2x = 2131165641;
			
			public const int TabBarIcon_Search = 2131165642;
			
			public const int TabBarIcon_TeamCard = 2131165644;
			
			public const int TabBarIcon_Team__2x = 2131165643;
			
			public const int TabbarIcon_User = 2131165645;
			
			public const int TabBgSelected = 2131165646;
			
			public const int TabBgSelector = 2131165647;
			
			public const int TabBgUnselected = 2131165648;
			
			public const int tablecell_accessory = 2131165649;
			
			public const int tablecell_accessory__2x = 2131165650;
			
			public const int TabTextSelector = 2131165651;
			
			public const int TeamCardPlayer_Dispensation_Icon = 2131165652;
			
			public const int TeamCardPlayer_E_Icon = 2131165653;
			
			public const int TeamCardPlayer_Fictitious_Icon = 2131165654;
			
			public const int TeamCardPlayer_UPlayer_Icon = 2131165655;
			
			public const int test_level_drawable = 2131165656;
			
			public const int textinput_bg = 2131165657;
			
			public const int TextInput_ClearButton_Down = 2131165658;
			
			public const int TextInput_ClearButton_Up = 2131165659;
			
			public const int tooltip_frame_dark = 2131165660;
			
			public const int tooltip_frame_light = 2131165661;
			
			public const int topbar_bg = 2131165662;
			
			public const int topbar_bg__2x = 2131165663;
			
			public const int topbar_shadow = 2131165664;
			
			public const int trainingBtn_U10 = 2131165665;
			
			public const int trainingBtn_U12 = 2131165666;
			
			public const int trainingBtn_U14 = 2131165667;
			
			public const int trainingBtn_U6 = 2131165668;
			
			public const int trainingBtn_U8 = 2131165669;
			
			public const int trainingBtn_U8_3 = 2131165670;
			
			public const int transparent_1x1 = 2131165671;
			
			public const int transperent_color = 2131165672;
			
			public const int Triangle_100x100 = 2131165673;
			
			public const int Triangle_40x40 = 2131165674;
			
			public const int videoplay = 2131165675;
			
			public const int videoplaysmall = 2131165677;
			
			public const int videoplaysmall__2x = 2131165678;
			
			public const int videoplay__2x = 2131165676;
			
			public const int vip = 2131165679;
			
			public const int Web_2017_generel_1080x1920px = 2131165680;
			
			public const int Web_2017_generel_1080x1920px_2 = 2131165681;
			
			public const int Web_2017_generel_540x960px = 2131165682;
			
			public const int Web_2017_generel_640x1136 = 2131165683;
			
			static Drawable() {
				Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Drawable() {
			}
		}
	}
}
#pragma warning restore 1591
