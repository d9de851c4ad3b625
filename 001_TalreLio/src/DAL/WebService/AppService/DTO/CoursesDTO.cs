/*
 * CourseDTO describes a course with its dates, place, sign-up state, modules and instructors, and
 * formats its date span for display. The smaller classes hold instructor names by module, and
 * per-user division, district and category-type links, each with an IsDeleted flag.
 */
using System;
using System.Collections.Generic;
using TalreLio.DAL.SQLite;
using TalreLio.DAL.SQLite.Entity;
using TalreLio.Utils;
using Newtonsoft.Json;

namespace TalreLio.DAL.WebService.AppService.DTO
{
    [JsonObject]
    public class CourseDTO
    {
        public int ModuleId { get; set; }
        public int CourseId { get; set; }
        public string ModuleName { get; set; }
        public string Category { get; set; }
        public string CourseNumber { get; set; }
        public string CourseName { get; set; }
        public string District { get; set; }
        public string Club { get; set; }
        public DateTime? DateFrom { get; set; }
        public DateTime? DateTo { get; set; }
        public string Stadium { get; set; }
        public string Address { get; set; }
        public string LocalCity { get; set; }
        public string Zip { get; set; }
        public string City { get; set; }
        public double? Latitude { get; set; }
        public double? Longitude { get; set; }
        public DateTime? RegistrationDeadline { get; set; }
        public bool IsSignedUp { get; set; }
        public bool SignUpAll { get; set; }
        public bool HasSignUp { get; set; }
        public string NoSignUpText { get; set; }
        public string Comment { get; set; }
        public string SignupStatus { get; set; }

        /// <summary>
        /// Modules and Instructors are public fields, not properties. ShallowCopy shares these list
        /// instances between the copy and the original.
        /// </summary>
        public List<ModuleDTO> Modules;
        public List<CourseInstructorDTO> Instructors;

        /// <summary>
        /// When both dates are present it returns one date if they are equal, otherwise "from -
        /// to". With only DateFrom it returns that date alone. With only DateTo, or neither, it
        /// returns an empty string. Equality compares full DateTime values, so the same day at two
        /// different times still prints as a range.
        /// </summary>
        public string GetDate()
        {
            string date = string.Empty;

            if (!DateTo.IsNull() && !DateFrom.IsNull())
            {
                date = DateFrom.Value != DateTo.Value
                    ? DateHelper.GetLongDateString(DateFrom.Value) + " - " + DateHelper.GetLongDateString(DateTo.Value)
                    : DateHelper.GetLongDateString(DateTo.Value);
            }
            else if (!DateFrom.IsNull())
            {
                date = DateHelper.GetLongDateString(DateFrom.Value);
            }

            return date;
        }

        /// <summary>
        /// MemberwiseClone copies field values only, so changing a list's contents through the copy
        /// also changes the original. Reassigning a list on the copy does not.
        /// </summary>
        public CourseDTO ShallowCopy()
        {
            return (CourseDTO)this.MemberwiseClone();
        }
    }

    public class CourseInstructorDTO
    {
        public string ModuleName { get; set; }
        public string Name { get; set; }
    }

    public class CourseUserDivisionDTO
    {
        /// <summary>
        /// Each of these link classes pairs its own Id with the id and name of the linked division,
        /// district or category type.
        /// </summary>
        public int Id { get; set; }
        public int DivisionId { get; set; }
        public bool IsDeleted { get; set; }
        public string DivisionName { get; set; }
    }

    public class CourseUserDistrictsDTO
    {
        public int Id { get; set; }
        public int DistrictId { get; set; }
        public bool IsDeleted { get; set; }
        public string DistrictName { get; set; }
    }

    public class CourseUserCategoryTypeDTO
    {
        public int Id { get; set; }
        public int CategoryTypeId { get; set; }
        public bool IsDeleted { get; set; }
        public string CategoryTypeName { get; set; }
    }

    public class CourseUserDivisionsDTO
    {
       
    }
}
