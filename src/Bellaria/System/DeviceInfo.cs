/*
 * Plain data holder describing the device's hardware and identity; Id can only be set from inside
 * the class.
 */
namespace Bellaria.System
{
    public class DeviceInfo
    {
        public string Id { get; private set; }
        public string UniqueId { get; set; }
        public string Manufacturer { get; set; }
        public string Model { get; set; }
        public string GraphicsDeviceName { get; set; }
        public int GraphicsMemory { get; set; }
        public int SystemMemory { get; set; }
    }
}
