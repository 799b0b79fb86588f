/*
 * Plain data shape for a reply that lists saharaporumodel rows under content, beside a status flag
 * and an error list. No property raises change notifications.
 */
using System.Collections.Generic;

namespace ERP_app.Models
{
    public class saharaporumodel
    {
        public string fabrika_bolumu { get; set; }
        public string sira { get; set; }
        public string liste_numarasi { get; set; }
        public string paket { get; set; }
        /// <summary>
        /// This field is typed as object rather than string, so a JSON null, number or nested value
        /// all deserialize.
        /// </summary>
        public object galvaniz { get; set; }
        public string siyah_arac { get; set; }
        public string beyaz_arac { get; set; }
        public string aciklama { get; set; }
        public string tarih { get; set; }
    }

    public class saharaporumodelrootobject
    {
        public bool status { get; set; }
        public List<saharaporumodel> content { get; set; }
        public List<object> error { get; set; }
    }
}
