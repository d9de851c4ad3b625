/*
 * Searches clubs by name through the Club DTO and reports back through base-class events. The
 * found list is stored in Clubs before the data-ready event fires, and each failure is raised as
 * an exception.
 */
using TalreLio.DAL.WebService.AppService.DTO;
using System;
using System.Collections.Generic;


namespace TalreLio.ViewModel
{
    public class ClubSearchViewModel : BaseViewModel
    {
        public List<Club> Clubs;


        /// <summary>
        /// name must not be null, since TrimEnd is called on it. Trailing whitespace is dropped
        /// before the value is encoded with ToBase64UrlEncoded.
        /// </summary>
        public void LoadClubs(string name)
        {
            var dto = new Club();

            dto.AddRequestParameter("Name", name.TrimEnd().ToBase64UrlEncoded());

            dto.OnComplete += (sender, e) =>
            {
                this.Clubs = dto.Output;
                RaiseOnDataReady();
            };

            // An exception from the call takes priority. Otherwise a description with visible
            // characters becomes the message, and "Unknown error" is the fallback.
            dto.OnFailure += (sender, e) =>
            {
                if (e.Exception != null)
                {
                    RaiseOnFailure(e.Exception);
                }
                else
                {
                    if (e.ErrorDescription.HasVisibleCharacters())
                    {
                        RaiseOnFailure(new Exception(e.ErrorDescription));
                    }
                    else
                    {
                        RaiseOnFailure(new Exception("Unknown error"));
                    }
                }
            };


            dto.Search();

        }
    }
}
