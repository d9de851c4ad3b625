/*
 * Holds the club links that Stadium's ParseStadiumInfo parses for one stadium.
 */
using System.Collections.Generic;

namespace TalreLio.DAL.WebService.AppService.DTO
{
    public class StadiumInfo : BaseDTO
    {
        public List<ClubStadium> ClubStadiums;
    }
}
