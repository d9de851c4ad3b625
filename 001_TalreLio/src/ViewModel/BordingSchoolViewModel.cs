/*
 * Asks the web service whether a BordingSchoolPeriod can be chosen for a given birth date, and
 * reports the answer through two events. GetCanChooseBordingSchoolPeriod sends the request. On
 * completion it copies the returned flag into CanChooseBordingSchoolPeriod and raises the success
 * event. On failure it logs any details and raises the failure event.
 */
namespace TalreLio.ViewModel
{
    using DAL.WebService;
    using DAL.WebService.AppService.DTO;
    using System;

    public class BordingSchoolViewModel : BaseViewModel
    {
        /// <summary>
        /// Only meaningful after the success event has fired. A failed request leaves the previous
        /// value in place.
        /// </summary>
        public bool CanChooseBordingSchoolPeriod;

        public BordingSchoolViewModel() { }



        public void GetCanChooseBordingSchoolPeriod(DateTime birthDate)
        {
            BordingSchoolPeriod dto = new BordingSchoolPeriod();
            // The date is sent as its tick count, the number of 100-nanosecond intervals since
            // 0001-01-01, written as decimal text.
            dto.AddRequestParameter("birthDate", birthDate.Ticks.ToString());

            dto.OnComplete += delegate(object sender, DtoEventArgs e) {
                Console.WriteLine("GetCanChooseBordingSchoolPeriod OnComplete");
                Console.WriteLine(dto.RawResponsePretty);
                // Set before the event is raised, so subscribers can read the new value inside
                // their handler.
                this.CanChooseBordingSchoolPeriod = dto.CanChooseBordingSchoolPeriod;
                RaiseOnGetCanChooseBordingSchoolPeriodSucces();
            };

            dto.OnFailure += delegate(object sender, DtoEventArgs e) {
                if (e.Exception != null)
                    Console.WriteLine("OnFailure Exception > {0}", e.Exception.Message);

                // The description is logged only when it has visible characters; the failure event
                // fires either way.
                if (e.ErrorDescription.HasVisibleCharacters())
                    Console.WriteLine("OnFailure Error > {0}", e.ErrorDescription);

                RaiseOnGetCanChooseBordingSchoolPeriodFailure();
            };

            // Both handlers are attached before the request is started.
            dto.GetCanChooseBordingSchoolPeriod();
        }

        public event EventHandler<EventArgs> OnGetCanChooseBordingSchoolPeriodSucces;
        private void RaiseOnGetCanChooseBordingSchoolPeriodSucces()
        {
            if (OnGetCanChooseBordingSchoolPeriodSucces != null)
                OnGetCanChooseBordingSchoolPeriodSucces(this, EventArgs.Empty);
        }

        public event EventHandler<EventArgs> OnGetCanChooseBordingSchoolPeriodFailure;
        private void RaiseOnGetCanChooseBordingSchoolPeriodFailure()
        {
            if (OnGetCanChooseBordingSchoolPeriodFailure != null)
                OnGetCanChooseBordingSchoolPeriodFailure(this, EventArgs.Empty);
        }
    }
}
