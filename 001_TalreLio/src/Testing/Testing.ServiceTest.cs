/*
 * Console drivers for the web-service DTO classes: each static method creates one DTO and gives it
 * fixed string request parameters. It then attaches a completion handler that prints the raw
 * response, formatted in every method except GetTeamInfo. It also attaches a failure handler that
 * prints the exception message, the error description, or both, and finally starts the request. No
 * state is shared between methods, since each works on its own local DTO and its lambdas close
 * over that local to read the response. The methods differ in DTO type, parameter keys and values,
 * and which start call ends them.
 */
using System;
using TalreLio.DAL.WebService;
using TalreLio.DAL.WebService.AppService.DTO;



namespace TalreLio.Testing
{
	/// <summary>
	/// Static and stateless, so the methods can be called in any order or alone; none depends on
	/// another having run.
	/// </summary>
	public static class ServiceTest
	{
		/// <summary>
		/// Same pattern repeated below: parameters are added first, handlers second, and the start
		/// call last.
		/// </summary>
		public static void GetClubSearch ()
		{
			Club dto = new Club();
			// Keys and values are plain strings handed to the DTO as written; nothing here checks
			// them against what the service accepts.
			dto.AddRequestParameter("Name", "bjerringbro");

			// The handler reads the response through the captured local dto rather than through
			// sender, so it relies on the closure referring to the same instance that performed
			// the fetch.
			dto.OnComplete += (sender, e) => 
			{
				Console.WriteLine("OnComplete");

				Console.WriteLine(dto.RawResponsePretty);
			};

			// The failure arguments can carry an exception, an error description, or both, so the
			// handler reports each one it finds.
			dto.OnFailure += (sender, e) => 
			{                                                             
				// Guarding on null keeps the handler from throwing inside the failure path when
				// the failure came from a service error rather than an exception.
				if (e.Exception != null)
				{
					Console.WriteLine("OnFailure Exception > {0}", e.Exception.Message);
				}

				// Checked independently of the exception branch, so a failure with both an
				// exception and a visible description prints two lines.
				if (e.ErrorDescription.HasVisibleCharacters())
				{
					Console.WriteLine("OnFailure Error > {0}", e.ErrorDescription);
				}
			};

			// Started only after both handlers are attached, so an outcome raised during this call
			// still reaches a listener.
			dto.Fetch();
		}

		/// <summary>
		/// Looks up contacts for a club by ClubId, using the same id value as GetClubInfo,
		/// GetClubTeam and GetStadiumsByClub.
		/// </summary>
		public static void GetClubContact ()
		{
			ClubContact dto = new ClubContact();
			dto.AddRequestParameter("ClubId", "15741");

			dto.OnComplete += (sender, e) => 
			{
				Console.WriteLine("OnComplete");

				Console.WriteLine(dto.RawResponsePretty);
			};

			dto.OnFailure += (sender, e) => 
			{                                                             
				if (e.Exception != null)
				{
					Console.WriteLine("OnFailure Exception > {0}", e.Exception.Message);
				}

				if (e.ErrorDescription.HasVisibleCharacters())
				{
					Console.WriteLine("OnFailure Error > {0}", e.ErrorDescription);
				}
			};

			dto.Fetch();
		}

		/// <summary>
		/// Same request shape as GetClubContact but against ClubInfo, so the two outputs can be
		/// compared for one club id.
		/// </summary>
		public static void GetClubInfo ()
		{
			ClubInfo dto = new ClubInfo();
			dto.AddRequestParameter("ClubId", "15741");

			dto.OnComplete += (sender, e) => 
			{
				Console.WriteLine("OnComplete");

				Console.WriteLine(dto.RawResponsePretty);
			};

			dto.OnFailure += (sender, e) => 
			{                                                             
				if (e.Exception != null)
				{
					Console.WriteLine("OnFailure Exception > {0}", e.Exception.Message);
				}

				if (e.ErrorDescription.HasVisibleCharacters())
				{
					Console.WriteLine("OnFailure Error > {0}", e.ErrorDescription);
				}
			};

			dto.Fetch();
		}

