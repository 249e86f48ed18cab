// Stand-in for Microsoft.Graph (SDK v4): request options (query and header options).
namespace Microsoft.Graph
{
    public abstract class Option
    {
        protected Option(string name, string value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; }
        public string Value { get; }
    }

    public class QueryOption : Option
    {
        public QueryOption(string name, string value) : base(name, value)
        {
        }
    }

    public class HeaderOption : Option
    {
        public HeaderOption(string name, string value) : base(name, value)
        {
        }
    }
}
