/*
 * One setting row: its name and its value as text.
 */
namespace RalreLor
{
    public class Setting
    {
        public string Name { get; set; }
        public string Value { get; set; }

        public Setting(string _name, string _value)
        {
            Name = _name;
            Value = _value;
        }
    }
}
