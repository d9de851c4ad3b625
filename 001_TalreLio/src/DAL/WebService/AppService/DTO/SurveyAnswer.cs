using System;
using System.Collections.Generic;
using System.Xml.Linq;
using TalreLio.Utils;

namespace TalreLio.DAL.WebService.AppService.DTO
{
    /// <summary>
    /// Holds one answer row and also sends a batch of rows through InsertAnswers.
    /// </summary>
    public class SurveyAnswer : BaseDTO
    {
        public string ID { get; set; }
        public string PersonId { get; set; }
        public string AnswerId { get; set; }
        public string QuestionId { get; set; }
        public int Output { get; private set; }
        public string TextAnswer { get; set; }

        public SurveyAnswer()
        {
            IsTest = Global.Instance.AppVersion.IsDeveloper;
        }

        /// <summary>
        /// All answers go in one POST, and the integer reply lands in Output. A null list throws
        /// before any request is made.
        /// </summary>
        public void InsertAnswers(List<SurveyAnswer> answers, string surveyInvitationId)
        {
            serviceMethod = "InsertSurveyAnswers";
            outputType = Request.RequestOutputType.Int;

            ///notice: since we are using a list we had to face the fact that we have to use a node as the root of the
            ///nested xml. Therefore we use like a "list of list" in the post payload. Which means there is an extra
            ///node around AddSurveyAnswer in the xsd.
            ///See : AppService_IIS - SurveyAnswer.svc
            PostPayload payload = new PostPayload();

            foreach (SurveyAnswer answer in answers)
            {
                PostPayload answerPayload = new PostPayload();

                // Empty AnswerId, TextAnswer or QuestionId values are left out of the element.
                // PersonId is always sent.
                if(answer.AnswerId.HasCharacters())
                    answerPayload.AddItem("AnswerId", answer.AnswerId);
                answerPayload.AddItem("PersonId", answer.PersonId);
                if(answer.TextAnswer.HasCharacters())
                    answerPayload.AddItem("TextAnswer", answer.TextAnswer);
                if (answer.QuestionId.HasCharacters())
                    answerPayload.AddItem("QuestionId", answer.QuestionId);

                // Each answer becomes its own nested SurveyAnswer item inside the outer payload.
                payload.AddItem("SurveyAnswer", answerPayload.ToNestedXml(true));
            }

            // The invitation id sits beside the answers, not inside each one.
            payload.AddItem("SurveyInvitationId", surveyInvitationId);
            string xmlPostPayload = payload.ToXml(PostPayload.XmlEncoding.UTF_8);
            // The full payload, including person ids, is written to the console.
            Console.WriteLine("POST PAYLOAD: {0}{1}", Environment.NewLine, xmlPostPayload);
            RunPostRequest(xmlPostPayload,
                delegate(string serviceResponse)
                {
                    ParseIntResultResponse(serviceResponse);
                },
                (ex, description) => RaiseOnFailure(ex, description));
        }

        private void ParseIntResultResponse(string serviceResponse)
        {
            try
            {
                base.ParseXml(serviceResponse);

                xdoc = System.Xml.Linq.XDocument.Parse(serviceResponse);

                var result = xdoc.Root
                    .StripNameSpaces();
                Output = int.Parse(result.Value);

                RaiseOnComplete();
            }
            catch (Exception ex)
            {
                RaiseOnFailure(ex, "Parsing error");
            }
        }
    }
}
