namespace SyteRo.Activities.Course
{
    /// <summary>
    /// The expandable filter rows of the course search settings, mirroring CourseUserSetting's lists.
    /// </summary>
    public enum CourseType
    {
        Divisions,
        Category,
        District
    }
}
