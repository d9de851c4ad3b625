using System;

using TalreLio.DAL.WebService;
using TalreLio.DAL.WebService.AppService.DTO;

namespace TalreLio.ViewModel
{
    public class MatchReportModelEventArgs : EventArgs
    {
        public MatchReportModel.MatchCheckResult Result { get; set; }
        public Exception Exception { get; set; }
    }

    /// <summary>
    /// Drives result reporting: check the match number, load the match, then submit the score
    /// (Submit) or a team status code (Notify). A reply value above zero means done and
    /// No_Authorization's value means missing rights.
    /// </summary>
    public class MatchReportModel
    {
        public enum ReportType
        {
            Submit,
            Notify
        }

        public enum MatchCheckResult
        {
            No_Authorization = -1,
            NotOpen = 0,
            Open = 1
        }

        public string DeviceId { get; set; }
        public string PhoneNumber { get; set; }
        public string MatchId { get; set; }
        public int DeviceId2 { get; set; }
        public int FailureStatus { get; set; }
        public int HomeScore { get; set; }
        public int AwayScore { get; set; }
        public bool reportByNUmber { get; set; }
        public bool SourceConfirmed { get; set; }
        public bool isBeach { get; set; }
        public MatchInfoViewModelOLD MatchInfo { get; set; }
        public UpdateMatchResult m { get; set; }
        public ReportType Type { get; set; }

        public event EventHandler<MatchReportModelEventArgs> OnCheckMatchDone;
        public event EventHandler<MatchReportModelEventArgs> OnCheckMatchError;
        public event EventHandler OnMatchInfoReady;
        public event EventHandler OnMatchInfoUnvalible;
        public event EventHandler OnUpdateMatchResultMissingRights;
        public event EventHandler<DBReturnDTO> OnUpdateMatchResultSuccess;
        public event EventHandler<DBReturnDTO> OnUpdateMatchResultFailure;

        /// <summary>
        /// MatchId holds the match number the official typed.
        /// </summary>
        public void CheckMatch()
        {
            MatchCheck dto = new MatchCheck();
            dto.AddRequestParameter("MatchId", MatchId);

            dto.OnComplete += (sender, e) =>
            {
                if (Enum.IsDefined(typeof(MatchCheckResult), dto.Output))
                {
                    OnCheckMatchDone?.Invoke(this, new MatchReportModelEventArgs { Result = (MatchCheckResult)dto.Output });
                }
                else
                {
                    OnCheckMatchError?.Invoke(this, new MatchReportModelEventArgs { Exception = new Exception("Unknown match check result " + dto.Output) });
                }
            };

            dto.OnFailure += (sender, e) =>
            {
                OnCheckMatchError?.Invoke(this, new MatchReportModelEventArgs { Exception = e.Exception ?? new Exception(e.ErrorDescription) });
            };

            dto.Check();
        }

        public void GetMatchInfoByNumber()
        {
            Match dto = new Match("GetMatchByNumber");
            dto.AddRequestParameter("Number", MatchId);

            dto.OnComplete += (sender, e) =>
            {
                MatchInfo = new MatchInfoViewModelOLD(dto.Output.ID) { MatchInfo = dto.Output };
                OnMatchInfoReady?.Invoke(this, EventArgs.Empty);
            };

            dto.OnFailure += (sender, e) =>
            {
                OnMatchInfoUnvalible?.Invoke(this, EventArgs.Empty);
            };

            dto.Fetch();
        }

        /// <summary>
        /// The match is always addressed by the loaded match's ID, also when reported by number.
        /// For a beach Submit the screen has filled m with the set scores.
        /// </summary>
        public void Submit()
        {
            string matchId = MatchInfo.MatchInfo.ID;

            if (Type == ReportType.Submit && isBeach)
            {
                m.MatchId = matchId;
                m.DeviceId = DeviceId;
                m.DeviceId2 = DeviceId2;
                m.PhoneNumber = PhoneNumber;
                Send(m, () => m.Output, () => m.UpdateMatchBeachResult(reportByNUmber));
            }
            else if (Type == ReportType.Submit)
            {
                m = new UpdateMatchResult();
                m.AddRequestParameter("MatchId", matchId);
                m.AddRequestParameter("HomeScore", HomeScore);
                m.AddRequestParameter("AwayScore", AwayScore);
                AddDeviceParameters(m);
                Send(m, () => m.Output, m.Send);
            }
            else
            {
                UpdateMatchFailure dto = new UpdateMatchFailure();
                dto.AddRequestParameter("MatchId", matchId);
                dto.AddRequestParameter("Code", FailureStatus);
                AddDeviceParameters(dto);
                Send(dto, () => dto.Output, dto.Send);
            }
        }

        private void AddDeviceParameters(BaseDTO dto)
        {
            dto.AddRequestParameter("Imei", DeviceId.Replace(":", "-"));
            dto.AddRequestParameter("Phone", PhoneNumber);
            dto.AddRequestParameter("Device", DeviceId2);
        }

        private void Send(BaseDTO dto, Func<int> output, Action send)
        {
            dto.OnComplete += (sender, e) =>
            {
                int value = output();
                if (value > 0)
                {
                    OnUpdateMatchResultSuccess?.Invoke(this, new DBReturnDTO { Value = value, IsSuccess = true });
                }
                else if (value == (int)MatchCheckResult.No_Authorization)
                {
                    OnUpdateMatchResultMissingRights?.Invoke(this, EventArgs.Empty);
                }
                else
                {
                    OnUpdateMatchResultFailure?.Invoke(this, new DBReturnDTO { Value = value });
                }
            };

            dto.OnFailure += (sender, e) =>
            {
                OnUpdateMatchResultFailure?.Invoke(this, e.Exception != null ? DBReturnDTO.FromException(e.Exception) : DBReturnDTO.FromText(e.ErrorDescription));
            };

            send();
        }
    }
}
