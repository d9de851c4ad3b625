/*
 * Plain data holder for an activity task, carrying two ids, a name, a description and a header
 * signup flag; it makes no service calls.
 */
namespace TalreLio.DAL.WebService.AppService.DTO {
	public class NORRAVIAActivityTaskDTO : BaseDTO {
		#region "Properties"
		public int TaskId { get; set; }
		public int ActivityTaskId { get; set; }
		public string Name { get; set; }
		public string Description { get; set; }
		public bool ShowSignupInHeader { get; set; }
		#endregion

		#region "Constructors"
		public NORRAVIAActivityTaskDTO() {
		}
		#endregion
	}
}
