/*
 * Two static helpers: one reports whether a string parses as a JSON object, the other reads a
 * whole file into a byte array one byte at a time.
 */
using Newtonsoft.Json.Linq;
using System.IO;

namespace ERP_app.Services
{
    public class ApiServices
    {
        public static bool isValidJSON(string json)
        {
            try
            {
                // Parse throws on malformed text or a top-level array, and the bare catch turns
                // any such exception into false.
                JObject.Parse(json);
                return true;
            } catch
            {
                return false;
            }
        }

        public static byte[] ConvertImageToByteArray(string imagePath)
        {
            byte[] byteArray = null;
            using (BinaryReader image = new BinaryReader(new FileStream(imagePath, FileMode.Open, FileAccess.Read)))
            {
                // The buffer is sized to the full stream length; a missing file throws from the
                // FileStream constructor, uncaught here.
                byteArray = new byte[image.BaseStream.Length];
                for (int i = 0; i < image.BaseStream.Length; i++)
                {
                    byteArray[i] = image.ReadByte();
                }
            }
            return byteArray;
        }
    }
}
