/*
 * Holds the state for filling in one team's team card for a match: the chosen match, the side the
 * user acts for, the team card id, its players, officials, and the player and responsible search
 * results. After Match (and SelectedSide, when the user administers both teams) is set,
 * UpdateTeamCardSettings must run to copy the side-specific ClubID, TeamID and TeamCardID, which
 * most later web-service calls read. Each service method creates a DTO, attaches OnComplete and
 * OnFailure handlers, then sends the request. The completion handlers update shared properties
 * such as TeamCardID, TeamCardPlayers and IsDirty, and often reload the players before calling the
 * caller's callback. ClearTeamCardSettings and ClearOpenTeamCardMatches reset that state between
 * matches.
 */
namespace TalreLio.ViewModel
{
    using TalreLio.DAL.SQLite.Entity;
    using TalreLio.DAL.WebService;
    using TalreLio.DAL.WebService.AppService.DTO;
    using TalreLio.DAL.WebService.AppService.DTO.Enums;
    using TalreLio.Messaging.Messages;
    using TalreLio.Utils;
    using TalreLio.ViewModel.Base;
    using AlreTor.BLL.RxUI;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reactive.Linq;
    using System.Threading;
    using System.Threading.Tasks;

    public class TeamCardViewModel : BaseReactiveViewModel
    {
		#region Constructors and static fields

		/// <summary>
		/// The person and user ids are read once here. UpdateTeamCardResponsible,
		/// SetTeamCardFromPrevious and the official calls use these stored values, while other
		/// calls read UserAccount.GetUserId() again at call time. The search parameters start with
		/// a blank name and address and gender -1. The "team", "person" and "passportActivated"
		/// keys only exist after the first SearchResponsible call, so code reading the dictionary
		/// must not assume them before then.
		/// </summary>
		public TeamCardViewModel()
        {
            PersonID = UserAccount.GetPersonId();
            UserID = UserAccount.GetUserId();
            this.ResponsibleSearchParameters = new Dictionary<string, object>();
            this.ResponsibleSearchParameters["name"] = "";
            this.ResponsibleSearchParameters["gender"] = -1;
            this.ResponsibleSearchParameters["address"] = "";
        } 

        #endregion

        #region Properties (Including access for the View and related methods)

        /// <summary>
        /// Filled by GetMatches with my true; ClubOpenTeamCardMatches is filled with my false. Both
        /// stay null until loaded and again after ClearOpenTeamCardMatches.
        /// </summary>
        public List<TeamCardMatchDTO> MyOpenTeamCardMatches { get; private set; }
        public List<TeamCardMatchDTO> ClubOpenTeamCardMatches { get; private set; }
        public List<SquadDTO> Squads { get; private set; }

        /// <summary>
        /// Must be set before calling any request method here, because most of them read Match.Id
        /// without a null check. UpdateTeamCardSettings reads its home and away fields to choose
        /// the side.
        /// </summary>
        public TeamCardMatchDTO Match { get; set; }

        public List<TeamCardPlayerDTO> TeamCardPlayers { get; private set; }

        public List<PlayerDTO> SearchResult { get; private set; }

        /// <summary>
        /// Only consulted by UpdateTeamCardSettings, and only when Match marks the user as team
        /// card holder for both home and away.
        /// </summary>
        public TeamCardViewModel.TeamSide SelectedSide { get; set; }

        /// <summary>
        /// Set to true after a successful responsible update or player change. InsertTeamCardPlayer
        /// sets it true even when the server rejects the insert. Only the completion of GetMatches
        /// sets it back to false.
        /// </summary>
        public bool IsDirty { get; private set; }

        public TeamCardResponsibleDTO Responsibles { get; private set; }
        public List<ResponsibleDTO> ResponsibleSearchResult { get; set; }
        /// <summary>
        /// Records the values of the last SearchResponsible request; they are written before the
        /// request is sent, so they hold even when that search fails.
        /// </summary>
        public Dictionary<string, object> ResponsibleSearchParameters { get; set; }

        public int ClubID { get; set; }
        /// <summary>
        /// Assigned by UpdateTeamCardSettings from Match.HomeTeamId or Match.AwayTeamId.
        /// </summary>
        public int TeamID { get; set; }  //Either home or aweay, depending on who is the correct user
        /// <summary>
        /// A value of 0 means no team card row exists yet. Several completions overwrite it with
        /// the id returned by the server: UpdateTeamCardResponsible, SetTeamCardFromPrevious,
        /// InsertTeamCardPlayer and InsertOfficial. Later calls then use the new id.
        /// </summary>
        public int TeamCardID { get; set; }
        /// <summary>
        /// A value above 0 makes HasPreviousTeamCard and CanCopyPreviousTeamCard report true.
        /// ClearTeamCardSettings leaves it unchanged.
        /// </summary>
        public int PreviousTeamCardID { get; set; }
        public int PersonID { get; set; }
        public int UserID { get; set; }
        /// <summary>
        /// UpdateTeamCardSettings sets IsHome and IsAway as a pair. Both are false after
        /// ClearTeamCardSettings. The opponent properties treat IsHome false as "the opponent is
        /// home", so with both flags false they return the home team's values.
        /// </summary>
        public bool IsHome { get; private set; }
        public bool IsAway { get; private set; }

