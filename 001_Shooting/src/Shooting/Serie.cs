/*
 * Holds a series name together with its number as public fields.
 */
namespace Shooting
{
    public class Serie
    {
        public string Name;
        public int Nr;

        public Serie(string name, int nummer)
        {
            Name = name;
            Nr = nummer;
        }
    }
}
