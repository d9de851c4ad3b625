/*
 * Holds the app's user-interface texts in memory, keyed by a text id, each with a Danish and an
 * English version, and returns the one for the current CountryCode. InitStrings rebuilds the whole
 * table and must run before any lookup; until then every lookup returns an empty string. Get and
 * GetString do the same lookup, and GetCombined joins several looked-up texts into one phrase.
 * Every entry added here has Danish text only, so with CountryCode "en" every lookup returns an
 * empty string.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TalreLio.Localization
{
    public static class TranslationManager
    {
        #region Properties

        /// <summary>
        /// The outer key is the text id; each inner dictionary has exactly the keys "en" and "da".
        /// </summary>
        static Dictionary<string, Dictionary<string, string>> strings = new Dictionary<string, Dictionary<string, string>>();
        /// <summary>
        /// Lookups use this value directly as the inner key, so only "da" or "en" find a text; any
        /// other value, including null, gives an empty string.
        /// </summary>
        public static string CountryCode { get; set; }
        public static string StorageFolder { get; set; }
        #endregion

        /// <summary>
        /// Initializes the strings.
        /// </summary>
        public static void InitStrings()
        {
            // Creating a new dictionary means calling this again rebuilds the table instead of
            // failing on existing keys, and it drops anything added earlier.
            strings = new Dictionary<string, Dictionary<string, string>>();

            AddStringItem("app_title", "Håndbold");

            AddStringItem("teamcard", "Holdkort");
            AddStringItem("the_teamcard", "Holdkortet");
            AddStringItem("teamcard_opponent", "Modstander holdkort");

            AddStringItem("opponent", "Modstander");

            AddStringItem("error", "Fejl");
            AddStringItem("server_error", "Serverfejl");
            AddStringItem("data_loading_error", "Hovsa! Der opstod desværre en fejl under indlæsning af data. Prøv venligst igen.");

            AddStringItem("info", "Info");

            AddStringItem("ok", "OK");
            AddStringItem("cancel", "Annuller");
            AddStringItem("yes", "Ja");
            AddStringItem("no", "Nej");
            AddStringItem("undo", "Fortryd");
            AddStringItem("search", "Søg");
            AddStringItem("back_to_search", "Tilbage til søg");
            AddStringItem("close", "Luk");
            AddStringItem("add", "Tilføj");
            AddStringItem("remove", "Fjern");
            AddStringItem("delete", "Slet");
            AddStringItem("save", "Gem");

            AddStringItem("changes", "ændringer");

            AddStringItem("edit", "Rediger");
            AddStringItem("continue", "Fortsæt");
            AddStringItem("next", "Næste");
            AddStringItem("from", "Fra");
            AddStringItem("to", "Til");
            AddStringItem("me", "Mig");
            AddStringItem("fictitious", "Fiktiv");

            AddStringItem("player", "Spiller");
            AddStringItem("playername", "Spillernavn");
            AddStringItem("my_teams", "Mine hold");
            AddStringItem("club_teams", "Foreningens hold");
            AddStringItem("available_matches", "Tilgængelige kampe");
            AddStringItem("matches", "Kampe");
            AddStringItem("choose", "Vælg");
            AddStringItem("pick", "Vælg");
            AddStringItem("insert", "Indsæt");

            AddStringItem("without", "Uden");
            AddStringItem("not_chosen", "Ikke valgt");
            AddStringItem("year", "År");
            AddStringItem("year2", "Årgang");
            AddStringItem("date", "Dato");
            AddStringItem("number", "Nummer");
            AddStringItem("number_short", "Nr.");
            AddStringItem("shirt_number", "Trøjenummer");
            AddStringItem("shirt", "Trøje");
            AddStringItem("dispensation", "Dispensation");
            AddStringItem("uPlayer", "U-Spiller");
            AddStringItem("name", "Navn");
            AddStringItem("first_name", "Fornavn");
            AddStringItem("middle_name", "Mellemnavn");
            AddStringItem("last_name", "Efternavn");
            AddStringItem("gender", "Køn");
            AddStringItem("squad", "Trup");

            AddStringItem("please", "Venligst");
            AddStringItem("teamcard_choose_side_dialog_message", "Du har mulighed for at sætte holdkort for begge hold til denne kamp. Vælg hjemmeholdet eller udeholdet.");
            AddStringItem("the_hometeam", "Hjemmeholdet");
            AddStringItem("the_awayteam", "Udeholdet");

            AddStringItem("team", "Hold");

            AddStringItem("loading_data", "Henter data");

            AddStringItem("no_squads_available_long", "Der blev ikke fundet tilgængelige trupper");
            AddStringItem("no_squads_available_short", "Ingen tilgængelige trupper");
            AddStringItem("no_team_available_short", "Ingen tilgængelige hold");

            AddStringItem("error_loading_squads", "Hovsa! Der opstod desværre en fejl under indlæsning af trupper");
            AddStringItem("woops_error_while_loading_", "Hovsa! Der opstod desværre en fejl under indlæsning af");
            AddStringItem("search_from_topnav", "Søg efter spillere via søgeknappen foroven");

            AddStringItem("searchresult_empty", "Søgningen gav intet resultat");

            AddStringItem("birthdate", "Fødselsdato");
            AddStringItem("birthday", "Fødselsdag");

            AddStringItem("changes_saved", "Ændringerne blev gemt");

            AddStringItem("error_saving_changes", "Hov! Der opstod desværre en fejl da ændringerne skulle gemmes.");
            AddStringItem("error_processing", "Hov! Der opstod desværre en under processen.");
            AddStringItem("error_deleting", "Hov! Der opstod desværre en fejl under sletningen.");
            AddStringItem("retry", "Prøv igen.");
            AddStringItem("retry_please", "Vær venlig at prøve igen.");

            // "squad" is added a second time. The indexer assignment in AddStringItem overwrites
            // the entry, so the later text wins; it is the same text here.
            AddStringItem("squad", "Trup");
            AddStringItem("squads", "Trupper");

            AddStringItem("no_matches_available", "Der er ingen kampe tilgængelige");

            AddStringItem("no_message_subject", "Intet emne");
            AddStringItem("no_message_body", "Denne besked har intet indhold");

            AddStringItem("confirm", "Bekræft");


            AddStringItem("teamcard_noaccess", "Du har ikke adgang til holdkort-redigering. Kontakt din forening for mere info.");
            // The {0} placeholder is returned unformatted; the caller fills it with string.Format.
            AddStringItem("teamcard_remove_confirmation_message", "Vil du fjerne {0} fra holdkortet?");

            AddStringItem("teamcard_responsible", "Holdansvarlig");
            // The line breaks are inserted once, while the table is built, using the platform's
            // newline sequence.
            AddStringItem("teamcard_apply_responsibility_confirmation_message", string.Format("Der er ikke påsat en ansvarlig person for dette holdkort{0}{0}Ønsker du at påsætte dig selv?", Environment.NewLine));
            AddStringItem("teamcard_responsibility_applied_message", "Du er nu ansvarlig for dette holdkort.");

            AddStringItem("teamcard_noteamcardplayers", "Der er i øjeblikket ingen spillere på holdkortet.");

            AddStringItem("apply1", "Påfør");
            AddStringItem("apply2", "Angiv");
            AddStringItem("apply3", "Påsæt");

            AddStringItem("not_applied1", "Ikke påført");
            AddStringItem("not_applied2", "Ikke angivet");
            AddStringItem("not_applied3", "Ikke påsat");

            AddStringItem("born", "Født");
            AddStringItem("user_gender_male", "Mand");
            AddStringItem("user_gender_female", "Kvinde");

            AddStringItem("officials", "Officials");
            AddStringItem("own1", "Egen");
            AddStringItem("own2", "Egne");
            AddStringItem("address", "Adresse");

            AddStringItem("teamcard_officials_loadfailure", "Officials kunne desværre ikke hentes da der opstod en fejl.");
            AddStringItem("teamcard_officials_search_blocked", "Officials blev ikke indlæst korrekt og søgningen er derfor deaktiveret");

            AddStringItem("copy", "Kopier");
            AddStringItem("teamcard_set_from_previous_confirm", "Vil du kopiere holdkortet fra seneste kamp?");

            AddStringItem("teamcard_shirt_number_not_available_message", "Trøjenummer {0} er allerede anvendt på holdkortet");
            AddStringItem("teamcard_shirt_number_not_available_option", "Vil du indsætte {0} uden trøjenummer? Du kan ændre det senere via holdkortsiden");

            AddStringItem("teamcard_legal_illegal", "Anmeldt ulovligt hold");

            AddStringItem("myactivities", "Mine aktiviteter");
            AddStringItem("activities_nopersons", "Der er i øjeblikket ingen personer tilføjet til aktiviteten.");
            AddStringItem("activities_notasks", "Der er i øjeblikket ingen opgaver tilføjet til aktiviteten.");

            AddStringItem("no_activities_available", "Der er ingen aktiviteter tilgængelige");
            AddStringItem("no_clubtask_available", "Der er ingen foreningsopgaver tilgængelige");

            AddStringItem("dhfactivity", "Kalender");
            AddStringItem("clubtask_notavailable", "Foreningsopgaven er ikke tilgængelige");

            AddStringItem("teamtraining_remove_confirmation_message", "Vil du fjerne {0} fra holdet?");

            AddStringItem("training_add_training_team", "Tilføj træning til hold");
            AddStringItem("training_clicktoadd", "Tryk her for at tilføje");

            AddStringItem("clubtask", "Foreningsopgave");
            AddStringItem("no_trainingshares_available", "Træningen er ikke delt med nogen");
        }

        private static void AddStringItem(string key, string danish)
        {
            // The English text is always an empty string through this overload.
            AddStringItem(key, danish, "");
        }
        private static void AddStringItem(string key, string danish, string english)
        {
            var item = new Dictionary<string, string>();
            item["en"] = english;
            item["da"] = danish;

            // Indexer assignment, unlike Add, does not throw on a duplicate key; it replaces the
            // earlier entry.
            strings[key] = item;
        }

        /// <summary>
        /// Gets the string.
        /// </summary>
        /// <returns>The string.</returns>
        /// <param name="key">Key.</param>
        public static string GetString(string key)
        {
            try
            {
                // A missing key or country code throws KeyNotFoundException and a null one throws
                // ArgumentNullException; both are caught and give an empty string.
                return strings[key][TranslationManager.CountryCode];
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Gets the specified key.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns></returns>
        public static string Get(string key)
        {
            // This is the same lookup as GetString, with the same empty-string result for any
            // missing key or country code.
            try
            {
                return strings[key][TranslationManager.CountryCode];
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Gets the combined.
        /// </summary>
        /// <returns>The combined.</returns>
        /// <param name="keys">Keys.</param>
        public static string GetCombined(params string[] keys)
        {
            // Passes the keys on as a list, so both overloads share one joining routine.
            return GetCombined(keys.ToList());
        }
        /// <summary>
        /// Gets the combined.
        /// </summary>
        /// <returns>The combined.</returns>
        /// <param name="keys">Keys.</param>
        public static string GetCombined(List<string> keys)
        {
            try
            {
                // An empty key list gives an empty string.
                var returnValue = "";
                var first = true;
                foreach (var key in keys)
                {
                    var value = Get(key);
                    // The first text is kept as it is; each later one is lowercased and prefixed
                    // with a space. With CountryCode "da", keys "error" and "server_error" give
                    // "Fejl" + " serverfejl" = "Fejl serverfejl". An unknown later key adds a lone
                    // space.
                    returnValue += first ? value : string.Format(" {0}", value.ToLower());
                    first = false;
                }

                return returnValue;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }
    }

    /// <summary>
    /// Translation string item.
    /// </summary>
    public class TranslationStringItem
    {
        /// <summary>
        /// Holds one Danish and one English text as a pair; TranslationManager stores its texts in
        /// inner dictionaries rather than in this type.
        /// </summary>
        public string Danish { get; set; }
        public string English { get; set; }

        public TranslationStringItem(string danish, string english)
        {
            this.Danish = danish;
            this.English = english;
        }
    }

}
