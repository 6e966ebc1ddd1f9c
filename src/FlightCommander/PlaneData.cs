/*
 * Holds a plane's texture name, port type and speed.
 */
namespace FlightCommander
{
    class PlaneData
    {
        public string TexName;
        public ePortType PortType;
        public float Speed;
    }
}
