/*
 * BookingDTO is a plain data holder for a booking: the number of days, name, club, match number,
 * and the booking and publication dates as non-nullable DateTime values.
 */
using System;
using TalreLio.DAL.SQLite;
using TalreLio.DAL.SQLite.Entity;
using Newtonsoft.Json;

namespace TalreLio.DAL.WebService.AppService.DTO
{
    public class BookingDTO
    {
        public int BookingDays { get; set; }
        public String Name { get; set; }
        public String Club { get; set; }
        public DateTime BookingDate { get; set; }
        public DateTime BookingPublicationDate { get; set; }
        public String MatchNumber { get; set; }
    }
}
