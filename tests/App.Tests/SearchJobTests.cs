using Android.App;
using Android.Gms.Maps;
using Android.Views;
using SyteRo.Activities.Club;
using SyteRo.Activities.MatchProgram;
using SyteRo.Activities.Pool;
using SyteRo.Activities.VenueInfo;
using TalreLio.DAL.SQLite.Entity;
using Xunit;

namespace App.Tests
{
    /// <summary>Search for clubs and venues, the club's teams and info, favourites, the venue card and its map.</summary>
    [Collection("Server")]
    public class SearchJobTests
    {
        // Søg, the tab, a search typed and sent with the keyboard's enter key.
        static string Search(string tab, string hint, string text)
        {
            Phone.Start();
            Phone.WaitFor("Søg");
            Device.Tap("Søg");
            Device.Tap(tab);
            Phone.WaitFor(hint);
            Device.Type(hint, text);
            Device.Key(text, Keycode.Enter);
            return Phone.WaitFor("ListView");
        }

        static void OpenClub(string query, string name)
        {
            Search("Søg Forening", "Indtast foreningsnavn", query);
            Device.Tap(name);
            Phone.Current<ClubActivity>();
        }

        static void OpenVenue(string query, string name)
        {
            Search("Søg Spillested", "Indtast spillestedets navn", query);
            Device.Tap(name);
            Phone.Current<VenueInfoActivity>();
            Phone.WaitFor("Postadresse");
        }

        // The small icon button at the right of an info line (Kampprogram beside the name, the map beside the address).
        static void TapIconBeside(string label)
        {
            ((ViewGroup)Device.Find(label).Parent).FindViewById(200).PerformClick();
            Device.RunPending();
        }

        static void PickStartDate(string date)
        {
            Device.Tap("Fra:");
            Device.Type(DateTime.Today.ToString("yyyy-MM-dd"), date);
            Device.Tap("OK");
        }

        [Fact]
        public void FindClub_ListsTheClubsByName_TapOpensTheClubWithItsTeams()
        {
            var list = Search("Søg Forening", "Indtast foreningsnavn", "håndbold");
            foreach (var club in new[] { "Aarhus Håndbold Fremad", "Hellerup IK Håndbold", "Østerbro Håndboldklub", "Valby Håndboldklub" })
                Assert.Contains("'" + club + "'", list);
            Assert.DoesNotContain("Silkeborg", list);

            Device.Tap("Valby Håndboldklub");
            Phone.Current<ClubActivity>();
            Phone.WaitFor("Valby HK 1");
        }

        [Fact]
        public void FindClub_NoMatch_SaysTheSearchFoundNothing()
        {
            Phone.Start();
            Device.Tap("Søg");
            Device.Type("Indtast foreningsnavn", "Fodboldklub");
            Device.Key("Fodboldklub", Keycode.Enter);
            Phone.WaitFor("Søgningen gav intet resultat");
        }

        [Fact]
        public void FindVenue_NoMatchAfterHits_SaysTheSearchFoundNothingInPlaceOfTheList()
        {
            Search("Søg Spillested", "Indtast spillestedets navn", "hallen");
            Device.Type("hallen", "Ingen Hal");
            Device.Key("Ingen Hal", Keycode.Enter);
            var screen = Phone.WaitFor("Søgningen gav intet resultat");
            Assert.DoesNotContain("Fremadhallen", screen);
        }

        [Fact]
        public void ClubTeams_StarAddsAndRemovesAFavouriteTeam_TapOpensItsPool()
        {
            OpenClub("hellerup", "Hellerup IK Håndbold");
            Phone.WaitFor("Dame 1. division");
            Device.Tap("@star_small_off");
            Phone.WaitFor("Holdet blev føjet til Favoritter.");
            var favourite = Assert.Single(FavoriteTeam.GetAll());
            Assert.Equal(("502", "Hellerup IK 1", "401", "301", 1), (favourite.TeamId, favourite.TeamName, favourite.PoolId, favourite.RowId, favourite.SinglePooledRow));
            Device.Back();

            Device.Tap("@star_small_on");
            Phone.WaitFor("Holdet blev fjernet fra Favoritter.");
            Assert.Empty(FavoriteTeam.GetAll());
            Device.Back();

            Device.Tap("Hellerup IK");
            Phone.Current<PoolActivity>();
            Assert.Equal(("402", "506"), (TalreLio.Global.Instance.Pool.ID, SyteRo.GlobalUI.Instance.TeamId));
        }

        [Fact]
        public void ClubInfo_ShowsAddressAndUniforms_ThenContactsAndVenuesByTheSegments()
        {
            OpenClub("østerbro", "Østerbro Håndboldklub");
            Phone.WaitFor("Østerbro HK 1");
            Device.Tap("Foreningsinfo");
            var general = Phone.WaitFor("Postadresse");
            Assert.Contains("Att: Anne Marie Holm\\nIdrætsvej 4\\n2100, København Ø", general);
            Assert.Contains("'Spilletøj 1'\n", general);
            Assert.Contains("'Blå/Hvid'", general);

            Device.Tap("Kontakter");
            var contacts = Phone.WaitFor("Peter Lauridsen");
            Assert.Contains("'Træner - Senior'", contacts);
            Assert.DoesNotContain("Postadresse", contacts);

            Device.Tap("Spillesteder");
            Phone.WaitFor("Idrætsvej 4, 2100 København Ø");
            Device.Tap("Østerbrohallen");
            Phone.Current<VenueInfoActivity>();
        }

