/*
 * The display models the UI compares GameController's device model with.
 */
public static class DisplayModel
{
    public const Kakera.DeviceModel IPHONE4 = Kakera.DeviceModel.IPHONE4;
}