        /// <summary>
        /// Loaded from Match by UpdateTeamCardSettings. ConfirmLegelIlleaglTeam changes it only
        /// after the server call completes.
        /// </summary>
        public bool HasIllegalTeam { get; private set; }


        /// <summary>
        /// Returns the players of the side opposite to IsHome, or null when no match is selected.
        /// </summary>
        public List<TeamCardPlayerDTO> OpponentTeamCardPlayers
        {
            get
            {
                if (Match == null)
                {
                    return null;
                }

                return IsHome ? Match.AwayTeamPlayers : Match.HomeTeamPlayers;
            }
        }

        /// <summary>
        /// Returns 0 when the opponent list is null or empty.
        /// </summary>
        public int OpponentTeamCardPlayersCount
        {
            get
            {
                List<TeamCardPlayerDTO> otcps = OpponentTeamCardPlayers;
                return otcps.NotNullAndAny() ? otcps.Count : 0;
            }
        }

        /// <summary>
        /// Returns 0 without a match. GetTeamCardResponsible uses it when isEdit is false.
        /// </summary>
        public int OpponentTeamCardID
        {
            get 
            {
                if (Match == null)
                {
                    return 0;
                }

                return IsHome ? Match.AwayTeamCardId : Match.HomeTeamCardId;
            }
        }

        public int OpponentTeamId
        {
            get
            {
                if (Match == null)
                {
                    return 0;
                }

                return IsHome ? Match.AwayTeamId.ToInt() : Match.HomeTeamId.ToInt();
            }
        }

        /// <summary>
        /// Reads only the responsible flag of the user's current side. With IsHome and IsAway both
        /// false, short-circuiting means Match is never touched and the result is false.
        /// </summary>
        public bool HasTeamCardResponsible
        {
            get
            { 
                return (IsHome && Match.HomeTeamcardResponsible) || (IsAway && Match.AwayTeamcardResponsible);
            }
        }

        /// <summary>
        /// The my argument is passed to the server and also decides which of the two lists receives
        /// the result. The other list is left untouched.
        /// </summary>
        public void GetMatches(bool my, Action completeAction, Action<Exception, string> failureAction)
        {
            var dto = new TeamCardMatchDTO();
            dto.OnComplete += (a, b) =>
            {
                foreach (var d in dto.ListOutput)
                {
                    // Builds the "Home - Away" caption from the DTO's own name selectors.
                    d.DisplayText1 = string.Format("{0} - {1}", d.SelectHomeTeamName(), d.SelectAwayTeamName());
                    // The time is appended as ", time" only when it has non-whitespace content;
                    // otherwise the caption is just the long date.
                    d.DisplayText2 = DateHelper.GetLongDateString(d.Date);
                    if (!d.Time.IsNullEmptyOrWhiteSpace())
                    {
                        d.DisplayText2 += string.Format(", {0}", d.Time);
                    }
                    d.DisplayScoreText = d.GetMatchResult();
                }

                if (my)
                {
                    MyOpenTeamCardMatches = dto.ListOutput;
                }
                else
                {
                    ClubOpenTeamCardMatches = dto.ListOutput;
                }
                
                // A fresh load means the displayed list matches the server again, so the dirty
                // mark is cleared before the callback runs.
                IsDirty = false;
                completeAction();
            };

            // The exception and the error description are forwarded unchanged; either may be the
            // only source of detail.
            dto.OnFailure += (sender, e) => failureAction(e.Exception, e.ErrorDescription);
            
            // Uses the user id current at call time, not the UserID stored by the constructor.
            dto.GetOpenTeamCard(UserAccount.GetUserId(), my);
        }


        /// <summary>
        /// Sends the current team card, person, user, match and team ids. On completion the
        /// returned Value is stored as TeamCardID unconditionally, unlike SetTeamCardFromPrevious,
        /// which keeps its id unless the result is a success with a positive value.
        /// </summary>
        public void UpdateTeamCardResponsible(Action<DBReturnDTO> completeAction, Action<Exception, string> failureAction)
        {
            var dto = new TeamCardMatchDTO();
            dto.OnComplete += (a, b) =>
            {
                IsDirty = true;
                TeamCardID = dto.DBReturnOutput.Value;
                completeAction(dto.DBReturnOutput);
            };

            dto.OnFailure += (sender, e) => failureAction(e.Exception, e.ErrorDescription);
            // Requires Match to be set.
            dto.UpdateTeamCardResponsible(TeamCardID, PersonID, UserID, Match.Id, TeamID);

        }

        /// <summary>
        /// Replaces Squads with the server list for the current user, then calls completeAction.
        /// </summary>
        public void GetSquads(Action completeAction, Action<Exception, string> failureAction)
        {
            var dto = new SquadDTO();
            dto.OnComplete += (a, b) =>
            {
                Squads = dto.ListOutput;
                completeAction();
            };

            dto.OnFailure += (sender, e) => failureAction(e.Exception, e.ErrorDescription);
            dto.GetSquads(UserAccount.GetUserId());
        }

