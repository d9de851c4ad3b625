/*
 * Loads activities, activity tasks and club tasks from the web service and groups each flat result
 * list into sections that the view can bind to. Each loader walks the parsed list in the order it
 * arrives, starts a new section whenever the grouping key changes, and publishes both the section
 * headers and the nested row lists through change-notifying properties. The three update methods
 * post a status change, publish the outcome through UpdateStatusSuccess, and then call the
 * matching loader so the bound lists are refreshed. Every method sets the shared IsBusy flag while
 * it runs, and the reactive commands built in the constructor are the entry points.
 */
using TalreLio.DAL.SQLite.Entity;
using TalreLio.DAL.WebService;
using TalreLio.DAL.WebService.AppService;
using TalreLio.DAL.WebService.AppService.DTO;
using TalreLio.ViewModel.Base;
using ReactiveUI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Threading.Tasks;
using TalreLio.Utils;
using System.Net.Http;

namespace TalreLio.ViewModel
{
    public class JALLALIXActivityViewModel : BaseReactiveViewModel
    {
        public JALLALIXActivityDTO Activity { get; set; }
        public ClubTaskDTO ClubTask { get; set; }

        /// <summary>
        /// Outer list is one section per calendar month and inner list is the activities in that
        /// month, filled by GetActivitiesImpl and GetActivitiesByPeriodImpl.
        /// </summary>
        List<List<JALLALIXActivityDTO>> activities;
        public List<List<JALLALIXActivityDTO>> Activities
        {
            get { return activities; }
            set { this.RaiseAndSetIfChanged(ref activities, value); }
        }

        /// <summary>
        /// Header texts kept in step with Activities, so index n here labels Activities[n].
        /// </summary>
        List<string> dateSectionsText;
        public List<string> DateSectionsText
        {
            get { return dateSectionsText; }
            set { this.RaiseAndSetIfChanged(ref dateSectionsText, value); }
        }

        /// <summary>
        /// Outer list is one section per ActivityTaskId, and ActivityTaskSections holds the
        /// matching header at the same index.
        /// </summary>
        List<List<JALLALIXActivityTaskPersonDTO>> activityTasks;
        public List<List<JALLALIXActivityTaskPersonDTO>> ActivityTasks
        {
            get { return activityTasks; }
            set { this.RaiseAndSetIfChanged(ref activityTasks, value); }
        }

        List<NORRAVIAActivityTaskDTO> activityTaskSections;
        public List<NORRAVIAActivityTaskDTO> ActivityTaskSections
        {
            get { return activityTaskSections; }
            set { this.RaiseAndSetIfChanged(ref activityTaskSections, value); }
        }

        List<ClubTaskDTO> clubTasks;
        public List<ClubTaskDTO> ClubTasks
        {
            get { return clubTasks; }
            set { this.RaiseAndSetIfChanged(ref clubTasks, value); }
        }

        /// <summary>
        /// Club tasks grouped by Category, and CategorySections[n] names ClubTasksActivities[n].
        /// </summary>
        List<List<ClubTaskDTO>> clubTasksActivities;
        public List<List<ClubTaskDTO>> ClubTasksActivities
        {
            get { return clubTasksActivities; }
            set { this.RaiseAndSetIfChanged(ref clubTasksActivities, value); }
        }

        /// <summary>
        /// Plain property with no change notification, so it is always assigned before
        /// ClubTasksActivities, whose change notification tells the view to read both.
        /// </summary>
        public List<string> CategorySections { get; set; }


        /// <summary>
        /// Tri-state result of the last update: true or false right after the post, then reset to
        /// null by the same method.
        /// </summary>
        bool? updateStatusSuccess;
        public bool? UpdateStatusSuccess
        {
            get { return updateStatusSuccess; }
            set { this.RaiseAndSetIfChanged(ref updateStatusSuccess, value); }
        }

        /// <summary>
        /// Each command takes the loader's argument and yields the number of sections loaded, or 0
        /// on failure.
        /// </summary>
        public ReactiveCommand<bool, int?> GetActivities { get; private set; }
        public ReactiveCommand<Tuple<int, bool>, int?> GetActivityTasks { get; private set; }
        public ReactiveCommand<Tuple<int, int, int, int, int?>, object> UpdateActivityStatus { get; private set; }
        public ReactiveCommand<Tuple<int, int, int, int, int, string, int?>, object> UpdateActivityTaskStatus { get; private set; }