		/// <summary>
		/// Requests the teams of the club identified by ClubId through ClubTeam and prints the
		/// result.
		/// </summary>
		public static void GetClubTeam ()
		{
			ClubTeam dto = new ClubTeam();
			dto.AddRequestParameter("ClubId", "15741");

			dto.OnComplete += (sender, e) => 
			{
				Console.WriteLine("OnComplete");

				Console.WriteLine(dto.RawResponsePretty);
			};

			dto.OnFailure += (sender, e) => 
			{                                                             
				if (e.Exception != null)
				{
					Console.WriteLine("OnFailure Exception > {0}", e.Exception.Message);
				}

				if (e.ErrorDescription.HasVisibleCharacters())
				{
					Console.WriteLine("OnFailure Error > {0}", e.ErrorDescription);
				}
			};

			dto.Fetch();
		}

		/// <summary>
		/// Fetches one match by MatchId; GetMatchCheck sends the same id to MatchCheck.
		/// </summary>
		public static void GetMatch ()
		{
			Match dto = new Match();
			dto.AddRequestParameter("MatchId", "136499");

			dto.OnComplete += (sender, e) => 
			{
				Console.WriteLine("OnComplete");

				Console.WriteLine(dto.RawResponsePretty);
			};

			dto.OnFailure += (sender, e) => 
			{                                                             
				if (e.Exception != null)
				{
					Console.WriteLine("OnFailure Exception > {0}", e.Exception.Message);
				}

				if (e.ErrorDescription.HasVisibleCharacters())
				{
					Console.WriteLine("OnFailure Error > {0}", e.ErrorDescription);
				}
			};

			dto.Fetch();
		}

		/// <summary>
		/// Same MatchId as GetMatch, directed at MatchCheck instead.
		/// </summary>
		public static void GetMatchCheck ()
		{
			MatchCheck dto = new MatchCheck();
			dto.AddRequestParameter("MatchId", "136499");

			dto.OnComplete += (sender, e) => 
			{
				Console.WriteLine("OnComplete");

				Console.WriteLine(dto.RawResponsePretty);
			};

			dto.OnFailure += (sender, e) => 
			{                                                             
				if (e.Exception != null)
				{
					Console.WriteLine("OnFailure Exception > {0}", e.Exception.Message);
				}

				if (e.ErrorDescription.HasVisibleCharacters())
				{
					Console.WriteLine("OnFailure Error > {0}", e.ErrorDescription);
				}
			};

			dto.Fetch();
		}

		/// <summary>
		/// Uses PoolId and ends with FetchPool rather than Fetch, so the MatchProgram DTO is asked
		/// for a pool's programme.
		/// </summary>
		public static void GetMatchProgram ()
		{
			MatchProgram dto = new MatchProgram();
			dto.AddRequestParameter("PoolId", "4152");

			dto.OnComplete += (sender, e) => 
			{
				Console.WriteLine("OnComplete");

				Console.WriteLine(dto.RawResponsePretty);
			};

			dto.OnFailure += (sender, e) => 
			{                                                             
				if (e.Exception != null)
				{
					Console.WriteLine("OnFailure Exception > {0}", e.Exception.Message);
				}

				if (e.ErrorDescription.HasVisibleCharacters())
				{
					Console.WriteLine("OnFailure Error > {0}", e.ErrorDescription);
				}
			};

			// The start call chosen here must suit the parameter key set above;
			// GetMatchProgramTeam pairs TeamId with FetchTeam instead.
			dto.FetchPool();
		}

		/// <summary>
		/// Builds a second, independent MatchProgram instance, so nothing from GetMatchProgram's
		/// parameters carries over.
		/// </summary>
		public static void GetMatchProgramTeam ()
		{
			MatchProgram dto = new MatchProgram();
			dto.AddRequestParameter("TeamId", "4152");

			dto.OnComplete += (sender, e) => 
			{
				Console.WriteLine("OnComplete");

				Console.WriteLine(dto.RawResponsePretty);
			};

			dto.OnFailure += (sender, e) => 
			{                                                             
				if (e.Exception != null)
				{
					Console.WriteLine("OnFailure Exception > {0}", e.Exception.Message);
				}

				if (e.ErrorDescription.HasVisibleCharacters())
				{
					Console.WriteLine("OnFailure Error > {0}", e.ErrorDescription);
				}
			};

			// FetchTeam is the start call paired with the TeamId key added above.
			dto.FetchTeam();
		}

