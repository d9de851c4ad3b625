/*
 * Writes diagnostic text to the SessionLog table and exports selected tables as
 * semicolon-separated text. Exception entries are formatted into pipe-delimited strings and stored
 * through AddSessionLogEntry, which stamps each row with the current local tick count. Both dump
 * methods follow one procedure: load the rows for a recognised table name, read the type's public
 * fields by reflection with any field named ID moved first, emit a header line of field names,
 * then one line per row, passing string columns that DbFactory reports as secure through ToSecure.
 */
using System;

using System.Collections.Generic;
using System.Reflection;
using TalreLio.DAL.SQLite;
using TalreLio.DAL.SQLite.Entity;
using TalreLio.Diagnostics;

namespace TalreLio.Helper
{
    //-------------------------------------------------------------------------
    public class DBHelper
    {
        //---------------------------------------------------------------------
        public static void AddExceptionEntry(string customMessage, Exception ex)
        {
            // Pipe-separated parts: a kind tag, the caller's text, the exception message and the
            // name MethodIdentifier.GetName returns for these arguments; a null ex throws here
            // before anything is logged.
            string str = string.Format("exception|Custom message: {0}|Exception message: {1}|Method: {2}",
                                        customMessage,
                                        ex.Message,
                                        MethodIdentifier.GetName(2, true));
            AddSessionLogEntry(str);
        }

        //---------------------------------------------------------------------
        public static void AddExceptionEntry(Exception ex)
        {
            // Same layout as the overload above, without the custom message part.
            string str = string.Format("exception|Exception message: {0}|Method: {1}",
                                        ex.Message,
                                        MethodIdentifier.GetName(2, true));
            AddSessionLogEntry(str);
        }

        //---------------------------------------------------------------------
        public static void AddSessionLogEntry(string logText)
        {
            // Ticks holds DateTime.Now.Ticks, local clock time in 100-nanosecond units.
            SessionLog sessionLog = new SessionLog()
            {
                Ticks = DateTime.Now.Ticks,
                Value = logText
            };

            sessionLog.Save();
        }

        //---------------------------------------------------------------------
        public static string GetCsvDumpForTable(string tableName)
        {
            // Built by string concatenation; the header and each row end with Environment.NewLine.
            string result = string.Empty;

            List<Table> list = new List<Table>();
            Type t;
            FieldInfo[] fields = null;
            // Matching is case-insensitive; a null name throws before any lookup.
            switch (tableName.ToLower())
            {
                // Each case copies the rows into a List<Table> so the shared formatting below can
                // treat all tables alike, and records the concrete type whose public fields become
                // the columns.
                case "sessionlog":
                    var sessionLogs = SessionLog.GetAll();
                    foreach (var sessionLog in sessionLogs)
                    {
                        list.Add(sessionLog);
                    }
                    t = typeof(SessionLog);
                    fields = t.GetFields();
                    break;
                case "useraccount":
                    var userAccounts = UserAccount.GetAll();
                    foreach (var userAccount in userAccounts)
                    {
                        list.Add(userAccount);
                    }
                    t = typeof(UserAccount);
                    fields = t.GetFields();
                    break;
                case "facebookuser":
                    var facebookUsers = FacebookUser.GetAll();
                    foreach (var facebookUser in facebookUsers)
                    {
                        list.Add(facebookUser);
                    }
                    t = typeof(FacebookUser);
                    fields = t.GetFields();
                    break;
                // Unknown names return this text instead of throwing, so callers must check for
                // it.
                default:
                    return "INVALID_TABLENAME";
            }

            // Any field named ID in any letter case goes first while the rest keep reflection
            // order; for fields Ticks, Id, Value the header becomes Id;Ticks;Value.
            var newFields = new List<FieldInfo>();
            foreach (var fi in fields)
            {
                if (fi.Name.ToUpper() == "ID")
                {
                    newFields.Insert(0, fi);
                }
                else
                {
                    newFields.Add(fi);
                }
            }

            for (int i = 0; i < newFields.Count; i++)
            {
                string fn = newFields[i].Name;
                result += fn + ";";
            }

            // TrimEnd drops the separator after the last name before the line break.
            result = result.TrimEnd(';') + Environment.NewLine;

            for (int j = 0; j < list.Count; j++)
            {
                for (int i = 0; i < newFields.Count; i++)
                {
                    string fn = newFields[i].Name;
                    try
                    {
                        // Stays "null" when a string field holds null, because the inner catch
                        // swallows the failed ToString call.
                        string fv = "null";

                        // The field is looked up again by name on the row's runtime type.
                        FieldInfo fi = list[j].GetType().GetField(fn);

                        // Only string fields are checked with DbFactory.IsSecureColumn; values of
                        // secure columns are written after ToSecure.
                        if (fi.FieldType.UnderlyingSystemType.Name == "String")
                        {
                            try
                            {
                                fv = DbFactory.Instance.IsSecureColumn(fi) ? fi.GetValue(list[j]).ToString().ToSecure() : fi.GetValue(list[j]).ToString();
                            }
                            catch (Exception)
                            {
                            }
                        }
                        else
                        {
                            // Non-string values use their own ToString, so numbers and dates
                            // follow the current culture.
                            fv = fi.GetValue(list[j]).ToString();
                        }
                        result += fv+";";
                    }
                    catch (Exception ex)
                    {
                        // A field that cannot be read is reported on the console and no value is
                        // written for it in this row.
                        Console.WriteLine("Failure reading field: {0} -> {1}", fn, ex.Message);
                    }
                }
                result = result.TrimEnd(';') + Environment.NewLine;
            }
            return result;
        }