        /// <summary>
        /// Waits delayMS (default 1000 ms) before checking, so the answer reflects the state after
        /// the delay. It returns true when a match is selected and a previous team card id is
        /// known. On Android it also publishes a confirmation message through the messenger hub; on
        /// other platforms only the bool is returned.
        /// </summary>
        public async Task<bool> HasPreviousTeamCard(int delayMS = 1000)
        {
            await Task.Delay(delayMS);
            if (Match != null && this.PreviousTeamCardID > 0)
            {
				//The view when loaded are not yet hooked into the message hub. As this view-model
				// is created and sent by magic, there is no point of reference for the message hub when
				// creating this view-model, no way to hook into the specific view. The hookup must happen here
				//This must be initiated here, as the only point where the view exists (PersonsView) and the message hub
				// locates the correct message-function
				if (Global.Instance.AppPlatform == Pages.Android)
				{
					Global.Instance.MessengerHub.Publish(new ActionMessage(this, ActionMessage.ActionEvent.TeamCardSetFromPreviousConfirm));
				}
                            
                return true;
            }

            return false;
        }

        /// <summary>
        /// Same as HasPreviousTeamCard, but it also requires that the current card has no players.
        /// For example, with PreviousTeamCardID 42 and no players the result is true; with one
        /// player on the card it is false.
        /// </summary>
        public async Task<bool> CanCopyPreviousTeamCard(int delayMS = 1000)
        {
            await Task.Delay(delayMS);
            if (Match != null && this.TeamCardPlayers.NullOrEmpty() && this.PreviousTeamCardID > 0)
            {
				//The view when loaded are not yet hooked into the message hub. As this view-model
				// is created and sent by magic, there is no point of reference for the message hub when
				// creating this view-model, no way to hook into the specific view. The hookup must happen here
				//This must be initiated here, as the only point where the view exists (PersonsView) and the message hub
				// locates the correct message-function
				if (Global.Instance.AppPlatform == Pages.Android)
				{
					Global.Instance.MessengerHub.Publish(new ActionMessage(this, ActionMessage.ActionEvent.TeamCardSetFromPreviousConfirm));
				}

                return true;
            }

            return false;
        }

        //http://blogs.msdn.com/b/pfxteam/archive/2012/07/17/mapping-aapm-patterns-to-aaoe-patterns.aspx
        public async Task<Tuple<bool, string>> SetTeamCardFromPreviousAsync(int previousTeamCardId)
        {

            //we surely need to refactor this, but we actually need the int and string to denote the server
            // response for this to pass along to the return from the method call after the update
            // have completed. We can possibly do something else that allows this call to exit with a boolean,
            // but then the server response is lost?
            string msg = "";
            // The request is started on a thread-pool thread, which then blocks there until one of
            // the callbacks sets result.
            bool b = await Task.Run(() =>
            {
                bool? result = null;
                this.SetTeamCardFromPrevious(previousTeamCardId, dbReturn =>
                {
                    msg = dbReturn.Message;
                    result = true;
                }, (ex, err) =>
                {
                    // The failure text prefers the non-blank error description, then the exception
                    // message; if both are missing, msg stays empty.
                    if (!err.IsNullEmptyOrWhiteSpace())
                    {
                        msg = err;
                    }
                    else if (ex != null)
                    {
                        msg = ex.Message;
                    }
                    result = false;
                });
                
                // Polls every 5 ms. It only ends once a callback has assigned result.
                while (result == null)
                {
                    Thread.Sleep(5);
                }
                
                return (bool)result;
            });

            // msg was captured by the callbacks and is complete once the polling loop has exited.
            return new Tuple<bool, string>(b, msg);
        }
        
        /// <summary>
        /// Asks the server to fill the current card from the previous one; TeamCardID may still be
        /// 0 at this point. On completion it adopts the returned id and reloads the players for
        /// that id. It then reports the copy's DBReturnOutput, not the reload's result. A failure
        /// of the reload goes to failureAction.
        /// </summary>
        public void SetTeamCardFromPrevious(int previousTeamCardId, Action<DBReturnDTO> completeAction, Action<Exception, string> failureAction)
        {
            var dto = new TeamCardDTO();
            dto.OnComplete += (a, b) =>
            {
                Console.WriteLine("GetTeamCardPlayers response:{0}{1}", dto.RawResponsePretty, Environment.NewLine);
                // The id must be updated before GetTeamCardPlayers runs, because the reload reads
                // TeamCardID. Otherwise a newly created card would be reloaded under the old id.
                if (dto.DBReturnOutput.IsSuccess && dto.DBReturnOutput.Value > 0)
                {
                    TeamCardID = dto.DBReturnOutput.Value;
                }

                GetTeamCardPlayers(nullResult => //strange but i think I need to satisfy the signature as in this case the nullResult will be null
                {
                    completeAction(dto.DBReturnOutput);
                }, (ex, err) =>
                {
                    failureAction(ex, err);   
                });
            };

            dto.OnFailure += (sender, e) => failureAction(e.Exception, e.ErrorDescription);

            // Requires Match to be set.
            dto.SetFromPrevious(TeamCardID, previousTeamCardId, UserID, Match.Id, TeamID);
        }
        
