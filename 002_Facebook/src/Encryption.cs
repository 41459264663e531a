/*
 * Base of the ciphers the game uses for its server calls (text) and its downloaded bundles (bytes).
 */
public abstract class Encryption
{
    public abstract string Encrypt(string text, string key);

    public abstract string Decrypt(string text, string key);

    public abstract byte[] Decrypt(byte[] data, string key);
}
