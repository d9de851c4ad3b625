/*
 * Turns a web service XML reply into a list of team records, one per matching element. The base
 * parser runs first, then the raw text is kept and parsed, and every element named after the
 * object's runtime type becomes a new record in Output. Completion is signalled only after every
 * record is added; any exception is reported as a parsing failure instead.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Linq;
using TalreLio.Utils;

namespace TalreLio.DAL.WebService.AppService.DTO
{
	public class ClubTeam : BaseDTO
	{
		public string DistrictId { get; set; }
		public string DistrictName { get; set; }
		public string DistrictShortName { get; set; }
		public string DivisionId { get; set; }
		public string DivisionName { get; set; }
		public string GenderId { get; set; }
		public string GenderName { get; set; }
		public string ID { get; set; }
		public string Name { get; set; }
		public string PoolId { get; set; }
		public string PoolName { get; set; }
		public string RowId { get; set; }
		public string RowName { get; set; }
		public string RowNumber { get; set; }
		public string RowPriority { get; set; }
		public string TourYear { get; set; }
		public string GuidID { get; set; }
		/// <summary>
		/// Filled only by ParseXml; the records it holds never have their own Output set.
		/// </summary>
		public List<ClubTeam> Output { get; private set; }

		public ClubTeam()
		{
			// Set in the constructor, so each record created during parsing also gets the flag.
			this.IsTest = Global.Instance.AppVersion.IsDeveloper;
		}

		protected override void ParseXml(string serviceResponse)
		{
			try
			{
			base.ParseXml(serviceResponse);

			RawResponse = serviceResponse;
			xdoc = XDocument.Parse (serviceResponse);
				// Namespaces are stripped first so plain local names match, at any depth below the
				// root.
				var toParse = from o in xdoc.Root.StripNamespaces().Descendants(GetType().Name) select o;
				Output = new List<ClubTeam> ();
			if (toParse == null) 
			{
				RaiseOnFailure ("Parsing error");
				return;
			}


			foreach (XElement ClubTeamElement in toParse) 
			{
				// A missing child element makes Value throw, which the catch below reports,
				// leaving Output holding only the records built so far.
				ClubTeam ClubTeamDTO = new ClubTeam () 
				{
					DistrictId = ClubTeamElement.Element ("DistrictId").Value,
					DistrictName = ClubTeamElement.Element ("DistrictName").Value,
					DistrictShortName = ClubTeamElement.Element ("DistrictShortName").Value,
					DivisionId = ClubTeamElement.Element ("DivisionId").Value,
					DivisionName = ClubTeamElement.Element ("DivisionName").Value,
					GenderId = ClubTeamElement.Element ("GenderId").Value,
					GenderName = ClubTeamElement.Element ("GenderName").Value,
					ID = ClubTeamElement.Element ("ID").Value,
					Name = ClubTeamElement.Element ("Name").Value,
					PoolId = ClubTeamElement.Element ("PoolId").Value,
					PoolName = ClubTeamElement.Element ("PoolName").Value,
				    RowId = ClubTeamElement.Element ("RowId").Value,
					RowName = ClubTeamElement.Element ("RowName").Value,
					RowNumber = ClubTeamElement.Element ("RowNumber").Value,
					RowPriority = ClubTeamElement.Element ("RowPriority").Value,
					TourYear = ClubTeamElement.Element ("TourYear").Value,
					GuidID = ClubTeamElement.Element ("GuidID").Value
				};

				Output.Add (ClubTeamDTO);
			}
			// With no matching elements, Output stays empty and completion is still raised.
			RaiseOnComplete ();

		} catch (Exception ex)
			{
				this.RaiseOnFailure (ex, "Parsing error");
			}
		}
	}
}
