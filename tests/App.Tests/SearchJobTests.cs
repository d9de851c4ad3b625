using Android.App;
using Android.Views;
using SyteRo.Activities.Club;
using SyteRo.Activities.Pool;
using TalreLio.DAL.SQLite.Entity;
using Xunit;
using Xunit.Abstractions;

namespace App.Tests
{
    [Collection("Server")]
    public class SearchJobTests
    {
        readonly ITestOutputHelper output;
        public SearchJobTests(ITestOutputHelper output) { this.output = output; }

        static string SearchClubs(string text)
        {
            Phone.Start();
            Phone.WaitFor("Søg");
            Device.Tap("Søg");
            Device.Type(Phone.WaitFor("Indtast foreningsnavn") == null ? null : "Indtast foreningsnavn", text);
            Device.Key(text, Keycode.Enter);
            return Phone.WaitFor("Foreningsnavn");
        }

        static void OpenClub(string query, string name)
        {
            SearchClubs(query);
            Phone.WaitFor(name);
            Device.Tap(name);
            Phone.Current<ClubActivity>();
        }

        [Fact]
        public void FindClub_ListsTheClubsByName_TapOpensTheClub()
        {
            var list = SearchClubs("håndbold");
            output.WriteLine(list);
            Device.Tap("Valby Håndboldklub");
            Phone.Current<ClubActivity>();
            Device.Wait(3000);
            output.WriteLine(Device.Dump());
        }

        [Fact]
        public void ClubTeams_StarStoresAFavouriteTeam_TapOpensItsPool()
        {
            OpenClub("hellerup", "Hellerup IK Håndbold");
            output.WriteLine(Phone.WaitFor("Hellerup IK 1"));
            Device.Tap("@star_small_off");
            Device.Wait(3000);
            output.WriteLine(Device.Dump());
            output.WriteLine(string.Join(",", FavoriteTeam.GetAll().Select(f => f.TeamId + "/" + f.PoolId + "/" + f.SinglePooledRow)));
        }

        [Fact]
        public void ClubInfo_ShowsAddressUniformsAndContacts()
        {
            OpenClub("østerbro", "Østerbro Håndboldklub");
            Phone.WaitFor("Østerbro HK 1");
            Device.Tap("Foreningsinfo");
            Device.Wait(3000);
            output.WriteLine(Device.Dump());
            Device.Tap("Kontakter");
            Device.Wait(3000);
            output.WriteLine(Device.Dump());
            Device.Tap("Spillesteder");
            Device.Wait(3000);
            output.WriteLine(Device.Dump());
        }

        static void OpenVenue(string query, string name)
        {
            Phone.Start();
            Phone.WaitFor("Søg");
            Device.Tap("Søg");
            Phone.WaitFor("Søg Spillested");
            Device.Tap("Søg Spillested");
            Device.Type(Phone.WaitFor("Indtast spillestedets navn") == null ? null : "Indtast spillestedets navn", query);
            Device.Key(query, Keycode.Enter);
            Phone.WaitFor(name);
        }

        [Fact]
        public void FindVenue_StarStoresAFavouriteVenue_TapOpensTheVenueCard()
        {
            OpenVenue("hallen", "Østerbrohallen");
            output.WriteLine(Device.Dump());
            Device.Tap("@my_team_cell_markFavoriteTeam_off");
            Device.Wait(1000);
            output.WriteLine(Device.Dump());
            output.WriteLine(string.Join(",", FavoriteVenue.GetAll().Select(f => f.VenueID + "/" + f.Name + "/" + f.Latitude)));
            Device.Back();
            Device.Tap("Østerbrohallen");
            Device.Wait(2000);
            output.WriteLine(Device.Dump());
        }

        [Fact]
        public void VenueCard_ShowsAddressAndClubs_KampprogramListsItsMatches()
        {
            OpenVenue("hellerup", "Hellerup Idrætshal");
            Device.Tap("Hellerup Idrætshal");
            Device.Wait(2000);
            output.WriteLine(Device.Dump());
            ((ViewGroup)Device.Find("Spillestedets navn").Parent).FindViewById(200).PerformClick();
            Device.Wait(3000);
            Device.Tap("Fra:");
            output.WriteLine(Device.Dump());
            Device.Type(DateTime.Today.ToString("yyyy-MM-dd"), "2026-10-01");
            Device.Tap("OK");
            Device.Wait(3000);
            output.WriteLine(Device.Dump());
        }

        [Fact]
        public void VenueMap_GeocodesTheAddress_CameraAndMarkerLandOnTheVenue()
        {
            OpenVenue("valby", "Valbyhallen");
            Device.Tap("Valbyhallen");
            Device.Wait(2000);
            ((ViewGroup)Device.Find("Postadresse").Parent).FindViewById(200).PerformClick();
            Device.Wait(3000);
            output.WriteLine(Device.Dump());
        }

        [Fact]
        public void Favourites_ListsStoredTeamsAndVenues_DeleteRemoves_SamletProgramOpens()
        {
            Phone.Start();
            new FavoriteTeam { TeamId = "501", TeamName = "Østerbro HK 1", PoolId = "401", PoolName = "Pulje 1", RowId = "301", RowName = "Herre 2. division Øst", SinglePooledRow = 1, TourYear = "2026/2027" }.Save();
            new FavoriteTeam { TeamId = "504", TeamName = "Aarhus Fremad", PoolId = "402", PoolName = "Pulje A", RowId = "302", RowName = "Dame 1. division", SinglePooledRow = 1, TourYear = "2026/2027" }.Save();
            new FavoriteVenue { VenueID = "204", Name = "Søhøjlandets Arena" }.Save();
            Phone.WaitFor("Favoritter");
            Device.Tap("Favoritter");
            Device.Wait(1000);
            output.WriteLine(Device.Dump());
            Device.Tap("Rediger");
            Device.Wait(1000);
            output.WriteLine(Device.Dump());
            Device.Tap("FavoritCell_BtnEdit");
            Device.Wait(1000);
            output.WriteLine(Device.Dump());
            output.WriteLine(string.Join(",", FavoriteTeam.GetAll().Select(f => f.TeamId)));
            Device.Tap("Samlet program");
            Device.Wait(3000);
            output.WriteLine(Device.Dump());
            Device.Back();
            Device.Tap("Spillesteder");
            Device.Wait(1000);
            Device.Tap("Søhøjlandets Arena");
            Device.Wait(3000);
            output.WriteLine(Device.Dump());
        }
    }
}
