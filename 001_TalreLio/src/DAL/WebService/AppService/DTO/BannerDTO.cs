/*
 * BannerDTO carries a banner's file URL and the URL it points to, with no behaviour of its own.
 */
using TalreLio.DAL.SQLite;
using TalreLio.DAL.SQLite.Entity;
using Newtonsoft.Json;

namespace TalreLio.DAL.WebService.AppService.DTO
{
    public class BannerDTO
    {
        public string FileUrl { get; set; }
        public string Url { get; set; }
    }
}
