/*
 * Holds one video category and fetches the category list from the app service through
 * "GetVideosCategories", parsing each Category element into Output. The parameterless constructor
 * presets the service method; the (id, name) constructor builds a plain value and leaves
 * serviceMethod unset. The static ParseSingle and ParseList read category XML outside any request
 * and return null, without raising events, when parsing throws. Categories read by ParseXml or
 * ParseList are built with the parameterless constructor, so each carries the preset service
 * method.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using System.Collections.Generic;
using System.Text;

namespace TalreLio.DAL.WebService.AppService.DTO
{
    /// <summary>
    /// Fetches the video categories available on the app service.
    /// </summary>
    public class VideoCategory : BaseDTO
    {
        public string ID { get; set; }
        public string Name { get; set; }

        /// <summary>
        /// A list of available video categories to render or interrogate
        /// </summary>
        public List<VideoCategory> Output { get; private set; }

        public VideoCategory()
        {
            IsTest = Global.Instance.AppVersion.IsDeveloper;
            serviceMethod = "GetVideosCategories";
        }

        /// <summary>
        /// Used to build a value directly; no service method is set, so this instance is not set up
        /// to fetch.
        /// </summary>
        public VideoCategory(string id, string name)
        {
            IsTest = Global.Instance.AppVersion.IsDeveloper;

            ID = id;
            Name = name;
        }

        /// <summary>
        /// This override loads the returned categories into Output.
        /// </summary>
        /// <param name="serviceResponse"></param>
        protected override void ParseXml(string serviceResponse)
        {
            try
            {
                base.ParseXml(serviceResponse);

                RawResponse = serviceResponse;

                xdoc = XDocument.Parse(serviceResponse);

                // Category elements are matched at any depth after namespaces are stripped, so
                // nested ones are collected too.
                IEnumerable<XElement> XEcategories = xdoc.Root.StripNameSpaces().Descendants("Category").Select(o => o);

                Output = new List<VideoCategory>();

                if (XEcategories == null)
                {
                    RaiseOnFailure("Parsing error");
                }
                else
                {
                    foreach (XElement xe in XEcategories)
                    {
                        var testHolder = new VideoCategory
                        {
                            ID = xe.Element("Id").GetString(""),
                            Name = xe.Element("Name").GetString(""),
                        };
                        Output.Add(testHolder);
                    }

                    RaiseOnComplete();
                }
            }
            catch (Exception ex)
            {
                RaiseOnFailure(ex, "Parsing error");
            }
        } //ParseXml

        /// <summary>
        /// Returns every Category element in the parsed document as a list, or null when the text
        /// is not valid XML or parsing throws.
        /// </summary>
        public static List<VideoCategory> ParseSingle(string xml)
        {
            try
            {
                var xdoc = XDocument.Parse(xml);
                var xroot = xdoc.Root.StripNameSpaces();

                return ParseList(xroot);
            }
            catch (Exception)
            {
                return null;
            }
        }
               
        /// <summary>
        /// Accepts any XContainer, so a whole document or a single element can be searched; no
        /// matching elements gives an empty list, not null.
        /// </summary>
        public static List<VideoCategory> ParseList(XContainer xc)
        {
            try
            {
                List<VideoCategory> categories = new List<VideoCategory>();

                IEnumerable<XElement> XEcategories = xc.Descendants("Category").Select(o => o);

                foreach (XElement xe in XEcategories)
                {
                    VideoCategory category = new VideoCategory
                    {
                        ID = xe.Element("Id").GetString(""),
                        Name = xe.Element("Name").GetString(""),
                    };
                    categories.Add(category);
                }

                return categories;
            }
            catch (Exception)
            {
                // Callers get null rather than a partial list when reading any category throws.
                return null;
            }
        }
    }
}
