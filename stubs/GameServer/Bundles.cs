// Stand-in for the content server's Languages and Config asset bundles, in the engine stand-in's format
// (a zip of named assets): the outer bundle's "mainAsset" holds the DES-encrypted bytes of an inner bundle
// whose assets are the files of 002_Facebook/Languages or 002_Facebook/Config, each named by its file name.
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace GameServer
{
    public static class Bundles
    {
        public static readonly string[] Names = { "Languages", "Config" };

        // Bundle name -> bytes served at /bundles/<name>.
        public static Dictionary<string, byte[]> Build(string contentDir, string fileKey)
        {
            Dictionary<string, byte[]> built = new Dictionary<string, byte[]>();
            foreach (string name in Names)
            {
                string folder = Path.Combine(contentDir, "002_Facebook", name);
                string[] files = Directory.GetFiles(folder);
                System.Array.Sort(files, System.StringComparer.Ordinal);
                byte[] inner = Zip(files, null);
                byte[] outer = Zip(null, Des.Encrypt(inner, fileKey));
                built[name] = outer;
            }
            return built;
        }

        // A zip of the files by name, or of one entry "mainAsset.bytes" holding mainAsset.
        static byte[] Zip(string[] files, byte[] mainAsset)
        {
            MemoryStream ms = new MemoryStream();
            using (ZipArchive zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
            {
                if (mainAsset != null)
                {
                    using (Stream s = zip.CreateEntry("mainAsset.bytes").Open()) s.Write(mainAsset, 0, mainAsset.Length);
                }
                else
                {
                    foreach (string file in files)
                        zip.CreateEntryFromFile(file, Path.GetFileName(file));
                }
            }
            return ms.ToArray();
        }
    }
}
