/*
 * IdentityCardDTO holds the data shown on an identity card, such as colour, images, district and
 * holder name. It also picks a fixed Danish sentence about bringing a companion.
 */
using System;
using TalreLio.DAL.SQLite;
using TalreLio.DAL.SQLite.Entity;
using TalreLio.DAL.WebService.AppService;
using Newtonsoft.Json;

namespace TalreLio.DAL.WebService.AppService.DTO
{
    public class IdentityCardDTO
    {
       public String Color { get; set; }
       public String Description { get; set; }
       public String Id { get; set; }
       public string IsVip { get; set; }
       public Boolean CompanionAllowed { get; set; }
       public String Name { get; set; }
       public string PersonName { get; set; }
       
       public String ProfileImageUrl { get; set; }
       public String DistrictShortName { get; set; }
       public String BackgroundImageUrl { get; set; }
       public double? Number { get; set; }

       /// <summary>
       /// Returns one of two fixed Danish texts, chosen only by CompanionAllowed; Description is
       /// not consulted.
       /// </summary>
       public String GetDescrition()
       {
           if (!this.CompanionAllowed) return "Der må ikke medbringes ledsager.";
           else return "Der må medbringes en ledsager.";
       }
    }
}
