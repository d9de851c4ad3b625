/*
 * Pairs an Android checkbox with a division id string; both are public, mutable fields.
 */
using Android.Widget;

namespace SyteRo.Activities.Course { 
public class DivisionSettings
    {
        public CheckBox checkBox;
        public string divisionId;

        public DivisionSettings(CheckBox s,string id)
        {
            checkBox = s;
            divisionId = id;
        }
    }     
 }
