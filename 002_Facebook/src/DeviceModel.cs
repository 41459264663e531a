/*
 * The display model of the device, set on GameController for devices the game can't detect; the UI
 * camera sizes itself by it.
 */
namespace Kakera
{
    public enum DeviceModel
    {
        Other,
        IPHONE4
    }
}
