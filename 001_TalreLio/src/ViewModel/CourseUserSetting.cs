/*
 * Holds one user's course filter settings: flags for showing referee and coach courses, plus the
 * chosen divisions, category types and districts.
 */
using System.Collections.Generic;
using TalreLio.DAL.WebService.AppService.DTO;

namespace TalreLio.ViewModel
{
    public class CourseUserSetting
    {
        public int Id { get; set; }

        public int User { get; set; }

        public bool ShowRefereeCourses { get; set; }
        public bool ShowCoachCourse { get; set; }

        public List<CourseUserDivisionDTO> CourseUserDivisions { get; set; }
        public List<CourseUserCategoryTypeDTO> CourseUserCategoryTypes { get; set; }
        public List<CourseUserDistrictsDTO> CourseUserDistricts { get; set; }
        /// <summary>
        /// The three lists start empty rather than null, so callers can add to them directly.
        /// </summary>
        public CourseUserSetting()
        {
            CourseUserDivisions = new List<CourseUserDivisionDTO>();
            CourseUserCategoryTypes = new List<CourseUserCategoryTypeDTO>();
            CourseUserDistricts = new List<CourseUserDistrictsDTO>();
        }

    }
}
