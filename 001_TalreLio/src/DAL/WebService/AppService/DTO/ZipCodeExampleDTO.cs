/*
 * ZipCodeInfo links a zip code's city to its municipalities and refers to its region only by
 * RegionId. Municipal and Region are BaseDTO id-and-name pairs.
 */
using System;
using System.Collections.Generic;
using TalreLio.DAL.SQLite;
using TalreLio.DAL.SQLite.Entity;
using Newtonsoft.Json;

namespace TalreLio.DAL.WebService.AppService.DTO
{
    public class ZipCodeInfo : BaseDTO
    {
        public String City { get; set; }
        public List<Municipal> Municipals { get; set; }
        public int RegionId { get; set; }
    }
    
    public class Municipal : BaseDTO
    {
        public int Id { get; set; }
        public String Name { get; set; }
    }
    
    public class Region : BaseDTO
    {
        public int Id { get; set; }
        public String Name { get; set; }
    }
}