        /// <summary>
        /// Replaces TeamCardPlayers with the server list for the current TeamCardID. The completion
        /// always receives null, so every mutation method that chains into this reload hands its
        /// caller null on success. A non-null DBReturnDTO reaches the caller only when the server
        /// returned Value &lt;= 0.
        /// </summary>
        public void GetTeamCardPlayers(Action<DBReturnDTO<List<int>>> completeAction, Action<Exception, string> failureAction)
        {
            var dto = new TeamCardPlayerDTO();
            dto.OnComplete += (a, b) =>
            {
                Console.WriteLine("GetTeamCardPlayers response:{0}{1}", dto.RawResponsePretty, Environment.NewLine);
                TeamCardPlayers = dto.ListOutput;
                completeAction(null);
            };

            dto.OnFailure += (sender, e) => failureAction(e.Exception, e.ErrorDescription);
            dto.GetPlayers(TeamCardID);
        }

        /// <summary>
        /// Adds a registered player to the card. When Value &gt; 0 and Data holds exactly two ids,
        /// it adopts Data[0] as TeamCardID if it is positive and stamps Data[1] on the matching
        /// search entry. For example, Data [57, 903] gives TeamCardID 57 and sets that player's
        /// TeamCardPlayerID to 903. It then reloads the players. A Value &lt;= 0 is passed straight
        /// back without a reload.
        /// </summary>
        public void InsertTeamCardPlayer(int teamId, int playerId, int number, bool hasDispensation, Action<DBReturnDTO<List<int>>> completeAction, Action<Exception, string> failureAction)
        {
            var dto = new TeamCardPlayerDTO();
            dto.OnComplete += (a, b) =>
            {
                //Value is the primary key of the newly inserted record, the TeamCard id. 
                // Data is a list of the same primary key,together with the TeamCardPLayer id.
                // So Data[0] is the TeamCard id. If TeamCardID == 0 then this is the first player 
                // to be added, and he created the TeamCard row by magic. The TeamCardID is then updates
                // wherevever needed, for all subsequent operations (add player, update player, delete player).
                Console.WriteLine(dto.RawResponsePretty);
                // Set before Value is checked, so a rejected insert also marks the view-model
                // dirty.
                this.IsDirty = true;
                if (dto.DBReturnOutput.Value > 0)
                {
                    if ((dto.DBReturnOutput.Data != null))
                    {
                        try
                        {
                            if ((dto.DBReturnOutput.Data.Count == 2))
                            {
                                int dbTeamCardId = dto.DBReturnOutput.Data[0];
                                if ((dbTeamCardId > 0))
                                {
                                    //update the view-model
                                    this.TeamCardID = dbTeamCardId;
                                }

                                int tcpId = dto.DBReturnOutput.Data[1];
                                // If SearchResult is null or holds the player more than once, the
                                // exception is caught below and only logged. The reload after the
                                // block still runs.
                                PlayerDTO invitedPerson = this.SearchResult.SingleOrDefault(p => p.Id == playerId);
                                if (invitedPerson != null)
                                {
                                    //find this registration and update its id, so that it is not available for the next team card
                                    invitedPerson.TeamCardPlayerID = tcpId;
                                }
                            }
                            else
                            {
                                this.GetTeamCardPlayers(completeAction, failureAction);
                            }
                        }
                        catch (Exception ex)
                        {
                                Console.WriteLine(ex.Message);
                        }
                    }
                    this.GetTeamCardPlayers(completeAction, failureAction);

                }
                else
                {
                    //user messages from the db are picked up in the view, as the xam frameworks handles the alerts
                    completeAction(dto.DBReturnOutput);
                }
            };

            dto.OnFailure += (sender, e) =>
            {
                Console.WriteLine(dto.RawResponsePretty);
                failureAction(e.Exception, e.ErrorDescription);
            };
            
            // TeamCardID may be 0 here, as described in the completion comment above.
            dto.Insert(TeamCardID, this.Match.Id, teamId, playerId, number, hasDispensation, UserAccount.GetUserId());
        }

        /// <summary>
        /// Toggles the illegal-team mark: the target value is the negation of the current
        /// HasIllegalTeam. It is only allowed while Match.IsBeforeMatchTime holds. One of two
        /// confirmation texts is chosen by the direction of the change, and the request is only
        /// sent after a positive answer.
        /// </summary>
        public async Task ConfirmLegelIlleaglTeam()
        {
            bool illegalTeam = !this.HasIllegalTeam;
            if (this.Match.IsBeforeMatchTime)
            {
                var a = await RxInteraction.Command.AwaitConfirmationDialog(illegalTeam
                    ? "Markeringen \"Anmeldt ulovligt hold\" bliver sat. Er du sikker?"
                    : "Markeringen \"Anmeldt ulovligt hold\" bliver fjernet. Er du sikker?"
                    , RxInteraction.Command.YesOption()
                    , RxInteraction.Command.NoOption());

                if (a.IsPositive())
                {                    
                    var dto = new TeamCardDTO();
                    IDisposable subscription = null;
                    // OnComplete and OnFailure are merged into one subscription and observed on
                    // the synchronization context current after the dialog await. The handler
                    // disposes the subscription after the first event, so only one result is
                    // handled per request.
                    subscription = Observable.FromEventPattern<DtoEventArgs>(dto, "OnComplete").Merge(Observable.FromEventPattern<DtoEventArgs>(dto, "OnFailure")).ObserveOn(SynchronizationContext.Current).Subscribe(result =>
                    {
                        // IsBusy is cleared for both outcomes.
                        IsBusy = false;
                        switch (result.EventArgs.EventName)
                        {
                            case "OnComplete":
                                // HasIllegalTeam changes only here, after the server completes; on
                                // failure the local mark keeps its old value.
                                this.HasIllegalTeam = illegalTeam;
                                RxInteraction.Command.ShowAlertDialog(dto.DBReturnOutput.Message);
                                break;
                            case "OnFailure":
                                RxInteraction.Command.ShowAlertDialog(TXT.Get("updateMatch_error"));
                                break;
                        }
                        subscription.Dispose();
                    });

                    // The request is sent only after the subscription exists, so the handler is
                    // already in place when either event is raised.
                    dto.SetLegalIllegal(TeamCardID, Match.Id, TeamID, UserAccount.GetUserId(), illegalTeam);
                }
            }
            else
            {
                // Past the deadline no request is sent; only an alert is shown.
                RxInteraction.Command.ShowAlertDialog("Tidsfristen for at sætte \"Anmeldt ulovligt hold\" er overskredet");
            }
        }
        
