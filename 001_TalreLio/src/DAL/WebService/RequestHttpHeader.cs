namespace TalreLio.DAL.WebService
{
    public class RequestHttpHeader
    {
        public string Name { get; set; }
        public string Value { get; set; }

        public RequestHttpHeader(string name, string value)
        {
            Name = name;
            Value = value;
        }
    }
}
