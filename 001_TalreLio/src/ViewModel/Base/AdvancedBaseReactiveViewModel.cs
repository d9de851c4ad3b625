/*
 * Base view models that hold view titles, a busy flag, queued alert messages and the signed-in
 * user's content, raising ReactiveUI change notifications through RaiseAndSetIfChanged. Derived
 * view models wrap async work in Run to drive IsBusy. They can also call FetchUserContent, which
 * asks a UserContentDTO for the local account's content and stores either the result or an
 * ErrorInfo once one of its events fires. The generic subclass turns a flat list of
 * BaseGroupableDTO items into consecutive groups with header strings, and marks each item's group
 * index and first/last position. IsViewVisible, ViewActivated and ViewDeactivated keep
 * UserMessageConfig.InlineEnabled in step with the view's visibility.
 */
using System;
using System.Reactive.Linq;
using ReactiveUI;
using TalreLio.DAL.SQLite.Entity;
using System.Collections.Generic;
using System.Reactive;
using System.Reactive.Threading.Tasks;
using System.Threading.Tasks;
using System.Threading;

using System.Runtime.CompilerServices;
using TalreLio.DAL.WebService;
using TalreLio.Utils;


namespace TalreLio.ViewModel.Base
{
	public class AdvancedBaseReactiveViewModel : ReactiveObject
	{

		/// <summary>
		/// Reads and writes the same viewTitle field as ViewTitle, so either name changes the
		/// title; the change notification carries the name of the property whose setter ran.
		/// </summary>
		[Obsolete("Property is deprecated, please use property 'ViewTitle' instead.")]
		public string ViewCaption  {
			get { return viewTitle; }
			set {
				 this.RaiseAndSetIfChanged(ref viewTitle, value);
			}
 		}

		string viewTitle;
		public string ViewTitle  {
			get { return viewTitle; }
			set {
				 this.RaiseAndSetIfChanged(ref viewTitle, value);
			}
		}


		string viewSubtitle;
		public string ViewSubtitle  {
			get { return viewSubtitle; }
			set {
				 this.RaiseAndSetIfChanged(ref viewSubtitle, value);
			}
		}


		bool showBusy;
		/// <summary>
		/// Every set to true increments BusyCount, even when already busy, and nothing lowers it;
		/// two Run calls leave BusyCount at 2 and IsBusy false.
		/// </summary>
		public bool IsBusy { 
			get { return showBusy;  } 
			set {
				if(value)  {
					BusyCount++;
				}
				this.RaiseAndSetIfChanged(ref showBusy,value);
			}
		}

		public int BusyCount { get; private set; }

		/// <summary>
		/// Keeps IsBusy set while the call runs; an exception gives false and leaves the
		/// properties as they were.
		/// </summary>
		protected async Task<bool> Run(Func<Task<bool>> work)
		{
			IsBusy = true;
			try
			{
				return await work();
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.Message);
				return false;
			}
			finally
			{
				// Runs on every exit path, so IsBusy is false after the call whether work returned
				// true, returned false or threw.
				IsBusy = false;
			}
		}
		public bool ViewRendered { get; set; }



		public class UserMessageConfiguration
		{
			public bool InlineEnabled { get; set; } = true;
			public bool AlertDialogEnabled { get; set; } = true;
			public UserMessageConfiguration () {
			}
		}
		public UserMessageConfiguration UserMessageConfig { get; private set; }

		public string RuntimeID { get; set; }

		public UserContentDTO UserContent {
			get { return userContent; }
			set {
				this.RaiseAndSetIfChanged(ref userContent, value);
			} 
		}

		public ErrorInfo UserContentError {
			get { return userContentError; }
			set {
				this.RaiseAndSetIfChanged(ref userContentError, value);
			} 
		}

		public object ViewContext { get; set; }

		/// <summary>
		/// Queried from UserAccount.GetFirst() on every read; the result is not cached.
		/// </summary>
		public UserAccount LocalUser {
			get { return UserAccount.GetFirst(); }
		}

		bool isViewVisible;
		public bool IsViewVisible {
			get { return isViewVisible; }
			// Also copies visibility into InlineEnabled, so UserMessageConfig must exist before
			// this setter runs; every constructor creates it.
			set { 
				isViewVisible = value;
				UserMessageConfig.InlineEnabled = isViewVisible;
			}
		}


		public List<AlertMessageInfo> AlertMessageQueue {
			get { return alertMessageQueue; }
			set { 
				this.RaiseAndSetIfChanged(ref alertMessageQueue, value);
			}
		}

		List<AlertMessageInfo> alertMessageQueue = new List<AlertMessageInfo>();
		public IMessageBus RxMessageBus { get { return MessageBus.Current;  } }
		protected Global G {  get { return Global.Instance; } }



		#region ReactiveCommands

