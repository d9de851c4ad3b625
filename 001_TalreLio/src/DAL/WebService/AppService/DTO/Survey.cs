/*
 * Models a survey as questions with answer choices, and loads one from the GetSurvey reply into
 * Output, which is a new Survey rather than this instance. ParseXml walks the root's Questions
 * element and each question's Answers element into Question and Answer objects. GetSurveyAnswered
 * sends HasPersonAnsweredSurvey and stores the boolean reply in SurveyAnswered. Both calls report
 * through the inherited OnComplete and OnFailure events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using TalreLio.Utils;


namespace TalreLio.DAL.WebService.AppService.DTO
{
    public class Answer
    {
        public string ID { get; set; }
        public string Text { get; set; }
    }

    public class Question
    {
        public int QuestionType { get; set; }
        public String ID { get; set;}
        public String Text { get; set; }
        public List<Answer> Answers { get; set;}
    }
    
    public class Survey : BaseDTO
    {
        public string ID { get; set; }
        public string Name { get; set; }
        public string Club { get; set; }
        public List<Question> Questions { get; set; }

        public Survey Output { get; private set; }
        public bool SurveyAnswered { get; private set; }

        public Survey()
        {
            IsTest = Global.Instance.AppVersion.IsDeveloper;

            serviceMethod = "GetSurvey";
        }

        #region AppService calls
        protected override void ParseXml(string serviceResponse)
        {
            try
            {
                base.ParseXml(serviceResponse);
                RawResponse = serviceResponse;

                xdoc = System.Xml.Linq.XDocument.Parse(serviceResponse);

                XElement surveyElement = LinqHelper.StripNamespaces(xdoc.Root);

                // Element names are case-sensitive: the survey and its questions use ID, while
                // answers use Id.
                Output = new Survey { 
                    ID = surveyElement.Element("ID").GetString(""),
                    Name = surveyElement.Element("Name").GetString("")
                };

                // If the reply has no Questions element, or a question has no Answers element,
                // Descendants runs on null and throws, and the whole survey fails as a parsing
                // error.
                XElement questionsElement = surveyElement.Element("Questions");
                var questions = questionsElement.Descendants("Question").Select(o => o);
                foreach (var question in questions)
                {
                    // Questions is created only when the first question is seen, so a survey with
                    // none has null Questions. Every question, though, gets a non-null Answers
                    // list even when it is empty.
                    if (Output.Questions == null)
                        Output.Questions = new List<Question>();

                    var tmpQuestion = new Question
                        {
                            ID = question.Element("ID").GetString(""),
                            Text = question.Element("Text").GetString(""),
                            QuestionType = question.Element("QuestionType").GetInt(0)
                        };

                    tmpQuestion.Answers = new List<Answer>();
                    XElement answersElement = question.Element("Answers");
                    var answers = answersElement.Descendants("Answer").Select(o => o);
                    foreach (var answer in answers)
                    {
                        var tmpAnswer = new Answer
                            {
                                ID = answer.Element("Id").GetString(""),
                                Text = answer.Element("Text").GetString("")
                            };

                        tmpQuestion.Answers.Add(tmpAnswer);
                    }

                    Output.Questions.Add(tmpQuestion);
                }

                RaiseOnComplete();
            }
            catch (Exception ex)
            {
                RaiseOnFailure(ex, "Parsing error");
            }
        }

        public void GetSurveyAnswered()
        {
            // Overwrites the GetSurvey name set in the constructor; the request sends the
            // instance's current parameters and headers.
            serviceMethod = "HasPersonAnsweredSurvey";

            Request r = new Request(this.AppServiceUrl,
                this.serviceMethod,
                Request.ServiceOutputFormat.Xml,
                this.outputType, this.parameters, httpHeaders);

            r.UriStyle = this.UriStyle;

            r.OnComplete += delegate(object rc_sender, RequestEventArgs rc_e)
            {
                ParseBooleanResultResponse(rc_e.Result.ToString());
            };
            r.OnFailure += delegate(object rf_sender, RequestEventArgs rf_e)
            {
                RaiseOnFailure(rf_e.Exception, rf_e.ErrorDescription);
            };
            r.Run();
        }

        #endregion

        #region Custom parsing
        private void ParseBooleanResultResponse(string serviceResponse)
        {
            try
            {
                base.ParseXml(serviceResponse);

                xdoc = System.Xml.Linq.XDocument.Parse(serviceResponse);

                var result = xdoc.Root
                    .StripNameSpaces();
                // bool.Parse accepts only true or false text, ignoring case. Anything else throws
                // and is reported as a parsing error, leaving SurveyAnswered unchanged.
                SurveyAnswered = bool.Parse(result.Value);

                RaiseOnComplete();
            }
            catch (Exception ex)
            {
                RaiseOnFailure(ex, "Parsing error");
            }
        }

        #endregion
    }
}
