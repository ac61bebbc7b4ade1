/*
 * A ConfigItem subtype that holds three public float values: Speed, Acceleration and Handling.
 */
namespace Alvario.Modules.ConfigModule.Example
{
    public class CarTemplate : ConfigItem
    {
        public float Speed;
        public float Acceleration;
        public float Handling;
    }
}
