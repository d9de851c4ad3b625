// The replacement of the app's web service: method registry, request splitting and reply writing.
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Json;
using System.Xml.Linq;

namespace AppService
{
    /// <summary>One request: the positional path values, the decoded POST payload and the asked format.</summary>
    public class Call
    {
        public DataSet Data;
        public string Method;
        public string[] Args;
        public XElement Body;
        public bool Json;
        public string BaseUrl;

        public string Arg(int i) => i < Args.Length ? Args[i] : "";
        public int IntArg(int i) => int.TryParse(Arg(i), out var v) ? v : 0;
        public DateTime? DateArg(int i) => Service.ParseDate(Arg(i));
        public string Field(string name) => Body?.Element(name)?.Value ?? "";
    }

    public class Service
    {
        static readonly string[] DateFormats = { "yyyy-MM-ddTHH:mm:ss", "yyyy-MM-dd", "yyyyMMdd", "dd-MM-yyyy", "dd-MM-yyyy HH:mm", "yyyy-MM-dd HH:mm:ss" };
        readonly Dictionary<string, Func<Call, object>> handlers = new(StringComparer.OrdinalIgnoreCase);
        static readonly JsonSerializerOptions JsonOptions = new() { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
        public DataSet Data { get; }

        public Service(DataSet data) { Data = data; }

        /// <summary>Registers a method name ("GetRows", "V2/GetUser"); the handler returns an XElement (XML), a string (as is) or an object (JSON).</summary>
        public void Add(string method, Func<Call, object> handler) => handlers[method] = handler;

        public IResult Handle(HttpContext ctx, string rawPath, string body)
        {
            var segs = rawPath.TrimStart('/').Split('/').Select(Uri.UnescapeDataString).ToList();
            bool json = false;
            if (segs.Count > 1 && (segs[^1].Equals("xml", StringComparison.OrdinalIgnoreCase) || segs[^1].Equals("json", StringComparison.OrdinalIgnoreCase)))
            {
                json = segs[^1].Equals("json", StringComparison.OrdinalIgnoreCase);
                segs.RemoveAt(segs.Count - 1);
            }
            int take = segs.Count > 1 && handlers.ContainsKey(segs[0] + "/" + segs[1]) ? 2 : 1;
            string method = string.Join("/", segs.Take(take));
            if (!handlers.TryGetValue(method, out var handler))
                return Results.Text("Unknown method " + method, statusCode: 404);
            var call = new Call
            {
                Data = Data, Method = method, Args = segs.Skip(take).ToArray(), Json = json,
                Body = ParsePayload(body), BaseUrl = $"{ctx.Request.Scheme}://{ctx.Request.Host}"
            };
            object result;
            lock (Data) result = handler(call);
            return Reply(ctx, result);
        }

        public IResult Reply(HttpContext ctx, object result) => result switch
        {
            XElement x => Results.Text(x.ToString(SaveOptions.DisableFormatting), "application/xml; charset=utf-8", Encoding.UTF8),
            string s => Results.Text(s, "text/plain; charset=utf-8", Encoding.UTF8),
            _ => Results.Text(JsonSerializer.Serialize(result, JsonOptions), "application/json; charset=utf-8", Encoding.UTF8)
        };

        /// <summary>Parses a Payload body; element text that is itself escaped XML is parsed again, at any depth.</summary>
        public static XElement ParsePayload(string body)
        {
            if (string.IsNullOrWhiteSpace(body) || !body.TrimStart().StartsWith("<")) return null;
            var root = XElement.Parse(body.Trim());
            Expand(root);
            return root;
        }

        static void Expand(XElement e)
        {
            if (!e.HasElements && e.Value.TrimStart().StartsWith("<"))
            {
                try { e.ReplaceNodes(XElement.Parse("<r>" + e.Value + "</r>").Nodes()); } catch (System.Xml.XmlException) { }
            }
            foreach (var child in e.Elements().ToList()) Expand(child);
        }

        /// <summary>A date in a path or payload: DateTime ticks or one of the usual text forms.</summary>
        public static DateTime? ParseDate(string s)
        {
            if (string.IsNullOrWhiteSpace(s) || s == "0") return null;
            if (s.Length >= 15 && long.TryParse(s, out var ticks)) return new DateTime(ticks);
            return DateTime.TryParseExact(s, DateFormats, CultureInfo.InvariantCulture, DateTimeStyles.None, out var d) ? d : null;
        }
    }

    /// <summary>Builds reply XML: X.El("Row", ("ID", 1), ("Name", "A"), childElement).</summary>
    public static class X
    {
        public static string Text(object v) => v switch
        {
            null => "",
            bool b => b ? "true" : "false",
            DateTime d => d.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture),
            IFormattable f => f.ToString(null, CultureInfo.InvariantCulture),
            _ => v.ToString()
        };

        public static XElement El(string name, params object[] parts) =>
            new XElement(name, parts.Select(p => p is ITuple t ? new XElement((string)t[0], Text(t[1])) : p));

        public static XElement List(string itemName, IEnumerable<XElement> items) => new XElement("ArrayOf" + itemName, items);
    }
}
