/*
 * Loads one survey, submits answers to it and checks whether a person has answered it, all through
 * the web service. LoadServiceData stores the fetched survey in Survey and reports through the
 * base class's data-ready and failure notifications. InsertSurveyAnswer and GetSurveyAnswered each
 * report through their own pair of events. Those events carry EventArgs.Empty, so results are read
 * from the public fields: SurveyAnswered after a successful check, and DtoEventArgs after a
 * transport failure while inserting answers.
 */
namespace TalreLio.ViewModel
{
    using DAL.WebService;
    using DAL.WebService.AppService.DTO;
    using System;
    using System.Collections.Generic;

    public class SurveyViewModel : BaseViewModel
    {
        /// <summary>
        /// Fixed at construction and sent as the SurveyId parameter of every fetch.
        /// </summary>
        private string SurveyId;
        public Survey Survey;
        public bool SurveyAnswered;
        public DtoEventArgs DtoEventArgs;

        public SurveyViewModel(string surveyID)
        {
            SurveyId = surveyID;
        }

        public override void LoadServiceData()
        {
            base.LoadServiceData();
            Survey dto = new Survey();
            dto.AddRequestParameter("SurveyId", this.SurveyId);
            dto.OnComplete += delegate (object sender, DtoEventArgs e)
            {
                Survey = (sender as Survey).Output;
                RaiseOnDataReady();
            };
            dto.OnFailure += delegate (object sender, DtoEventArgs e)
            {
                // Uses the DTO's exception if present, otherwise one built from its error
                // description, otherwise a generic message, so the failure notification always
                // carries an exception.
                if (e.Exception != null)
                {
                    RaiseOnFailure(e.Exception);
                }
                else if (e.ErrorDescription.HasVisibleCharacters())
                {
                    RaiseOnFailure(new Exception(e.ErrorDescription));
                }
                else
                {
                    RaiseOnFailure(new Exception("Unknown error"));
                }
            };
            dto.Fetch();
        }


        /// <summary>
        /// The answers and the invitation id go directly to the DTO's InsertAnswers call, not as
        /// request parameters.
        /// </summary>
        public void InsertSurveyAnswer(List<SurveyAnswer> answers, string surveyInvitationId)
        {
            SurveyAnswer dto = new SurveyAnswer();

            dto.OnComplete += delegate (object sender, DtoEventArgs e)
            {
                Console.WriteLine("InsertSurveyAnswer OnComplete");
                Console.WriteLine(dto.RawResponsePretty);
                // The reply is an id, and any positive id counts as success. For example, a reply
                // of 0 or -1 is reported through the failure event.
                int insertAnswerResultId = dto.Output;
                if (insertAnswerResultId > 0)
                {
                    RaiseOnInsertSurveyAnswerSuccess();
                }
                else
                {
                    RaiseOnInsertSurveyAnswerFailure();
                }

            };

            dto.OnFailure += delegate (object sender, DtoEventArgs e)
            {
                if (e.Exception != null)
                {
                    Console.WriteLine("OnFailure Exception > {0}", e.Exception.Message);
                }

                if (e.ErrorDescription.HasVisibleCharacters())
                {
                    Console.WriteLine("OnFailure Error > {0}", e.ErrorDescription);
                }
                // Stored only for transport failures. A non-positive id raises the same failure
                // event but leaves DtoEventArgs unchanged.
                DtoEventArgs = e;
                RaiseOnInsertSurveyAnswerFailure();
            };

            dto.InsertAnswers(answers, surveyInvitationId);
        }



        public event EventHandler<EventArgs> OnInsertSurveyAnswerSuccess;
        private void RaiseOnInsertSurveyAnswerSuccess()
        {
            if (OnInsertSurveyAnswerSuccess != null)
                OnInsertSurveyAnswerSuccess(this, EventArgs.Empty);
        }

        public event EventHandler<EventArgs> OnInsertSurveyAnswerFailure;
        private void RaiseOnInsertSurveyAnswerFailure()
        {
            if (OnInsertSurveyAnswerFailure != null)
                OnInsertSurveyAnswerFailure(this, EventArgs.Empty);
        }

        public void GetSurveyAnswered(string person, string survey, string surveyInvitationId)
        {
            Survey dto = new Survey();
            // The three parameters together select whose answer to look for and under which
            // invitation.
            dto.AddRequestParameter("Person", person);
            dto.AddRequestParameter("Survey", survey);
            dto.AddRequestParameter("SurveyInvitationId", surveyInvitationId);

            dto.OnComplete += delegate (object sender, DtoEventArgs e)
            {
                Console.WriteLine("GetSurveyAnswered OnComplete");
                Console.WriteLine(dto.RawResponsePretty);
                // Updated before the success event, so handlers read the current answer. On
                // failure it keeps its previous value.
                SurveyAnswered = dto.SurveyAnswered;
                RaiseOnGetSurveyAnsweredSuccess();

            };

            dto.OnFailure += delegate (object sender, DtoEventArgs e)
            {
                if (e.Exception != null)
                {
                    Console.WriteLine("OnFailure Exception > {0}", e.Exception.Message);
                }

                if (e.ErrorDescription.HasVisibleCharacters())
                {
                    Console.WriteLine("OnFailure Error > {0}", e.ErrorDescription);
                }
                RaiseOnGetSurveyAnsweredFailure();

            };

            dto.GetSurveyAnswered();
        }

        public event EventHandler<EventArgs> OnGetSurveyAnsweredSucces;
        private void RaiseOnGetSurveyAnsweredSuccess()
        {
            if (OnGetSurveyAnsweredSucces != null)
                OnGetSurveyAnsweredSucces(this, EventArgs.Empty);
        }

        public event EventHandler<EventArgs> OnGetSurveyAnsweredFailure;
        private void RaiseOnGetSurveyAnsweredFailure()
        {
            if (OnGetSurveyAnsweredFailure != null)
                OnGetSurveyAnsweredFailure(this, EventArgs.Empty);
        }
    }
}
