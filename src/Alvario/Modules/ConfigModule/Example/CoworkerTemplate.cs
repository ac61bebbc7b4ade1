/*
 * A ConfigItem subtype with integer Age and Weight fields and a field of the two-value Genders
 * enum.
 */
namespace Alvario.Modules.ConfigModule.Example
{
    public class CoworkerTemplate : ConfigItem
    {
        public enum Genders
        {
            Male, Female
        }

        public int Age;
        public int Weight;
        public Genders Gender;
    }
}