		/// <summary>
		/// Writes data rather than reading it: six parameters are set, all to "0", and the request
		/// is started with Send.
		/// </summary>
		public static void UpdateMatchResult ()
		{
			UpdateMatchResult dto = new UpdateMatchResult();
			dto.AddRequestParameter("MatchId", "0");
			dto.AddRequestParameter("HomeScore", "0");
			dto.AddRequestParameter("AwayScore", "0");
			dto.AddRequestParameter("Imei", "0");
			dto.AddRequestParameter("Phone", "0");
			dto.AddRequestParameter("Device", "0");

			dto.OnComplete += (sender, e) => 
			{
				Console.WriteLine("OnComplete");

				Console.WriteLine(dto.RawResponsePretty);
			};

			dto.OnFailure += (sender, e) => 
			{                                                             
				if (e.Exception != null)
				{
					Console.WriteLine("OnFailure Exception > {0}", e.Exception.Message);
				}

				if (e.ErrorDescription.HasVisibleCharacters())
				{
					Console.WriteLine("OnFailure Error > {0}", e.ErrorDescription);
				}
			};

			// Send is the only start call used for the two update DTOs; the Get methods use the
			// Fetch family.
			dto.Send();
		}

		/// <summary>
		/// Like UpdateMatchResult but sends a Code in place of the two scores, again with every
		/// value set to "0".
		/// </summary>
		public static void UpdateMatchFailure ()
		{
			UpdateMatchFailure dto = new UpdateMatchFailure();
			dto.AddRequestParameter("MatchId", "0");
			dto.AddRequestParameter("Code", "0");
			dto.AddRequestParameter("Imei", "0");
			dto.AddRequestParameter("Phone", "0");
			dto.AddRequestParameter("Device", "0");

			dto.OnComplete += (sender, e) => 
			{
				Console.WriteLine("OnComplete");

				Console.WriteLine(dto.RawResponsePretty);
			};

			dto.OnFailure += (sender, e) => 
			{                                                             
				if (e.Exception != null)
				{
					Console.WriteLine("OnFailure Exception > {0}", e.Exception.Message);
				}

				if (e.ErrorDescription.HasVisibleCharacters())
				{
					Console.WriteLine("OnFailure Error > {0}", e.ErrorDescription);
				}
			};

			dto.Send();
		}

		/// <summary>
		/// The only Get method besides GetRows that sends more than one parameter, here RowId
		/// together with ClubName.
		/// </summary>
		public static void GetPools ()
		{
			Pool dto = new Pool();
			dto.AddRequestParameter("RowId", "8020100");
			dto.AddRequestParameter("ClubName", "0");

			dto.OnComplete += (sender, e) => 
			{
				Console.WriteLine("OnComplete");

				Console.WriteLine(dto.RawResponsePretty);
			};

			dto.OnFailure += (sender, e) => 
			{                                                             
				if (e.Exception != null)
				{
					Console.WriteLine("OnFailure Exception > {0}", e.Exception.Message);
				}

				if (e.ErrorDescription.HasVisibleCharacters())
				{
					Console.WriteLine("OnFailure Error > {0}", e.ErrorDescription);
				}
			};

			dto.Fetch();
		}

		/// <summary>
		/// Requests PoolInfo for the PoolId also used by GetMatchProgram and GetPosition.
		/// </summary>
		public static void GetPoolInfo ()
		{
			PoolInfo dto = new PoolInfo();
			dto.AddRequestParameter("PoolId", "4152");

			dto.OnComplete += (sender, e) => 
			{
				Console.WriteLine("OnComplete");

				Console.WriteLine(dto.RawResponsePretty);
			};

			dto.OnFailure += (sender, e) => 
			{                                                             
				if (e.Exception != null)
				{
					Console.WriteLine("OnFailure Exception > {0}", e.Exception.Message);
				}

				if (e.ErrorDescription.HasVisibleCharacters())
				{
					Console.WriteLine("OnFailure Error > {0}", e.ErrorDescription);
				}
			};

			dto.Fetch();
		}