        /// <summary>
        /// A Value above 0 marks the card dirty and reloads the players, so the caller receives
        /// null. Otherwise the server's result is handed back without a reload.
        /// </summary>
        public void UpdateTeamCardPlayerAttributes(int teamCardPlayerId, int number, bool isUPlayer, bool hasDispensation, Action<DBReturnDTO<List<int>>> completeAction, Action<Exception, string> failureAction)
        {
            var dto = new TeamCardPlayerDTO();
            dto.OnComplete += (a, b) =>
            {
                Console.WriteLine("UpdateTeamCardPlayerAttributes response:{0}{1}", dto.RawResponsePretty, Environment.NewLine);
                if (dto.DBReturnOutput.Value > 0)
                {
                    this.IsDirty = true;
                    this.GetTeamCardPlayers(completeAction, failureAction);
                }
                else
                {
                    completeAction(dto.DBReturnOutput);
                }
            };

            dto.OnFailure += (sender, e) =>
            {
                Console.WriteLine(dto.RawResponsePretty);
                failureAction(e.Exception, e.ErrorDescription);
            };
            
            dto.UpdatePlayerAttributes(teamCardPlayerId, number, isUPlayer, hasDispensation, UserAccount.GetUserId());
        }
        
        /// <summary>
        /// Adds a player by first name, last name and birth date instead of a player id, and also
        /// passes ClubID. It follows the same pattern as the other mutations: a Value above 0 marks
        /// the card dirty and reloads, otherwise the server result goes back to the caller.
        /// </summary>
        public void InsertFictitiousTeamCardPlayer(int teamId, string firstName, string lastName, DateTime birthDate, Action<DBReturnDTO<List<int>>> completeAction, Action<Exception, string> failureAction)
        {
            var dto = new TeamCardPlayerDTO();
            dto.OnComplete += (a, b) =>
            {
                if (dto.DBReturnOutput.Value > 0)
                {
                    this.IsDirty = true;
                    Console.WriteLine(dto.RawResponsePretty);
                    this.GetTeamCardPlayers(completeAction, failureAction);
                }
                else
                {
                    completeAction(dto.DBReturnOutput);
                }
            };

            dto.OnFailure += (sender, e) => failureAction(e.Exception, e.ErrorDescription);
            dto.InsertFictitious(TeamCardID, Match.Id, teamId, firstName, lastName, birthDate, UserAccount.GetUserId(), ClubID);
        }
        
        /// <summary>
        /// Deletes the player by team card player id. On success it also resets the matching search
        /// entry, then reloads the players.
        /// </summary>
        public void RemoveTeamCardPlayer(int teamCardPlayerId, Action<DBReturnDTO<List<int>>> completeAction, Action<Exception, string> failureAction)
        {
            var dto = new TeamCardPlayerDTO();
            dto.OnComplete += (a, b) =>
            {
                if (dto.DBReturnOutput.Value > 0)
                {
                    this.IsDirty = true;
                    Console.WriteLine(dto.RawResponsePretty);

                    //remove the deleted player from the search result, in case we were searching immediately before this remove operation
                    if (this.SearchResult.NotNullAndAny())
                    {
                        PlayerDTO playerToRemove = this.SearchResult.SingleOrDefault(p => p.TeamCardPlayerID == teamCardPlayerId);
                        if (playerToRemove != null)
                        {
                            // Resetting the id to 0 reverses the stamp set by
                            // InsertTeamCardPlayer, so the player shows as available in the
                            // current search list again.
                            playerToRemove.TeamCardPlayerID = 0;
                        }
                    }
                    this.GetTeamCardPlayers(completeAction, failureAction);
                }
                else
                {
                    completeAction(dto.DBReturnOutput);
                }
            };

            dto.OnFailure += (sender, e) => failureAction(e.Exception, e.ErrorDescription);
            dto.Delete(teamCardPlayerId, UserAccount.GetUserId());
        }
        