		public ReactiveCommand<Unit,int> MeaningOfLifeUniverseAndEverything { get; private set; }
		public ReactiveCommand<Unit,string> MeaningOfLifeUniverseAndEverythingExplained { get; private set; }
		public ReactiveCommand<Unit,Unit> FetchUserContentCommand { get; private set; }
		#endregion



		public AdvancedBaseReactiveViewModel()
		{
			// Each instance gets a fresh GUID string as its RuntimeID.
			RuntimeID = Guid.NewGuid().ToString();
			UserMessageConfig = new UserMessageConfiguration ();

			// ReactiveCommands
			FetchUserContentCommand = ReactiveCommand.Create(FetchUserContent);

			// For testing...
			MeaningOfLifeUniverseAndEverything = ReactiveCommand.CreateFromTask(_ => Task.FromResult(42));
			MeaningOfLifeUniverseAndEverythingExplained = ReactiveCommand.CreateFromTask(_ => Task.FromResult("The Almighty Answer to the Meaning of Life, the Universe, and Everything: 42"));
		}

		public AdvancedBaseReactiveViewModel(object viewContext) : this()
		{
			ViewContext = viewContext;
		}

		/// <summary>
		/// This constructor does not chain to the parameterless one, so any change to that setup
		/// must be repeated here; when fetchUserContent is true, the fetch starts before any
		/// derived constructor body runs.
		/// </summary>
		public AdvancedBaseReactiveViewModel(bool fetchUserContent)
		{
			RuntimeID = Guid.NewGuid().ToString();
			UserMessageConfig = new UserMessageConfiguration ();

			// ReactiveCommands
			FetchUserContentCommand = ReactiveCommand.Create(FetchUserContent);

			// For testing...
			MeaningOfLifeUniverseAndEverything = ReactiveCommand.CreateFromTask(_ => Task.FromResult(42));
			MeaningOfLifeUniverseAndEverythingExplained = ReactiveCommand.CreateFromTask(_ => Task.FromResult("The Almighty Answer to the Meaning of Life, the Universe, and Everything: 42"));

			if(fetchUserContent) {
				FetchUserContent();
			}
		}


		/// <summary>
		/// Both activation hooks copy the stored isViewVisible into InlineEnabled rather than a
		/// fixed value, so the result depends on IsViewVisible having been set first.
		/// </summary>
		protected void ViewActivated()
		{
			UserMessageConfig.InlineEnabled = isViewVisible;
		}


		protected void ViewDeactivated()
		{
			UserMessageConfig.InlineEnabled = isViewVisible;
		}


		/// <summary>
		/// Adds to the existing list in place, so no change notification is raised for
		/// AlertMessageQueue.
		/// </summary>
		protected void QueueAlertMessage(string caption, string message)
		{
			AlertMessageQueue.Add(new AlertMessageInfo(caption,message));
		}


		protected void QueueAlertMessage(string message)
		{
			AlertMessageQueue.Add(new AlertMessageInfo("", message));
		}


		UserContentDTO userContent;
		ErrorInfo userContentError;
		protected void FetchUserContent ()
		{
			// Requires an attached UserAccount
			UserAccount lcAccount = null;
			try{
				lcAccount = this.LocalUser;
				// Ends without fetching when there is no account, its Id is 0, or LoggedIn does
				// not convert to true; an exception while reading the account is written to the
				// console and also ends the call.
				if(lcAccount == null || lcAccount.Id == 0 || !lcAccount.LoggedIn.ToBoolean())
					return;
			} catch(Exception ex) {
				System.Console.WriteLine(ex.Message);
				return;
			}

			UserContentDTO userContentDTO = new UserContentDTO ();
			IDisposable subscription = null;
			// Listens to both outcome events of the DTO as one stream, delivered on the
			// SynchronizationContext current at call time; subscription is assigned before Fetch
			// runs, so the handler can dispose it after the first event, and later events are
			// ignored.
			subscription = Observable
				.Merge(
					Observable.FromEventPattern<DtoEventArgs>(userContentDTO, "OnComplete"),
					Observable.FromEventPattern<DtoEventArgs>(userContentDTO, "OnFailure")
				)
				.ObserveOn(SynchronizationContext.Current)
				.Subscribe(result => {
					// EventName picks the outcome: success stores the filled DTO itself, failure
					// wraps the event's exception with a fixed message.
					switch(result.EventArgs.EventName) {
						case "OnComplete":
							UserContent = userContentDTO;
							break;
						case "OnFailure":
							UserContentError = new ErrorInfo(result.EventArgs.Exception) {
								Message = "Fetching UserContent failed"
							};
							break;
					}
					subscription.Dispose();
				});
			// The request starts only after the subscription is in place, so neither outcome event
			// can be missed.
			userContentDTO.Fetch(lcAccount.Id);
		}


