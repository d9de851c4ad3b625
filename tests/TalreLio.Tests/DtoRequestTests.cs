using System.Net;
using TalreLio.DAL.WebService;
using TalreLio.DAL.WebService.AppService.DTO;
using Xunit;

namespace TalreLio.Tests
{
    /// <summary>
    /// DTO requests against a loopback HttpListener that APP_SERVICE_URL points at. Tests that set
    /// APP_SERVICE_URL share this collection so they do not run in parallel.
    /// </summary>
    [Collection("APP_SERVICE_URL")]
    public class DtoRequestTests : LoopbackService
    {
        string rawUrl, authorization, reply;
        int status = 200;

        protected override string Answer(HttpListenerContext ctx)
        {
            rawUrl = ctx.Request.RawUrl;
            authorization = ctx.Request.Headers["Authorization"];
            ctx.Response.StatusCode = status;
            return reply;
        }

        static (bool completed, DtoEventArgs args) Run(BaseDTO dto, Action start)
        {
            var done = new TaskCompletionSource<(bool, DtoEventArgs)>();
            dto.OnComplete += (s, e) => done.TrySetResult((true, e));
            dto.OnFailure += (s, e) => done.TrySetResult((false, e));
            start();
            Assert.True(done.Task.Wait(10000), "no event");
            return done.Task.Result;
        }

        [Fact]
        public void Fetch_SendsParametersAsPathSegments_AndParsesTheReply()
        {
            reply = "<ArrayOfPool xmlns=\"http://schemas.example/AppService\"><Pool><ID>7</ID><Name>Pulje 1</Name><ShowScore>true</ShowScore></Pool>"
                + "<Pool><ID>8</ID><Name>Pulje 2</Name><ShowScore>false</ShowScore></Pool></ArrayOfPool>";
            var dto = new Pool();
            dto.AddRequestParameter("RowId", "8020100");
            dto.AddRequestParameter("ClubName", "0");

            var (completed, _) = Run(dto, dto.Fetch);

            Assert.True(completed);
            Assert.Equal("/appservice/GetPools/8020100/0/xml", rawUrl);
            Assert.Equal(Config.GetAuthorizationHeader().Value, authorization);
            Assert.Equal(new[] { "7:Pulje 1", "8:Pulje 2" }, dto.Output.Select(p => p.ID + ":" + p.Name));
        }

        [Fact]
        public void ClubContact_ReadsTheTeamContactFieldsAndTheDivision()
        {
            reply = "<ArrayOfClubContact><ClubContact><AssignmentId>3</AssignmentId><AssignmentName>Træner</AssignmentName><PersonEmail>a@b.dk</PersonEmail>"
                + "<PersonLastname>Hansen</PersonLastname><PersonMobile>20</PersonMobile><PersonName>Ida</PersonName><PersonPhone>30</PersonPhone>"
                + "<PersonWorkEmail/><PersonWorkMobile/><PersonWorkPhone/><Division>Senior</Division><DivisionId>4</DivisionId></ClubContact></ArrayOfClubContact>";
            var dto = new ClubContact();
            dto.AddRequestParameter("ClubId", "15741");

            var (completed, _) = Run(dto, dto.Fetch);

            Assert.True(completed);
            Assert.Equal("/appservice/GetClubContact/15741/xml", rawUrl);
            var contact = Assert.Single(dto.Output);
            Assert.Equal(("Træner", "Ida", "Senior", 4), (contact.AssignmentName, contact.PersonName, contact.Division, contact.DivisionId));
        }

        [Fact]
        public void ServerError_RaisesOnFailure_AndAPostGivesNull()
        {
            status = 500;
            reply = "boom";
            var dto = new Club();
            dto.AddRequestParameter("Name", "QWFyaHVz");

            var (completed, args) = Run(dto, dto.Search);

            Assert.False(completed);
            Assert.Equal("/appservice/SearchClub/QWFyaHVz/xml", rawUrl);
            Assert.StartsWith("500", args.ErrorDescription);
            Assert.Null(dto.Output);

            // A POST that fails gives null, as a GET does, not the exception's message as if the server had said it.
            var payload = new PostPayload();
            payload.AddItem("User", 9);
            Assert.Null(new ServiceProxy<string>("GetBanner") { Format = Global.DataFormat.Json }.Post(payload, 10).Result);
        }
    }
}