        /// <summary>
        /// Sends the search filters together with ClubID, TeamCardID and TeamID. SearchResult is
        /// replaced only when the server returns at least one player; an empty result keeps the
        /// previous list and reports false.
        /// </summary>
        public void SearchPlayers(string playerName, int gender, int squad, int division, string person, int passportActivated, Action<bool> completeAction, Action<Exception, string> failureAction)
        {
            var dto = new PlayerDTO();
            dto.OnComplete += (a, b) =>
            {
                bool result = dto.ListOutput.NotNullAndAny();
                
                if (result)
                {
                    this.SearchResult = dto.ListOutput;
                }

                completeAction(result);
            };

            dto.OnFailure += (sender, e) =>
            {
                failureAction(e.Exception, e.ErrorDescription);
            };
            dto.Search(ClubID, playerName, gender, squad, TeamCardID, TeamID, division, person, passportActivated);
        }

        /// <summary>
        /// Returns true when no match is selected or the user's side already has the responsible
        /// flag. Otherwise it returns false and, on Android, publishes a message asking the view to
        /// confirm taking the responsibility.
        /// </summary>
        public bool GetTeamCardResponsibility()
        {
            if (Match != null && !HasTeamCardResponsible)
            {
                if (Global.Instance.AppPlatform == Pages.Android)
                {
                    Global.Instance.MessengerHub.Publish(new ActionMessage(this, ActionMessage.ActionEvent.TeamCardResponsibilityConfirm));
                }

                return false;    
            }

            return true;
        }

        /// <summary>
        /// Waits delayMS (default 1000 ms), then evaluates GetTeamCardResponsibility.
        /// </summary>
        public async Task<bool> CheckTeamCardResponsibility(int delayMS = 1000)
        {
            await Task.Delay(delayMS);
            return this.GetTeamCardResponsibility();
        }


        /// <summary>
        /// Wraps UpdateTeamCardResponsible the same way SetTeamCardFromPreviousAsync wraps its
        /// call. It polls on a thread-pool thread and returns whether the completion ran, plus the
        /// server message or error text.
        /// </summary>
        public async Task<Tuple<bool, string>> ApplyTeamCardResponsible()
        {

            //we surely need to refactor this, but we actually need the int and string to denote the server
            // response for this to pass along to the return from the method call after the confirmation dialog
            // have completed. We can possibly do something else that allows this call to exit with a boolean,
            // but then the server response is lost?
            string msg = "";
            bool b = await Task.Run(() =>
            {
                bool? result = null;
                this.UpdateTeamCardResponsible(dbReturn =>
                {
                    msg = dbReturn.Message;
                    result = true;
                }, (ex, err) =>
                {
                    if (!err.IsNullEmptyOrWhiteSpace())
                    {
                        msg = err;
                    }
                    else if (ex != null)
                    {
                        msg = ex.Message;
                    }
                    result = false;
                });

                while (result == null)
                {
                    Thread.Sleep(5);
                }

                return (bool)result;
            });
        
            return new Tuple<bool, string>(b, msg);
        }

        /// <summary>
        /// With isEdit true it loads the responsibles of the user's own team and card. Otherwise it
        /// loads the opponent's: for example, with IsHome true that means the away team id and the
        /// away team card id. The whole DTO is kept in Responsibles, and a failure reports no
        /// details.
        /// </summary>
        public void GetTeamCardResponsible(bool isEdit, Action completeAction, Action failureAction)
        {
            var dto = new TeamCardResponsibleDTO();
            dto.OnComplete += (a, b) =>
            {
                this.Responsibles = dto;
                completeAction();
            };
            dto.OnFailure += (a, b) =>
            {
                Console.WriteLine("Failure");
                failureAction();
            };
            
            int TeamId = 0;
            int TeamCardId = 0;

            if (isEdit)
            {
                TeamId = this.TeamID;
                TeamCardId = this.TeamCardID;
            }
            else
            {
                TeamId = this.OpponentTeamId;
                TeamCardId = this.OpponentTeamCardID;
            }

            // isEdit is passed to the server as well as choosing the ids. Match must be set.
            dto.Get(TeamCardId, Match.Id, TeamId, isEdit);
        }

        /// <summary>
        /// Runs the responsible search and, for each result, rebuilds OfficialTypeFlags from None.
        /// A bit is added for every slot of the loaded Responsibles whose id matches the result, so
        /// one person can carry several flags. For example, a person who is both team card
        /// responsible and Official1 gets both bits. Responsibles must be loaded first, because it
        /// is read here without a null check.
        /// </summary>
        public void SearchResponsible(string name, int gender, string address, string team, string person, int passportActivated, Action completeAction, Action failureAction)
        {
            this.ResponsibleSearchParameters["name"] = name;
            this.ResponsibleSearchParameters["gender"] = gender;
            this.ResponsibleSearchParameters["address"] = address;
            this.ResponsibleSearchParameters["team"] = team;
            this.ResponsibleSearchParameters["person"] = person;
            this.ResponsibleSearchParameters["passportActivated"] = passportActivated;
            
            var dto = new ResponsibleDTO();
            dto.OnComplete += (a, b) =>
            {
                Console.WriteLine("Complete");
                this.ResponsibleSearchResult = dto.ListOutput;
                if (this.ResponsibleSearchResult.NotNullAndAny())
                {
                    this.ResponsibleSearchResult.ForEach(r =>
                    {
                        r.OfficialTypeFlags = Global.TeamCardOfficial.None;

                        // An id of 0 or less means the slot is empty, and then no result is
                        // matched against it.
                        if (this.Responsibles.TeamcardResponsibleId > 0 && r.Id == this.Responsibles.TeamcardResponsibleId)
                        {
                            r.OfficialTypeFlags |= Global.TeamCardOfficial.TeamCardResponsible;
                        }

                        if (this.Responsibles.Official1Id > 0 && r.Id == this.Responsibles.Official1Id)
                        {
                            r.OfficialTypeFlags |= Global.TeamCardOfficial.Official1;
                        }

                        if (this.Responsibles.Official2Id > 0 && r.Id == this.Responsibles.Official2Id)
                        {
                            r.OfficialTypeFlags |= Global.TeamCardOfficial.Official2;
                        }
                        
                        if (this.Responsibles.Official3Id > 0 && r.Id == this.Responsibles.Official3Id)
                        {
                            r.OfficialTypeFlags |= Global.TeamCardOfficial.Official3;
                        }
                    });
                }

                completeAction();
            };
            // Failure is logged and reported through failureAction. completeAction is not called in that case.
            dto.OnFailure += (a, b) =>
            {
                Console.WriteLine("Failure");
                failureAction();
            };
            dto.Get(ClubID, name, gender, address, team, person, passportActivated);
        }


