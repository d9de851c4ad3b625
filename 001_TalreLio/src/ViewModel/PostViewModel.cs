/*
 * Loads the posts for one user and marks single posts as read through the web service.
 * LoadServiceData fills Posts and reports through the base class's data-ready and failure
 * notifications. MarkPostAsRead reports only through its own success and failure events, which
 * carry no data.
 */
namespace TalreLio.ViewModel
{
    using DAL.SQLite.Entity;
    using DAL.WebService;
    using DAL.WebService.AppService.DTO;
    using System;
    using System.Collections.Generic;

    public class PostViewModel : BaseViewModel
    {
        public string UserId { get; set; }
        /// <summary>
        /// Set only when a fetch completes. Until then it keeps its earlier value, which may be
        /// null.
        /// </summary>
        public List<Post> Posts;

        public PostViewModel() { }

        public PostViewModel(string userId)
        {
            this.UserId = userId;
        }

        public override void LoadServiceData()
        {
            // The base behaviour runs before the request is built.
            base.LoadServiceData();
            Post dto = new Post();
            // UserId is sent as it stands, including when the parameterless constructor left it
            // unset.
            dto.AddRequestParameter("UserId", this.UserId);
            dto.OnComplete += delegate (object sender, DtoEventArgs e)
            {
                Posts = (sender as Post).Output;
                RaiseOnDataReady();
            };
            dto.OnFailure += delegate (object sender, DtoEventArgs e)
            {
                // Every failure becomes one exception: the DTO's exception if present, otherwise
                // one built from its error description, otherwise a generic message. Subscribers
                // therefore always receive a non-null exception.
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

        public void MarkPostAsRead(string post, string user)
        {
            Post dto = new Post();
            dto.AddRequestParameter("Post", post);
            dto.AddRequestParameter("UserId", user);

            dto.OnComplete += delegate (object sender, DtoEventArgs e)
            {
                Console.WriteLine("GetSurveyAnswered OnComplete");
                Console.WriteLine(dto.RawResponsePretty);
                int markPostAsReadResult = dto.MarkPostAsReadResult;
                // A result of 1 or more counts as success. Zero or a negative value raises the
                // failure event.
                if (markPostAsReadResult > 0)
                {
                    RaiseOnMarkPostAsReadSucces();
                }
                else
                {
                    RaiseOnMarkPostAsReadFailure();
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
                // Raised after logging whatever details exist. Subscribers cannot tell this case
                // apart from a non-positive result, since both raise the same data-less event.
                RaiseOnMarkPostAsReadFailure();

            };

            dto.MarkPostAsRead();
        }

        public event EventHandler<EventArgs> OnMarkPostAsReadSucces;
        private void RaiseOnMarkPostAsReadSucces()
        {
            if (OnMarkPostAsReadSucces != null)
                OnMarkPostAsReadSucces(this, EventArgs.Empty);
        }

        public event EventHandler<EventArgs> OnMarkPostAsReadFailure;
        private void RaiseOnMarkPostAsReadFailure()
        {
            if (OnMarkPostAsReadFailure != null)
                OnMarkPostAsReadFailure(this, EventArgs.Empty);
        }
    }
}
