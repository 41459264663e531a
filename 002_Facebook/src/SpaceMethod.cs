/*
 * The letter spacing rules of the UI labels.
 */
public enum SpaceMethod
{
    Default,
    Origin,
    CnX1Y8_OtherX1Y4,
    CnX1Y8_EnX1Y4_OtherX1Y0
}
