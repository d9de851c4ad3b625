// The replacement of the app's web service: home screen banner and reference data (districts, divisions, regions, zip codes, countries).
namespace AppService
{
    public static class ReferenceHandlers
    {
        public static void Register(Service s)
        {
            s.Add("GetBanner", c =>
            {
                var b = c.Data.Banners.FirstOrDefault(x => x.Type.ToString() == c.Field("Type") && (x.Platform == 0 || x.Platform.ToString() == c.Field("Platform")));
                return b == null ? "" : new { FileUrl = Expand(c, b.FileUrl), Url = Expand(c, b.Url) };
            });
            s.Add("GetDistricts", c => c.Data.Districts.Select(d => new { d.Id, d.Name, d.ShortName }));
            s.Add("GetDivisions", c => c.Data.Divisions.Select(d => new { d.Id, d.Name }));
            s.Add("GetRegions", c => c.Data.Regions.Select(r => new { r.Id, r.Name }));
            s.Add("GetMunicipals", c => c.Data.Municipals.Select(m => new { m.Id, m.Name }));
            s.Add("GetZipCodeInfo", c =>
            {
                var z = c.Data.ZipCodes.FirstOrDefault(x => x.Zip == c.IntArg(0)) ?? new ZipCode();
                return new { z.City, Municipals = c.Data.Municipals.Where(m => z.MunicipalIds.Contains(m.Id)).Select(m => new { m.Id, m.Name }), z.RegionId };
            });
            s.Add("GetCountries", c => X.List("Country", c.Data.Countries.Select(x => X.El("Country", ("Id", x.Id), ("Name", x.Name), ("ShortName", x.ShortName)))));
        }

        /// <summary>Links in the data set may start with "~/", meaning this server.</summary>
        public static string Expand(Call c, string url) => url != null && url.StartsWith("~/") ? c.BaseUrl + url.Substring(1) : url;
    }
}