        public ReactiveCommand<bool, int?> GetClubTasks { get; private set; }
        public ReactiveCommand<Tuple<int, int, int, int, int>, object> UpdateClubTasks { get; private set; }
        public ReactiveCommand<Tuple<string, string, bool>, int?> GetActivityTasksByPeriod { get; private set; }

        /// <summary>
        /// Each command only forwards its parameter to the matching private method, so the tuple
        /// layouts below are the contract callers must follow.
        /// </summary>
        public JALLALIXActivityViewModel()
        {
            GetActivities = ReactiveCommand.CreateFromTask<bool, int?>(async p => await GetActivitiesImpl(p));
            GetActivityTasks = ReactiveCommand.CreateFromTask<Tuple<int, bool>, int?>(async p => await GetActivityTasksImpl(p));
            UpdateActivityStatus = ReactiveCommand.CreateFromTask<Tuple<int, int, int, int, int?>, object>(async p => await UpdateActivityStatusImpl(p));
            UpdateActivityTaskStatus = ReactiveCommand.CreateFromTask<Tuple<int, int, int, int, int, string, int?>, object>(async p => await UpdateActivityTaskStatusImpl(p));

            GetClubTasks = ReactiveCommand.CreateFromTask<bool, int?>(async p => await GetClubTasksImpl(p));
            UpdateClubTasks = ReactiveCommand.CreateFromTask<Tuple<int, int, int, int, int>, object>(async p => await UpdateClubTaskImpl(p));

            GetActivityTasksByPeriod = ReactiveCommand.CreateFromTask<Tuple<string, string, bool>, int?>(async p => await GetActivitiesByPeriodImpl(p));
        }

        /// <summary>
        /// Tuple layout: Item1 task id, Item2 id used only for the reload, Item3 status, Item4
        /// person, Item5 user, Item6 comment, Item7 optional record id.
        /// </summary>
        async Task<object> UpdateActivityTaskStatusImpl(Tuple<int, int, int, int, int, string, int?> p)
        {
            IsBusy = true;

            var uri = new ServiceProxy<string>("InsertActivityTaskStatus");
            var payload = new PostPayload();
            payload.AddItem("ActivityTaskId", p.Item1);
            payload.AddItem("Status", p.Item3);
            payload.AddItem("Person", p.Item4);
            payload.AddItem("User", p.Item5);
            payload.AddItem("Comment", p.Item6);

            // Id is sent only when a value is present, so a null Item7 posts without any Id field.
            if (p.Item7.HasValue)
            {
                payload.AddItem("Id", p.Item7.Value);
            }

            // The second argument is passed straight to ServiceProxy.Post with the payload.
            var retVal = await uri.Post(payload, 10);
            var ret = new DBReturnDTO(retVal);
            // An unparsable response counts as a failure, so observers always receive true or
            // false before the reset.
            if (ret.Parsed)
            {
                UpdateStatusSuccess = ret.IsSuccess;
            }
            else
            {
                UpdateStatusSuccess = false;
            }
            // Resetting to null right away means a later update with the same outcome still
            // changes the property and raises a notification again.
            UpdateStatusSuccess = null;

            // Item2 is not posted; it becomes the first request parameter of the reload, and true
            // is passed as its reload flag.
            await GetActivityTasksImpl(new Tuple<int, bool>(p.Item2, true));
            IsBusy = false;
            return null;
        }