        /// <summary>
        /// Adds an official. When no card exists yet (TeamCardID 0), it sends Match.Id and TeamID
        /// so the server can identify the card; otherwise it sends the existing card id. A positive
        /// returned Value is adopted as TeamCardID.
        /// </summary>
        public void InsertOfficial(int number, int targetPersonOrUserId, Action<DBReturnDTO> completeAction, Action failureAction)
        {
            var dto = new OfficialDTO();
            dto.OnComplete += (a, b) =>
            {
                Console.WriteLine("Complete");
                if (dto.DBReturnOutput.Value > 0)
                {
                    TeamCardID = dto.DBReturnOutput.Value;
                }
                completeAction(dto.DBReturnOutput);
            };
            
            dto.OnFailure += (a, b) =>
            {
                Console.WriteLine("Failure");
                failureAction();
            };

            if (TeamCardID == 0)
            {
                dto.Insert(Match.Id, TeamID, targetPersonOrUserId, UserID, number);
            }
            else
            {
                dto.Insert(TeamCardID, targetPersonOrUserId, UserID, number);
            }
        }

        /// <summary>
        /// Removes the official in slot number from the current card. The server result is passed
        /// back whatever its Value, and TeamCardID is not changed.
        /// </summary>
        public void DeleteOfficial(int number, Action<DBReturnDTO> completeAction, Action failureAction)
        {
            var dto = new OfficialDTO();
            dto.OnComplete += (a, b) =>
            {
                Console.WriteLine("Complete");
                completeAction(dto.DBReturnOutput);
            };
            
            dto.OnFailure += (a, b) =>
            {
                Console.WriteLine("Failure");
                failureAction();
            };

            dto.Delete(TeamCardID, number, UserID);
        }

        /// <summary>
        /// Collects the positive shirt numbers of the loaded players, skipping null and 0 and
        /// keeping duplicates. TeamCardPlayers must be loaded first.
        /// </summary>
        public List<int> GetUsedPlayerNumbers()
        {
            List<int> usedNumbers = new List<int>();
            foreach (var player in this.TeamCardPlayers)
            {
                if (player.Number.HasValue)
                {
                    if(player.Number.Value > 0)
                    {
                        usedNumbers.Add(player.Number.Value);
                    }
                }
            }

            return usedNumbers;
        }

        /// <summary>
        /// Lists the numbers 1 to 199 that are not taken, while keeping includeNumber even if it is
        /// taken, so a player's current number stays selectable. For example, with 1 and 5 used and
        /// includeNumber 5, the result is 2 to 199, with 5 included and 1 excluded.
        /// </summary>
        public List<int> GetAvailablePlayerNumbers(int includeNumber)
        {
            List<int> usedNumbers = this.GetUsedPlayerNumbers();
            List<int> numbers = new List<int>();
            for (int i = 1; i < 200; i++)
            {
                if(!usedNumbers.Contains(i) || i == includeNumber)
                {
                    numbers.Add(i);
                }
            }

            return numbers;
        }

        /// <summary>
        /// Same range without an exception: with 1 and 5 used, the result is 2 to 4 and 6 to 199.
        /// </summary>
        public List<int> GetAvailablePlayerNumbers()
        {
            List<int> usedNumbers = this.GetUsedPlayerNumbers();
            List<int> numbers = new List<int>();
            for (int i = 1; i < 200; i++)
            {
                if(!usedNumbers.Contains(i))
                {
                    numbers.Add(i);
                }
            }

            return numbers;
        }

