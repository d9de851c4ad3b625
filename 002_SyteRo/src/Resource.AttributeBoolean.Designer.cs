#pragma warning disable 1591

namespace SyteRo {
    
    
    /// <summary>
    ///  Auto-generated helper class for using application resources.
    ///  Access individual application resources using this class.
    /// 
    ///  NOTE: Because multiple library projects are allowed to contribute
    ///  resources to an application build, this class is not guaranteed to
    ///  include information for all resources in the application.
    /// 
    ///  Resources in this class are grouped by "type", and each type is contained
    ///  in a nested class within this one.  The nested class has the same name as
    ///  the type it contains.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "13.2.2.120")]
    public partial class Resource {
        
        public partial class Attribute {
            
            static Attribute() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Attribute() {
            }
        }
        
        public partial class Boolean {
            
            /// <summary>Resource identifier for abc_action_bar_embed_tabs</summary>
            public const int abc_action_bar_embed_tabs = 2130968576;
            
            /// <summary>Resource identifier for abc_config_actionMenuItemAllCaps</summary>
            public const int abc_config_actionMenuItemAllCaps = 2130968577;
            
            /// <summary>Resource identifier for enable_system_alarm_service_default</summary>
            public const int enable_system_alarm_service_default = 2130968578;
            
            /// <summary>Resource identifier for enable_system_foreground_service_default</summary>
            public const int enable_system_foreground_service_default = 2130968579;
            
            /// <summary>Resource identifier for enable_system_job_service_default</summary>
            public const int enable_system_job_service_default = 2130968580;
            
            /// <summary>Resource identifier for mtrl_btn_textappearance_all_caps</summary>
            public const int mtrl_btn_textappearance_all_caps = 2130968581;

            /// <summary>Resource identifier for workmanager_test_configuration</summary>
            public const int workmanager_test_configuration = 2130968582;

            static Boolean() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Boolean() {
            }
        }
    }
}
#pragma warning restore 1591
