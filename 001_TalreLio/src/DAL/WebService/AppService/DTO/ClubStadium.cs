/*
 * Holds one club name and its link for a stadium.
 */
using System;

namespace TalreLio.DAL.WebService.AppService.DTO
{
    public class ClubStadium : BaseDTO
    {
        public String Club;
        public String Url;
    }
}