        /// <summary>
        /// Copies one side's players, club, team, card and previous card ids from Match into the
        /// view-model. When the user administers both teams, SelectedSide decides, and Automatic
        /// matches neither branch. Otherwise home wins whenever HomeTeamCard is set. If no branch
        /// matches, the previous values and IsHome/IsAway stay as they were.
        /// </summary>
        public void UpdateTeamCardSettings()
        {
            if(Match.HomeTeamCard && Match.AwayTeamCard) //when admin for both teams - create a match where home player are on home tream
            {
                if (SelectedSide == TeamSide.Home)
                {
                    // TeamCardPlayers becomes the same list object as Match.HomeTeamPlayers until
                    // GetTeamCardPlayers replaces it.
                    this.TeamCardPlayers = Match.HomeTeamPlayers;
                    this.ClubID = Match.HomeClubID.ToInt();
                    this.TeamID = Match.HomeTeamId.ToInt();
                    this.TeamCardID = Match.HomeTeamCardId;
                    this.PreviousTeamCardID = Match.HomePreviousTeamCardId;
                    IsHome = true;
                    IsAway = false;
                }
                else if(SelectedSide == TeamSide.Away)
                {
                    this.TeamCardPlayers = Match.AwayTeamPlayers;
                    this.ClubID = Match.AwayClubID.ToInt();
                    this.TeamID = Match.AwayTeamId.ToInt();
                    this.TeamCardID = Match.AwayTeamCardId;
                    this.PreviousTeamCardID = Match.AwayPreviousTeamCardId;
                    IsHome = false;
                    IsAway = true;
                }
            }
            else 
            {
                if (Match.HomeTeamCard) //we are in to fill in the TC
                {
                    this.TeamCardPlayers = Match.HomeTeamPlayers;
                    this.ClubID = Match.HomeClubID.ToInt();
                    this.TeamID = Match.HomeTeamId.ToInt();
                    this.TeamCardID = Match.HomeTeamCardId;
                    this.PreviousTeamCardID = Match.HomePreviousTeamCardId;
                    IsHome = true;
                    IsAway = false;
                }
                else if (Match.AwayTeamCard) //we are away this match
                {
                    this.TeamCardPlayers = Match.AwayTeamPlayers;
                    this.ClubID = Match.AwayClubID.ToInt();
                    this.TeamID = Match.AwayTeamId.ToInt();
                    this.TeamCardID = Match.AwayTeamCardId;
                    this.PreviousTeamCardID = Match.AwayPreviousTeamCardId;
                    IsHome = false;
                    IsAway = true;
                }
            }
            // Takes the home flag when IsHome, the away flag only when IsAway, and false when
            // neither side is selected.
            HasIllegalTeam = IsHome ? Match.HomeHasIllegalTeam : IsAway && Match.AwayHasIllegalTeam;

        }

        /// <summary>
        /// Clearing in place also empties the list stored in Match when TeamCardPlayers is still
        /// the reference taken in UpdateTeamCardSettings. PreviousTeamCardID, SelectedSide,
        /// HasIllegalTeam and the search results are not reset here.
        /// </summary>
        public void ClearTeamCardSettings()
        {
            if (TeamCardPlayers != null)
            {
                TeamCardPlayers.Clear();
            }

            TeamCardPlayers = null;
            Match = null;
            ClubID = 0;
            TeamID = 0;
            TeamCardID = 0;
            IsHome = false;
            IsAway = false;
            Responsibles = null;
        }

        /// <summary>
        /// The lists are emptied in place before the references are dropped, so any other holder of
        /// the same list objects also sees them empty.
        /// </summary>
        public void ClearOpenTeamCardMatches()
        {
            if (MyOpenTeamCardMatches != null)
            {
                MyOpenTeamCardMatches.Clear();
            }
            MyOpenTeamCardMatches = null;

            if (ClubOpenTeamCardMatches != null)
            {
                ClubOpenTeamCardMatches.Clear();
            }
            ClubOpenTeamCardMatches = null;
        }

        /// <summary>
        /// Maps slots 1 to 3 to the official flags and 4 to the team card responsible flag; any
        /// other number gives None. This is the inverse of GetTeamCardOfficialNumber.
        /// </summary>
        public Global.TeamCardOfficial GetTeamCardOfficialFlag(int number)
        {
            switch (number)
            {
                case 1:
                    return Global.TeamCardOfficial.Official1;
                case 2:
                    return Global.TeamCardOfficial.Official2;
                case 3:
                    return Global.TeamCardOfficial.Official3;
                case 4:
                    return Global.TeamCardOfficial.TeamCardResponsible;
                default:
                    return Global.TeamCardOfficial.None;
            }
        }

        /// <summary>
        /// Only single flags match a case, so a combined value such as Official1 together with
        /// Official2 falls to default and returns 0.
        /// </summary>
        public int GetTeamCardOfficialNumber(Global.TeamCardOfficial flag)
        {
            switch (flag)
            {
                case Global.TeamCardOfficial.Official1:
                    return 1;
                case Global.TeamCardOfficial.Official2:
                    return 2;
                case Global.TeamCardOfficial.Official3:
                    return 3;
                case Global.TeamCardOfficial.TeamCardResponsible:
                    return 4;
                default:
                    return 0;
            }
        }

        #endregion

        #region Public Enumerators

        /// <summary>
        /// HomeTeam and AwayTeam are aliases with the same values as Home and Away. Automatic (0)
        /// is the default for SelectedSide and matches neither branch in UpdateTeamCardSettings.
        /// </summary>
        public enum TeamSide
        {
            Automatic = 0,
            Home = 1,
            Away = 2,
            HomeTeam = Home,
            AwayTeam = Away
        }

        #endregion
    }
}
