namespace TalreLio.DAL.WebService
{
    public class RequestParameter
    {
        public string Name { get; set; }
        public string Value { get; set; }

        public RequestParameter(string name, string value)
        {
            Name = name;
            Value = value;
        }
    }
}
