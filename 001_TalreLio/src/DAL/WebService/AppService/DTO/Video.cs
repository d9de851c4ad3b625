/*
 * Fetches the videos on the app service through "GetVideos" and parses the reply into Output, each
 * video with its categories and files. The same class also holds one video's data, and ThemesList
 * and CategoriesList join its theme or category names into a display string. ParseXml keeps the
 * raw reply, finds every element named after the runtime class, reads its text fields, then fills
 * Categories and Files from its child elements. Themes, Theme and IsJallalix are never filled by
 * this parsing. Any exception while parsing raises failure, and Output may then hold only the
 * videos read before it.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using System.Collections.Generic;
using System.Text;

namespace TalreLio.DAL.WebService.AppService.DTO
{
    /// <summary>
    /// Fetches the videos available on the app service.
    /// </summary>
    public class Video : BaseDTO
    {
        
        public string Id { get; set; }
        public string Name {  get; set; }
        public string Description { get; set; }
        public string LinkYoutube { get; set; }
        public string LinkJALLALIX { get; set; }
        public string EmbeddedLink { get; set; }
        public string EmbeddedLinkSmall { get; set; }
        public string ThumbnailUrl { get; set; }
        public string ThumbnailUrlMedium { get; set; }
        
        public bool? IsJallalix {  get; set; }

        public string Theme {  get; set; }

        public List<Theme> Themes {  get; set; }
        public List<VideoCategory> Categories { get; set; }
        public List<VideoFile> Files { get; set; }

        public bool isChecked = false;

        public string ThemesList()
         {
            string list = string.Empty;
            // Returns an empty string for a null or empty list; otherwise names are joined with ",
            // ", so themes A, B and C give "A, B, C". Because the test checks whether the text
            // built so far is empty, leading empty names add no separator.
            if (Themes.IsNotNull() && Themes.Count > 0)
            { 
                foreach (Theme theme in Themes)
                {
                    if (string.IsNullOrEmpty(list))
                    {
                        list += theme.Name;
                    }
                    else
                    {
                        list = list + ", " + theme.Name;
                    }
                }
                return list;
            }
            return "";
        }

        public string CategoriesList()
        {
            string list = string.Empty;
            if (Categories.IsNotNull() && Categories.Count > 0)
            {
                // Same joining rule as ThemesList, applied to category names.
                foreach (VideoCategory come in Categories)
                {
                    if (string.IsNullOrEmpty(list))
                    {
                        list += come.Name;
                    }
                    else
                    {
                        list = list + ", " + come.Name;
                    }
                }
                return list;
            }
            return "";
        }

        /// <summary>
        /// A list of available videos to render or interrogate
        /// </summary>
        public List<Video> Output { get; private set; }

        public Video()
        {
            IsTest = Global.Instance.AppVersion.IsDeveloper;
            // Every new Video, including those created while parsing, starts with the service
            // method preset to GetVideos.
            serviceMethod = "GetVideos";
        }

        /// <summary>
        /// This override loads the returned videos, with their categories and files, into Output.
        /// </summary>
        /// <param name="serviceResponse"></param>
        protected override void ParseXml(string serviceResponse)
        {
            try
            {
                base.ParseXml(serviceResponse);

                // The unparsed reply is kept in RawResponse before any parsing that might throw.
                RawResponse = serviceResponse;

                xdoc = XDocument.Parse(serviceResponse);

                // The element name is the runtime type name, "Video" here, found at any depth once
                // namespaces are stripped.
                IEnumerable<XElement> XEcategories = xdoc.Root.StripNameSpaces().Descendants(GetType().Name).Select(o => o);

                Output = new List<Video>();

                if (XEcategories == null)
                {
                    RaiseOnFailure("Parsing error");
                }
                else
                {
                    foreach (XElement xe in XEcategories)
                    {
                        // Each video built here runs the constructor again, so IsTest and
                        // serviceMethod are set on every item.
                        var video = new Video
                        {
                            Id = xe.Element("Id").GetString(""),
                            Name = xe.Element("Name").GetString(""),
                            Description = xe.Element("Description").GetString(""),
                            LinkYoutube = xe.Element("LinkYoutube").GetString(""),
                            LinkJALLALIX = xe.Element("LinkJALLALIX").GetString(""),
                            EmbeddedLink = xe.Element("EmbeddedLink").GetString(""),
                            EmbeddedLinkSmall = xe.Element("EmbeddedLinkSmall").GetString(""),
                            ThumbnailUrl = xe.Element("ThumbnailUrl").GetString(""),
                            ThumbnailUrlMedium = xe.Element("ThumbnailUrlMedium").GetString(""),
                        };
                        {
                            video.Categories = new List<VideoCategory>();    // not nullable   


                            // Every child of Categories becomes a category whatever its element
                            // name; a video with no Categories element makes Elements() throw on
                            // null, which fails the whole parse.
                            foreach (XElement x in xe.Element("Categories").Elements())
                            {
                                video.Categories.Add(new VideoCategory()
                                {
                                    ID = x.Element("Id").GetString(""),
                                    Name = x.Element("Name").GetString(""),
                                });
                            }
                        }                                    // category

                        {
                            video.Files = new List<VideoFile>();    // not nullable                              

                            // Files follow the same rule: each child becomes a VideoFile, and a
                            // missing Files element fails the whole parse.
                            foreach (XElement x in xe.Element("Files").Elements())
                            {
                                video.Files.Add(new VideoFile()
                                {
                                    ID = x.Element("Id").GetString(""),
                                    Name = x.Element("Name").GetString(""),
                                    Description = x.Element("Description").GetString(""),
                                    Url = x.Element("Url").GetString(""),
                                });
                            }
                        }

                        // A video is added only after both its category and file lists are
                        // complete.
                        Output.Add(video);
                    }

                    RaiseOnComplete();
                }
            }
            catch (Exception ex)
            {
                RaiseOnFailure(ex, "Parsing error");
            }
        } //ParseXml

    }
}