        /// <summary>
        /// Tuple layout: Item1 and Item2 are sent as the last two request parameters, and Item3 is
        /// sent third, after the person id and a fixed false.
        /// </summary>
        async Task<int?> GetActivitiesByPeriodImpl(Tuple<string, string, bool> p)
        {
            IsBusy = true;

            try
            {
                var url = new ServiceProxy<string>("GetActivitiesByPeriod");
                // A nonzero contaktPersonId from the global instance takes precedence over the
                // signed-in account's person id.
                if(Global.GetInstance().contaktPersonId != 0)
                    url.AddRequestParameter(Global.GetInstance().contaktPersonId); 
                else
                    url.AddRequestParameter(UserAccount.GetPersonId());
                url.AddRequestParameter(false);
                url.AddRequestParameter(p.Item3);
                url.AddRequestParameter(p.Item1);
                url.AddRequestParameter(p.Item2);
                

                var retVal = await url.Get();
                var resultat = TalreLio.DAL.WebService.AppService.DTO.JALLALIXActivityDTO.ParseList(retVal);
                if (resultat.Parsed)
                {
                    var first = new List<List<JALLALIXActivityDTO>>();
                    DateSectionsText = new List<string>();

                    // Starting at -1 guarantees the first item opens a section, because
                    // DateTime.Month is always between 1 and 12.
                    var currentMonth = -1;
                    for (var i = 0; i < resultat.List.Count; i++)
                    {
                        var item = resultat.List[i];

                        // Only the month is compared with the previous item, so the grouping
                        // relies on the service returning items in start-time order. Example:
                        // months 3, 3, 4 give sections [2 items, 1 item] and two header texts.
                        if (item.StartTime.Month != currentMonth)
                        {
                            first.Add(new List<JALLALIXActivityDTO>());
                            currentMonth = item.StartTime.Month;
                            DateSectionsText.Add(DateHelper.GetMatchProgramMonthDateString(item.StartTime));
                        }

                        var lastRowIndex = first.Count - 1;
                        var tmp = first[lastRowIndex];
                        // A section that was just opened is still empty here, so the previous item
                        // is the last row of the section before it. In the example above, at i = 2
                        // the item at index 1 is flagged as last.
                        if (i > 0 && tmp.Count == 0)
                        {
                            resultat.List[i - 1].IsLastInSection = true;
                        }
                        tmp.Add(item);
                        item.SectionIndex = lastRowIndex;
                        // The |= keeps a true value that the parser may already have set, and
                        // otherwise marks the item that was just added as the only row so far.
                        item.IsFirstInSection |= tmp.Count == 1;

                    }
                    // A synthetic reload row is appended to the last section only, so the view has
                    // a trailing element. Because it is added after the loop, it gets no
                    // SectionIndex and no first-or-last flags.
                    if(first.NotNullAndAny())
                        first.Last().Add(new JALLALIXActivityDTO() { IsReloadItem = true });

                    if (!first.Any())
                    {
                        Activities = new List<List<JALLALIXActivityDTO>>();
                    }
                    else
                    {
                        Activities = first;
                    }
                }
                else
                {
                    Activities = new List<List<JALLALIXActivityDTO>>();
                }

                IsBusy = false;
                // Any() guards nothing extra, so the result is simply the section count, which is
                // 0 for an empty or unparsed response.
                return Activities.Any() ? Activities.Count : 0;
            }
            catch (Exception ex)
            {
                // Errors are written to the console and reported as 0 sections. Activities keeps
                // whatever value it had before the call.
                Console.WriteLine(ex);
                return 0;
            }
            finally
            {
                IsBusy = false;
            }
        }