        [Fact]
        public void FindVenue_StarTogglesAFavouriteVenue_TapOpensTheVenueCard()
        {
            var list = Search("Søg Spillested", "Indtast spillestedets navn", "hallen");
            Assert.Contains("'Fremadhallen'", list);
            Assert.Contains("'Valbyhallen'", list);

            Device.Tap("@my_team_cell_markFavoriteTeam_off");
            Phone.WaitFor("Spillestedet blev føjet til Favoritter.");
            var favourite = Assert.Single(FavoriteVenue.GetAll());
            Assert.Equal(("203", "Fremadhallen", "Stadionallé 20", "56.1389"), (favourite.VenueID, favourite.Name, favourite.Address, favourite.Latitude));
            Device.Back();
            Device.Tap("@my_team_cell_markFavoriteTeam_on");
            Phone.WaitFor("Spillestedet blev fjernet fra Favoritter.");
            Assert.Empty(FavoriteVenue.GetAll());
            Device.Back();

            Device.Tap("Østerbrohallen");
            Phone.Current<VenueInfoActivity>();
            Phone.WaitFor("hal@oesterbrohallen.example");
        }

        [Fact]
        public void VenueCard_ShowsAddressAndClubs_KampprogramListsTheVenuesMatches()
        {
            OpenVenue("hellerup", "Hellerup Idrætshal");
            var card = Phone.WaitFor("Klubber i hallen");
            Assert.Contains("Skolevej 12\\n2900, Hellerup", card);
            Assert.Contains("'Hellerup IK Håndbold'", card);

            TapIconBeside("Spillestedets navn");
            Phone.Current<MatchProgramActivity>();
            Phone.WaitFor("Søg 14 dage længere frem");
            PickStartDate("2026-10-01");
            var program = Phone.WaitFor("Hellerup IK 1 - Valby HK 1");
            Assert.Contains("'30 - 27'", program);
        }

        class MapReady : Java.Lang.Object, IOnMapReadyCallback
        {
            public GoogleMap Map;
            public void OnMapReady(GoogleMap googleMap) => Map = googleMap;
        }

        [Fact]
        public void VenueMap_GeocodesTheAddress_TheCameraLandsOnTheVenue()
        {
            OpenVenue("valby", "Valbyhallen");
            TapIconBeside("Postadresse");
            var stadium = Phone.Current<StadiumActivity>();
            var ready = new MapReady();
            Phone.Descendants(stadium.FindViewById(SyteRo.Resource.Id.MainView)).OfType<MapView>().First().GetMapAsync(ready);
            var until = DateTime.Now.AddSeconds(10);
            while (ready.Map?.CameraPosition.Target.Latitude != 55.6636)
            {
                Assert.True(DateTime.Now < until, "the camera never reached the venue");
                Device.Wait(100);
            }
            Assert.Equal((12.516, 17f), (ready.Map.CameraPosition.Target.Longitude, ready.Map.CameraPosition.Zoom));
        }

        [Fact]
        public void Favourites_ListsStoredTeamsAndVenues_DeleteRemoves_AVenueOpensItsCard()
        {
            Phone.Start();
            new FavoriteTeam { TeamId = "501", TeamName = "Østerbro HK 1", PoolId = "401", PoolName = "Pulje 1", RowId = "301", RowName = "Herre 2. division Øst", SinglePooledRow = 1, TourYear = "2026/2027" }.Save();
            new FavoriteTeam { TeamId = "504", TeamName = "Aarhus Fremad", PoolId = "402", PoolName = "Pulje A", RowId = "302", RowName = "Dame 1. division", SinglePooledRow = 1, TourYear = "2026/2027" }.Save();
            new FavoriteVenue { VenueID = "204", Name = "Søhøjlandets Arena" }.Save();
            Phone.WaitFor("Favoritter");
            Device.Tap("Favoritter");
            var teams = Phone.WaitFor("Herre 2. division Øst (Pulje 1)");
            Assert.Contains("'Aarhus Fremad'", teams);

            Device.Tap("Rediger");
            Device.Tap("FavoritCell_BtnEdit");
            Assert.DoesNotContain("Østerbro HK 1", Phone.WaitFor("Afslut rediger"));
            Assert.Equal("504", Assert.Single(FavoriteTeam.GetAll()).TeamId);

            Device.Tap("Afslut rediger");
            Device.Tap("Spillesteder");
            Device.Tap("Søhøjlandets Arena");
            Phone.Current<VenueInfoActivity>();
            Phone.WaitFor("Hallevej 3");
        }
    }
}