		/// <summary>
		/// Same PoolId as GetPoolInfo, sent to the Position DTO.
		/// </summary>
		public static void GetPosition ()
		{
			Position dto = new Position();
			dto.AddRequestParameter("PoolId", "4152");

			dto.OnComplete += (sender, e) => 
			{
				Console.WriteLine("OnComplete");

				Console.WriteLine(dto.RawResponsePretty);
			};

			dto.OnFailure += (sender, e) => 
			{                                                             
				if (e.Exception != null)
				{
					Console.WriteLine("OnFailure Exception > {0}", e.Exception.Message);
				}

				if (e.ErrorDescription.HasVisibleCharacters())
				{
					Console.WriteLine("OnFailure Error > {0}", e.ErrorDescription);
				}
			};

			dto.Fetch();
		}

		/// <summary>
		/// Sends four parameters, more than any other Get method, with DivisionId and ClubName set
		/// to "0".
		/// </summary>
		public static void GetRows ()
		{
			Row dto = new Row();
			dto.AddRequestParameter("UnionId", "1");
			dto.AddRequestParameter("DivisionId", "0");
			dto.AddRequestParameter("GenderId", "2");
			dto.AddRequestParameter("ClubName", "0");

			dto.OnComplete += (sender, e) => 
			{
				Console.WriteLine("OnComplete");

				Console.WriteLine(dto.RawResponsePretty);
			};

			dto.OnFailure += (sender, e) => 
			{                                                             
				if (e.Exception != null)
				{
					Console.WriteLine("OnFailure Exception > {0}", e.Exception.Message);
				}

				if (e.ErrorDescription.HasVisibleCharacters())
				{
					Console.WriteLine("OnFailure Error > {0}", e.ErrorDescription);
				}
			};

			dto.Fetch();
		}

		/// <summary>
		/// Uses the ClubId value shared with the other club methods but ends with FetchByClub
		/// rather than Fetch.
		/// </summary>
		public static void GetStadiumsByClub ()
		{
			Stadium dto = new Stadium();
			dto.AddRequestParameter("ClubId", "15741");

			dto.OnComplete += (sender, e) => 
			{
				Console.WriteLine("OnComplete");

				Console.WriteLine(dto.RawResponsePretty);
			};

			dto.OnFailure += (sender, e) => 
			{                                                             
				if (e.Exception != null)
				{
					Console.WriteLine("OnFailure Exception > {0}", e.Exception.Message);
				}

				if (e.ErrorDescription.HasVisibleCharacters())
				{
					Console.WriteLine("OnFailure Error > {0}", e.ErrorDescription);
				}
			};

			// FetchByClub matches the ClubId key added above.
			dto.FetchByClub();

		}

		/// <summary>
		/// Requests team contacts by TeamId, using the same value as GetTeamInfo and
		/// GetMatchProgramTeam.
		/// </summary>
		public static void GetTeamContacts ()
		{
			TeamContacts dto = new TeamContacts();
			dto.AddRequestParameter("TeamId", "4152");

			dto.OnComplete += (sender, e) => 
			{
				Console.WriteLine("OnComplete");

				Console.WriteLine(dto.RawResponsePretty);
			};

			dto.OnFailure += (sender, e) => 
			{                                                             
				if (e.Exception != null)
				{
					Console.WriteLine("OnFailure Exception > {0}", e.Exception.Message);
				}

				if (e.ErrorDescription.HasVisibleCharacters())
				{
					Console.WriteLine("OnFailure Error > {0}", e.ErrorDescription);
				}
			};

			dto.Fetch();
		}

		/// <summary>
		/// Same TeamId as GetTeamContacts, sent to TeamInfo.
		/// </summary>
		public static void GetTeamInfo ()
		{
			TeamInfo dto = new TeamInfo();
			dto.AddRequestParameter("TeamId", "4152");

			dto.OnComplete += (sender, e) => 
			{
				Console.WriteLine("OnComplete");

				// Prints RawResponse rather than RawResponsePretty, so this output is the response
				// as received instead of the formatted form the other methods print.
				Console.WriteLine(dto.RawResponse);
			};

			dto.OnFailure += (sender, e) => 
			{                                                             
				if (e.Exception != null)
				{
					Console.WriteLine("OnFailure Exception > {0}", e.Exception.Message);
				}

				if (e.ErrorDescription.HasVisibleCharacters())
				{
					Console.WriteLine("OnFailure Error > {0}", e.ErrorDescription);
				}
			};

			// Last driver; like the others it returns right after starting the request, and its
			// output comes only from the handlers.
			dto.Fetch();
		}
	}
}
