/*
 * Exposes a zip code lookup and two reference lists to a view through ReactiveUI change
 * notifications. Each change to SearchString passes through an observer that, after a pause, runs
 * SearchImpl, which queries the GetZipCodeInfo service and deserializes its JSON reply into
 * Result. The GetRegions and GetMunicipals commands fill RegionList and MunicipalList the same
 * way. All three calls set IsBusy while they run and clear it in finally blocks, so overlapping
 * calls share one flag.
 */
namespace TalreLio.ViewModel
{
	using TalreLio.DAL.WebService;
	using TalreLio.DAL.WebService.AppService.DTO;
	using TalreLio.ViewModel.Base;
	using Newtonsoft.Json;
	using ReactiveUI;
	using System;
	using System.Reactive;
	using System.Reactive.Linq;
	using System.Collections.Generic;
	using System.Threading.Tasks;

	public class ZipInfoViewModel : BaseReactiveViewModel
	{
		// Observation of SearchString.
		private string searchString;
		/// <summary>
		/// Held so ObserveSearchString can dispose an earlier subscription before creating a new
		/// one, leaving one active at a time.
		/// </summary>
		private IDisposable searchStringObserver;
		/// <summary>
		/// Milliseconds of quiet after the last SearchString change before a search runs; zero or
		/// less subscribes without throttling.
		/// </summary>
		private int ThrottleDuration = 200;
		/// <summary>
		/// A search runs only once the value has at least this many characters, so "123" does
		/// nothing and "1234" searches.
		/// </summary>
		private int MinSearchStringLength = 4;

		private ZipCodeInfo result;

		public List<Region> regionList;
		public List<Municipal> municipalList;

		public string SearchString
		{
			get { return searchString; }
			set { this.RaiseAndSetIfChanged(ref searchString, value); }
		}

		public ZipCodeInfo Result
		{
			get { return result; }
			set { this.RaiseAndSetIfChanged(ref result, value); }
		}

		public List<Region> RegionList
		{
			get { return regionList; }
			set { this.RaiseAndSetIfChanged(ref regionList, value); }
		}

		public List<Municipal> MunicipalList
		{
			get { return municipalList; }
			set { this.RaiseAndSetIfChanged(ref municipalList, value); }
		}

		public ReactiveCommand<Unit, bool> GetMunicipals { get; private set; }

		public ReactiveCommand<Unit, bool> GetRegions { get; private set; }

		public ZipInfoViewModel()
		{
			ObserveSearchString();

			GetMunicipals = ReactiveCommand.CreateFromTask<bool>(_ => GetMunicipalsImpl());
			GetRegions = ReactiveCommand.CreateFromTask<bool>(_ => GetRegionsImpl());
		}

		private async Task<bool> GetRegionsImpl()
		{
			IsBusy = true;
			try
			{
				ServiceProxy<string> proxy = new ServiceProxy<string>("GetRegions")
				{
					Format = Global.DataFormat.Json
				};
				string json = await proxy.Get();
				// A null reply leaves the previous RegionList in place rather than clearing it.
				if (json != null)
				{
					RegionList = JsonConvert.DeserializeObject<List<Region>>(json);
				}
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.Message);
				// The command yields true on failure as well as success, so the outcome shows only
				// in whether RegionList changed.
				return true;
			}
			finally
			{
				IsBusy = false;
			}

			return true;
		}

		private async Task<bool> GetMunicipalsImpl()
		{
			IsBusy = true;
			try
			{
				ServiceProxy<string> proxy = new ServiceProxy<string>("GetMunicipals")
				{
					Format = Global.DataFormat.Json
				};
				string json = await proxy.Get();
				if (json != null)
				{
					// As with regions, a null reply keeps the previous MunicipalList.
					MunicipalList = JsonConvert.DeserializeObject<List<Municipal>>(json);
				}
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.Message);
				return true;
			}
			finally
			{
				IsBusy = false;
			}

			return true;
		}

		private void ObserveSearchString()
		{
			Console.WriteLine("-> ZipInfoViewModel.ObserveSearchString with throttle " + ThrottleDuration);
			if (searchStringObserver != null)
			{
				searchStringObserver.Dispose();
			}

			if (this.ThrottleDuration > 0)
			{
				searchStringObserver = this.WhenAnyValue(vm => vm.SearchString)
					.SkipWhile(x => x.IsNullEmptyOrWhiteSpace())
					.Throttle(TimeSpan.FromMilliseconds(this.ThrottleDuration))
					.Subscribe(async (x) =>
					{
						if (x.Length >= MinSearchStringLength)
						{
							await SearchImpl();
						}
					});
			}
			else
			{
				searchStringObserver = this.WhenAnyValue(vm => vm.SearchString)
					.SkipWhile(x => x.IsNullEmptyOrWhiteSpace())
					.Subscribe(async (x) =>
					{
						if (x.Length >= MinSearchStringLength)
						{
							await SearchImpl();
						}
					});
			}
		}

		private async Task<ZipCodeInfo> SearchImpl()
		{
			// Blank or non-digit input resets Result to an empty ZipCodeInfo instead of calling
			// the service.
			if (this.SearchString.IsNullEmptyOrWhiteSpace() || !SearchString.IsDigits(true, true))
			{
				Result = new ZipCodeInfo();
			}
			else
			{
				IsBusy = true;

				ServiceProxy<string> proxy = new ServiceProxy<string>("GetZipCodeInfo")
				{
					Format = Global.DataFormat.Json
				};
				// The trimmed text is converted with ToInt and sent as the request parameter.
				proxy.AddRequestParameter(SearchString.Trim().ToInt());

				try
				{
					string json = await proxy.Get();
					if (json != null)
					{
						Result = JsonConvert.DeserializeObject<ZipCodeInfo>(json);
					}
				}
				catch (Exception ex)
				{
					Console.WriteLine(ex.Message);
				}
				finally
				{
					// In a finally block, so an exception from Get or deserialization does not
					// leave IsBusy true.
					IsBusy = false;
				}
			}

			// Returns the current Result, which is still the earlier one if the service replied
			// null or threw.
			return Result;
		}
	}
}
