/*
 * Plain person record with an id and name parts, plus a FullName that joins whichever parts have
 * visible characters.
 */
namespace TalreLio.DAL.WebService.AppService.DTO {
	public class PersonDTO {
		#region "Properties"
		public int Id { get; set; }
		public string FirstName { get; set; }
		public string MiddleName { get; set; }
		public string LastName { get; set; }
		#endregion

		#region "Output Properties"
		/// <summary>
		/// Blank parts are skipped, but a space is still written before the middle and last names:
		/// a blank first name with last name "Berg" gives " Berg".
		/// </summary>
		public string FullName {
			get {
				string name = "";

				if (Extensions.HasVisibleCharacters(FirstName))
					name += FirstName;
				if (Extensions.HasVisibleCharacters(MiddleName))
					name += " " + MiddleName;
				if (Extensions.HasVisibleCharacters(LastName))
					name += " " + LastName;

				return name;
			}
		}
		#endregion

		#region "Constructors"
		public PersonDTO() {
		}

		public PersonDTO(int id, string firstName, string middleName, string lastName) {
			Id = id;
			FirstName = firstName;
			MiddleName = middleName;
			LastName = lastName;
		}
		#endregion
	}
}
