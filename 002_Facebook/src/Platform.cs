/*
 * The platform the build is for; its name goes into the update list address and the server calls.
 */
public enum Platform
{
    Android
}
