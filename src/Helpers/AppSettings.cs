/*
 * Holds the server base addresses as static, writable strings; ApiUrl is RootUrl plus api/, and
 * GenelSunucu repeats RootUrl, so changing one does not change the others.
 */
namespace ERP_app
{
    public static class AppSettings
    {
        public static string ApiUrl = "http://panel.factory-erp.example:22551/api/";
        public static string RootUrl = "http://panel.factory-erp.example:22551/";

        // Fabrikanın yerel ağındaki sunucu ve dışarıdan erişilen sunucu
        public static string YerelSunucu = "http://192.168.1.2/";
        public static string GenelSunucu = "http://panel.factory-erp.example:22551/";
    }
}
