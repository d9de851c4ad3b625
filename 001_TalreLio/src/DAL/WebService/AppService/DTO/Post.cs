/*
 * Reads posts from an AppService reply into Output, and sends the mark-as-read call whose integer
 * reply goes to MarkPostAsReadResult. The constructor presets the GetPosts method name. ParseXml
 * builds one Post per matching element, always assigning five fields and assigning seven more only
 * when present. MarkPostAsRead replaces the method name, runs its own Request and passes the reply
 * to ParseIntResultResponse. Both paths end in the inherited OnComplete or OnFailure, so listeners
 * on one instance receive the same events for either call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using TalreLio.Utils;


namespace TalreLio.DAL.WebService.AppService.DTO
{
    public class Post : BaseDTO
    {
        #region Properties

        public string ID { get; set; }
        public string Subject { get; set; }
        public string Text { get; set; }
        public string FormattedText { get; set; }
        public string From { get; set; }
        public string CreationDate { get; set; }
        public string PostStatusId { get; set; }
        public string PostStatus { get; set; }
        public string PostType { get; set; }
        public string PublicationDate { get; set; }
        public string Survey { get; set; }
        public string SurveyInvitation { get; set; }
        public string ToClub { get; set; }

        /// <summary>
        /// Replaced with a new list each time a post reply is parsed.
        /// </summary>
        public List<Post> Output { get; private set; }
        public int MarkPostAsReadResult { get; private set; }

        #endregion


        #region Contrstructors

        public Post()
        {
            IsTest = Global.Instance.AppVersion.IsDeveloper;

            // Preset here; MarkPostAsRead overwrites this shared field, and nothing in this class
            // sets it back.
            serviceMethod = "GetPosts";
        }

        #endregion


        #region AppService calls

        protected override void ParseXml(string serviceResponse)
        {
            try
            {
                base.ParseXml(serviceResponse);
                // The unparsed reply is stored before the XML is read, so it stays available even
                // when parsing below fails.
                RawResponse = serviceResponse;

                xdoc = System.Xml.Linq.XDocument.Parse(serviceResponse);

                // The element name is the runtime type name, so for Post this matches Post
                // elements at any depth below the root once namespaces are removed.
                var posts = xdoc.Root.StripNameSpaces().Descendants(this.GetType().Name)
                    .Select(o => o);

                Output = new List<Post>();

                if (posts == null)
                {
                    RaiseOnFailure("Parsing error");
                    return;
                }

                foreach (var post in posts)
                {
                    var tmpPost = new Post
                    {
                        ID = post.Element("Id").GetString(""),
                        Subject = post.Element("Subject").GetString(""),
                        From = post.Element("From").GetString(""),
                        CreationDate = post.Element("CreationDate").GetString(""),
                        Text = post.Element("Text").GetString("")
                    };

                    // These seven elements are optional, and each property stays null when its
                    // element is absent. The five fields above are always assigned.
                    if (post.Element("FormattedText") != null)
                        tmpPost.FormattedText = post.Element("FormattedText").GetString("");
                    if (post.Element("Survey") != null)
                        tmpPost.Survey = post.Element("Survey").GetString("");
                    if (post.Element("SurveyInvitation") != null)
                        tmpPost.SurveyInvitation = post.Element("SurveyInvitation").GetString("");
                    if (post.Element("ToClub") != null)
                        tmpPost.ToClub = post.Element("ToClub").GetString("");
                    if (post.Element("PostStatus") != null)
                        tmpPost.PostStatus = post.Element("PostStatus").GetString("");
                    if (post.Element("PostStatusId") != null)
                        tmpPost.PostStatusId = post.Element("PostStatusId").GetString("");
                    if (post.Element("PostType") != null)
                        tmpPost.PostType = post.Element("PostType").GetString("");

                    Output.Add(tmpPost);
                }
                RaiseOnComplete();
            }
            catch (Exception ex)
            {
                RaiseOnFailure(ex, "Parsing error");
            }
        }

        public void MarkPostAsRead()
        {
            serviceMethod = "MarkPostAsRead";

            // Sends the instance's current parameters and headers, so whatever was set on them
            // beforehand goes with this call.
            Request r = new Request(this.AppServiceUrl,
                this.serviceMethod,
                Request.ServiceOutputFormat.Xml,
                this.outputType, this.parameters, httpHeaders);

            r.UriStyle = this.UriStyle;

            r.OnComplete += delegate(object rc_sender, RequestEventArgs rc_e)
            {
                ParseIntResultResponse(rc_e.Result.ToString());
            };
            r.OnFailure += delegate(object rf_sender, RequestEventArgs rf_e)
            {
                RaiseOnFailure(rf_e.Exception, rf_e.ErrorDescription);
            };
            r.Run();
        }

        #endregion


        #region Custom parsing

        private void ParseIntResultResponse(string serviceResponse)
        {
            try
            {
                base.ParseXml(serviceResponse);

                xdoc = System.Xml.Linq.XDocument.Parse(serviceResponse);

                var result = xdoc.Root
                    .StripNameSpaces();
                // int.Parse takes the root's text, so a root holding 1 gives 1; empty or
                // non-numeric text throws and is raised as a parsing error.
                MarkPostAsReadResult = int.Parse(result.Value);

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