        /// <summary>
        /// Tuple layout: Item1 is sent as the first request parameter and Item2 as the reload flag.
        /// The person is always the signed-in account here, with no contaktPersonId override.
        /// </summary>
        async Task<int?> GetActivityTasksImpl(Tuple<int, bool> p)
        {
            IsBusy = true;
            var personId = UserAccount.GetPersonId();
            try
            {
                var url = new ServiceProxy<string>("GetActivityTasks");
                url.AddRequestParameter(p.Item1);
                url.AddRequestParameter(personId);
                url.AddRequestParameter(p.Item2);

                var retVal = await url.Get();
                var resultat = TalreLio.DAL.WebService.AppService.DTO.JALLALIXActivityTaskPersonDTO.ParseList(retVal);
                if (resultat.Parsed)
                {
                    var first = new List<List<JALLALIXActivityTaskPersonDTO>>();
                    ActivityTaskSections = new List<NORRAVIAActivityTaskDTO>();

                    // Starts at -1 so the first task opens a section. A new section begins
                    // whenever ActivityTaskId differs from the previous row, so rows of one task
                    // must arrive next to each other.
                    var currentSectionIndex = -1;
                    for (var i = 0; i < resultat.List.Count; i++)
                    {
                        var task = resultat.List[i];

                        if (task.ActivityTaskId != currentSectionIndex)
                        {
                            first.Add(new List<JALLALIXActivityTaskPersonDTO>());
                            currentSectionIndex = task.ActivityTaskId;
                            // Header row for the section, built from the first task row of that
                            // ActivityTaskId. ShowSignupInHeader on it is set later, after all
                            // rows are grouped.
                            ActivityTaskSections.Add(new NORRAVIAActivityTaskDTO
                            {
                                TaskId = task.TaskId,
                                ActivityTaskId = task.ActivityTaskId,
                                Name = task.Name,
                                Description = task.Description
                            });
                        }

                        var lastRowIndex = first.Count - 1;
                        var tmp = first[lastRowIndex];
                        if (i > 0 && tmp.Count == 0)
                        {
                            resultat.List[i - 1].IsLastInSection = true;
                        }
                        tmp.Add(task);
                        task.SectionIndex = lastRowIndex;
                        task.IsFirstInSection |= tmp.Count == 1;
                    }
                    // Runs after grouping because the header decision needs every row of a
                    // section.
                    foreach(var section in first)
                    {
                        foreach(var task in section)
                        {
                            if (task.IsFirstInSection)
                            {
                                // True when at least one row is open for status change but the
                                // person cannot change it, and no row is open, changeable by the
                                // person and already has a status. Example: rows (open, cannot
                                // change) and (open, can change, no status) give true; giving the
                                // second row a status makes it false.
                                task.ShowSignupInHeader = section.Any(x => x.IsChangeStatusOpen && !x.PersonCanChangeStatus) && !section.Any(x => x.IsChangeStatusOpen && x.PersonCanChangeStatus && x.StatusId.HasValue);
                                if (task.ShowSignupInHeader)
                                {
                                    // Copies the flag onto the header with the same
                                    // ActivityTaskId, so the view can read it from either the
                                    // first row or the section header.
                                    var firstAny = this.ActivityTaskSections.Where(x => x.ActivityTaskId == task.ActivityTaskId);
                                    if (firstAny.Any())
                                    {
                                        firstAny.First().ShowSignupInHeader = true;

                                    }
                                }

                            }
                        }
                    }

                    // Assigned last, so ActivityTaskSections and every row flag are final when the
                    // view is notified.
                    ActivityTasks = first;
                }
                else
                {
                    ActivityTasks = new List<List<JALLALIXActivityTaskPersonDTO>>();
                }

                return ActivityTasks.Any() ? ActivityTasks.Count : 0;
            }
            catch (Exception ex)
            {
                // Any failure in the request or parsing yields 0 and leaves the previous
                // ActivityTasks in place.
                return 0;
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Tuple layout: Item1 club task, Item2 status, Item3 record id (always sent, unlike the
        /// activity updates), Item4 person, Item5 user.
        /// </summary>
        async Task<object> UpdateClubTaskImpl(Tuple<int, int, int, int, int> p)
        {
            IsBusy = true;

            var uri = new ServiceProxy<string>("InsertClubTaskStatus");
            var payload = new PostPayload();
            payload.AddItem("ClubTask", p.Item1);
            payload.AddItem("Status", p.Item2);
            payload.AddItem("Id", p.Item3);
            payload.AddItem("Person", p.Item4);
            payload.AddItem("User", p.Item5);

            var retVal = await uri.Post(payload, 10);
            var ret = new DBReturnDTO(retVal);
            if (ret.Parsed)
            {
                UpdateStatusSuccess = ret.IsSuccess;
            }
            else
            {
                UpdateStatusSuccess = false;
            }
            // Same pattern as the activity task update: the outcome first, then null, so repeated
            // identical outcomes still notify.
            UpdateStatusSuccess = null;

            // Always reloads with reload set to true once the status has been published.
            await GetClubTasksImpl(true);
            IsBusy = false;
            return null;
        }

        /// <summary>
        /// Request parameters are the signed-in person id, a fixed false and the reload flag, in
        /// that order.
        /// </summary>
        async Task<int?> GetClubTasksImpl(bool reload = false)
        {
            IsBusy = true;

            try
            {
                var url = new ServiceProxy<string>("GetClubTasks");
                url.AddRequestParameter(UserAccount.GetPersonId());
                url.AddRequestParameter(false);
                url.AddRequestParameter(reload);

                var retVal = await url.Get();
                var resultat = TalreLio.DAL.WebService.AppService.DTO.ClubTaskDTO.ParseList(retVal);
                if (resultat.Parsed)
                {
                    var first = new List<List<ClubTaskDTO>>();
                    CategorySections = new List<string>();


                    var currentSection = string.Empty;
                    for (var i = 0; i < resultat.List.Count; i++)
                    {
                        var task = resultat.List[i];

                        // Sections follow Category changes between consecutive rows, so rows must
                        // arrive grouped by category. A category that shows up again after another
                        // one opens a second section with a repeated header.
                        if (task.Category != currentSection)
                        {
                            first.Add(new List<ClubTaskDTO>());
                            currentSection = task.Category;
                            CategorySections.Add(task.Category);
                        }

                        var lastRowIndex = first.Count - 1;
                        var tmp = first[lastRowIndex];
                        if (i > 0 && tmp.Count == 0)
                        {
                            resultat.List[i - 1].IsLastInSection = true;
                        }
                        tmp.Add(task);
                        task.SectionIndex = lastRowIndex;
                        task.IsFirstInSection |= tmp.Count == 1;

                    }

                    // CategorySections has no notification of its own and is filled above, so
                    // setting this property is what signals that both lists have changed.
                    ClubTasksActivities = first;
                }
                else
                {
                    ClubTasksActivities = new List<List<ClubTaskDTO>>();
                }

                return ClubTasksActivities.Any() ? ClubTasksActivities.Count : 0;
            }
            catch (Exception ex)
            {
                return 0;
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Same person choice as GetActivitiesByPeriodImpl, but the request carries only the
        /// person, a fixed false and the reload flag, and no reload row is appended.
        /// </summary>
        async Task<int?> GetActivitiesImpl(bool reload = false)
        {
            IsBusy = true;

            try
            {
                var url = new ServiceProxy<string>("GetActivities");
                if (Global.GetInstance().contaktPersonId != 0)
                    url.AddRequestParameter(Global.GetInstance().contaktPersonId);
                else
                    url.AddRequestParameter(UserAccount.GetPersonId());
                url.AddRequestParameter(false);
                url.AddRequestParameter(reload);

                var retVal = await url.Get();
                var resultat = TalreLio.DAL.WebService.AppService.DTO.JALLALIXActivityDTO.ParseList(retVal);
                if (resultat.Parsed)
                {
                    var first = new List<List<JALLALIXActivityDTO>>();
                    DateSectionsText = new List<string>();


                    // Same month grouping as the by-period loader. Example: start times in months
                    // 5, 6, 6 give sections of 1 and 2 items, and the first item is flagged as
                    // last in its section.
                    var currentMonth = -1;
                    for (var i = 0; i < resultat.List.Count; i++)
                    {
                        var item = resultat.List[i];

                        if (item.StartTime.Month != currentMonth)
                        {
                            first.Add(new List<JALLALIXActivityDTO>());
                            currentMonth = item.StartTime.Month;
                            DateSectionsText.Add(DateHelper.GetMatchProgramMonthDateString(item.StartTime));
                        }

                        var lastRowIndex = first.Count - 1;
                        var tmp = first[lastRowIndex];
                        if(i > 0 && tmp.Count == 0)
                        {
                            resultat.List[i - 1].IsLastInSection = true;
                        }
                        tmp.Add(item);
                        item.SectionIndex = lastRowIndex;
                        item.IsFirstInSection |= tmp.Count == 1;

                    }

                    Activities = first;
                }
                else
                {
                    Activities = new List<List<JALLALIXActivityDTO>>();
                }

                // Returns the month-section count, or 0 when nothing was parsed.
                return Activities.Any() ? Activities.Count : 0;
            }
            catch(Exception ex)
            {
                return 0;
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Tuple layout: Item1 activity, Item2 status, Item3 person, Item4 user, Item5 optional
        /// record id that is sent only when present.
        /// </summary>
        async Task<object> UpdateActivityStatusImpl(Tuple<int, int, int, int, int?> p)
        {
            IsBusy = true;

            var uri = new ServiceProxy<string>("InsertActivityStatus");
            var payload = new PostPayload();
            payload.AddItem("Activity", p.Item1);
            payload.AddItem("Status", p.Item2);
            payload.AddItem("Person", p.Item3);
            payload.AddItem("User", p.Item4);
         
            if (p.Item5.HasValue)
            {
                payload.AddItem("Id", p.Item5.Value);
            }

            var retVal = await uri.Post(payload, 10);
            var ret = new DBReturnDTO(retVal);
            if (ret.Parsed)
            {
                UpdateStatusSuccess = ret.IsSuccess;
            }
            else
            {
                UpdateStatusSuccess = false;
            }
            UpdateStatusSuccess = null;

            // The full activity list is reloaded with reload set to true, not the by-period list,
            // so a view showing period results still needs its own refresh.
            await GetActivitiesImpl(true);
            IsBusy = false;
            return null;
        }
    }
}