        //---------------------------------------------------------------------
        public static string GetTopCsvDumpForTable(string tableName, int numberOfRows, bool descending = false)
        {
            // Same CSV procedure as GetCsvDumpForTable, but loads at most numberOfRows rows.
            string result = string.Empty;

            List<Table> list = new List<Table>();
            Type t;
            FieldInfo[] fields = null;
            switch (tableName.ToLower())
            {
                case "sessionlog":
                    // Only sessionlog is handled here; descending picks GetTopByIdDesc, otherwise
                    // GetTopByIdAsc.
                    var sessionLogs = descending ? SessionLog.GetTopByIdDesc(numberOfRows) : SessionLog.GetTopByIdAsc(numberOfRows);
                    foreach (var sessionLog in sessionLogs)
                    {
                        list.Add(sessionLog);
                    }
                    t = typeof(SessionLog);
                    fields = t.GetFields();
                    break;
                // Any other name returns the same text as the full dump.
                default:
                    return "INVALID_TABLENAME";
            }

            var newFields = new List<FieldInfo>();
            foreach (var fi in fields)
            {
                if (fi.Name.ToUpper() == "ID")
                {
                    newFields.Insert(0, fi);
                }
                else
                {
                    newFields.Add(fi);
                }
            }

            for (int i = 0; i < newFields.Count; i++)
            {
                string fn = newFields[i].Name;
                result += fn + ";";
            }

            result = result.TrimEnd(';') + Environment.NewLine;

            for (int j = 0; j < list.Count; j++)
            {
                for (int i = 0; i < newFields.Count; i++)
                {
                    string fn = newFields[i].Name;
                    try
                    {
                        string fv = "null";

                        FieldInfo fi = list[j].GetType().GetField(fn);

                        if (fi.FieldType.UnderlyingSystemType.Name == "String")
                        {
                            try
                            {
                                fv = DbFactory.Instance.IsSecureColumn(fi) ? fi.GetValue(list[j]).ToString().ToSecure() : fi.GetValue(list[j]).ToString();
                            }
                            catch (Exception)
                            {
                            }
                        }
                        else
                        {
                            fv = fi.GetValue(list[j]).ToString();
                        }
                        result += fv + ";";
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine("Failure reading field: {0} -> {1}", fn, ex.Message);
                    }
                }
                // Each row ends with one newline, so n rows give n+1 lines counting the header.
                result = result.TrimEnd(';') + Environment.NewLine;
            }
            return result;
        }
    }
}