		public virtual void CleanUp()
		{
		}
	}


	public class AdvancedBaseReactiveViewModel<TGroupable> : AdvancedBaseReactiveViewModel where TGroupable : BaseGroupableDTO
	{
		protected List<List<TGroupable>> groupedItems;
		public List<List<TGroupable>> GroupedItems {
			get { return groupedItems; }
			set { 
				this.RaiseAndSetIfChanged(ref groupedItems, value);
			}
		}

		List<string> groupHeaders;
		public List<string> GroupHeaders {
			get { return groupHeaders; }
			set { this.RaiseAndSetIfChanged(ref groupHeaders, value); }
		}


		public AdvancedBaseReactiveViewModel() : base()
		{
		}

		public AdvancedBaseReactiveViewModel(bool fetchUserContent) : base(fetchUserContent)
		{
		}


		/// <summary>
		/// Groups by year and month of GroupDateTime and opens a new group only when the month
		/// differs from the previous dated item, so the list must be sorted for each month to form
		/// one group; undated items are skipped. Example: Jan 5, Jan 20, Feb 2 give [[Jan 5, Jan
		/// 20], [Feb 2]] and two headers; Jan 20 gets IsLastInGroup, and Feb 2 gets GroupIndex 1
		/// and IsFirstInGroup.
		/// </summary>
		protected bool GroupItems(IList<TGroupable> rawList)
		{
			try
			{
				List<List<TGroupable>> groupedList = new List<List<TGroupable>>();
				groupHeaders = new List<string>();
				// "0" never equals a formatted DateTime, so the first dated item always opens a
				// group.
				string currentCategory = "0";
				TGroupable current;

				for (int i = 0; i < rawList.Count; i++)
				{
					current = rawList[i];
					if (current.GroupDateTime == null)
					{
						continue;
					}

					string yrmo = "";
					yrmo = new DateTime(current.GroupDateTime.Value.Year, current.GroupDateTime.Value.Month, 1).ToString();

					if (yrmo != currentCategory)
					{
						groupedList.Add(new List<TGroupable>());
						currentCategory = yrmo;
						groupHeaders.Add(DateHelper.GetMonthNameFullYearDateString(current.GroupDateTime.Value));
					}
					int gpIndex = groupedList.Count - 1;
					List<TGroupable> group = groupedList[gpIndex];

					// When a group has just been opened, the item at i-1 is marked as ending the
					// previous group; the final item of the list is not marked here.
					if (i > 0 && group.Count == 0)
						rawList[i - 1].IsLastInGroup = true;

					group.Add(current);
					current.GroupIndex = gpIndex;
					current.IsFirstInGroup = group.Count == 1;
				}
				// Writes the fields directly, so neither groupedItems nor groupHeaders raises a
				// change notification; to notify bindings, the properties have to be set.
				groupedItems = groupedList;
				return true;
			}
			catch (Exception)
			{
				// Any exception returns false; groupHeaders may then already hold a new, partial
				// list while groupedItems keeps its previous value.
				return false;
			}
		}

		protected bool GroupItemsBy(IList<TGroupable> rawList, string propertyName)
		{
			try
			{
				List<List<TGroupable>> groupedList = new List<List<TGroupable>>();
				groupHeaders = new List<string>();
				string currentCategory = "";

				for (int i = 0; i < rawList.Count; i++)
				{
					TGroupable current = rawList[i];

					// Reads the named property as a string and skips null or blank values; the
					// suffixed value is both group key and header, so a value A yields the header
					// "A-liste".
					string val = current.GetPropertyValue<string>(propertyName);
					if(val.IsNullEmptyOrWhiteSpace())
						continue;

					val = val + "-liste";
					if (val != currentCategory)
					{
						groupedList.Add(new List<TGroupable>());
						currentCategory = val;
						groupHeaders.Add(currentCategory);
					}
					int gpIndex = groupedList.Count - 1;
					List<TGroupable> group = groupedList[gpIndex];

					if (i > 0 && group.Count == 0)
						rawList[i - 1].IsLastInGroup = true;

					group.Add(current);
					current.GroupIndex = gpIndex;
					current.IsFirstInGroup = group.Count == 1;
				}
				groupedItems = groupedList;
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		/// <summary>
		/// An out-of-range index or unset headers give an empty string instead of an exception.
		/// </summary>
		public string GroupHeaderAt(int index)
		{
			try
			{
				return groupHeaders[index];
			}
			catch (Exception)
			{
				return string.Empty;
			}
		}

	}


	/// <summary>
	/// Caption and message are fixed at construction; the single-argument QueueAlertMessage passes
	/// an empty caption.
	/// </summary>
	public class AlertMessageInfo
	{
		public string Caption { get; private set; }
		public string Message { get; private set;  }

		public AlertMessageInfo(string caption, string message)
		{
			Caption = caption;
			Message = message;
		}
	}
}
