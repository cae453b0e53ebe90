// Stand-in for Lunar Console's CVar (LunarConsolePlugin): a named console variable that keeps its value.
namespace LunarConsolePlugin
{
    public class CVar
    {
        private readonly string defaultValue;

        public CVar(string name, string defaultValue)
        {
            Name = name;
            this.defaultValue = defaultValue;
            Value = defaultValue;
        }

        public string Name { get; private set; }
        public string Value { get; set; }

        public bool IsDefault
        {
            get { return Value == defaultValue; }
        }
    }
}
