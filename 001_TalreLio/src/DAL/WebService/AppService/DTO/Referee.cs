/*
 * Holds one referee's identity fields and composes a display name from them.
 */
using System;

using TalreLio.Utils;

namespace TalreLio.DAL.WebService.AppService.DTO {
    public class Referee : BaseDTO {

        public string ID { get; set; }
        public string PersonID { get; set; }

        public string FirstName { get; set; }

        public string MiddleName { get; set; }

        public string LastName { get; set; }

        public string Type { get; set; }

        public string Name {
            // Starts from FirstName as is, then appends MiddleName and LastName, each after one
            // space, only when HasVisibleCharacters accepts them. For example, "X", a rejected
            // middle name and "Y" give "X Y".
            get {
                string tmpName = FirstName;
                if( MiddleName.HasVisibleCharacters() )
                    tmpName += " " + MiddleName;
                if( LastName.HasVisibleCharacters() )
                    tmpName += " " + LastName;

                return tmpName;

            }
        }

        public Referee() {
            IsTest = Global.Instance.AppVersion.IsDeveloper;

        }
    }
}
