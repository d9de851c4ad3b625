/*
 * TrainingShares is a BaseDTO for a person a training is shared with. It builds a display name
 * from the name parts that have visible characters.
 */
using TalreLio.DAL.SQLite;
using TalreLio.DAL.SQLite.Entity;
using Newtonsoft.Json;

namespace TalreLio.DAL.WebService.AppService.DTO
{
    public class TrainingShares : BaseDTO
    {
        public string Id { get; set; }
        public string PersonId { get; set; }
        public string FirstName { get; set; }
        public string MiddleName { get; set; }
        public string LastName { get; set; }

        public string FullName
        {
            get
            {
                // Middle and last parts get a leading space, so a skipped first name leaves the
                // result starting with a space.
                string name = "";

                if (FirstName.HasVisibleCharacters())
                {
                    name += FirstName;
                }

                if (MiddleName.HasVisibleCharacters())
                {
                    name = name + " " + MiddleName;
                }

                if (LastName.HasVisibleCharacters())
                {
                    name = name + " " + LastName;
                }

                return name;
            }
        }

        /// <summary>
        /// IsTest follows the developer flag of Global.Instance.AppVersion, which must be set up
        /// before any instance is created.
        /// </summary>
        public TrainingShares()
        {
            this.IsTest = Global.Instance.AppVersion.IsDeveloper;
        }
    }
}
