/*
 * Plain data classes: irsaliyemodelrootobject carries a status flag, an untyped error list and the
 * content list of irsaliyemodel rows. Each row keeps its fields as strings, dates and numbers such
 * as tarih, agirlik and adet included, so any arithmetic on them needs parsing first; only
 * index_text is an int.
 */
using System.Collections.Generic;

namespace ERP_app.Models
{
    public class irsaliyemodel
    {
        public string irsaliye_id { get; set; }
        public string irsaliye_no { get; set; }
        public string tarih { get; set; }
        public string tarih_text { get; set; }
        public string listenumarasi { get; set; }
        public string Yuklenici { get; set; }
        public string on_plaka { get; set; }
        public string gidecegi_il_ilce { get; set; }
        public string agirlik { get; set; }
        public string direk { get; set; }
        public string aciklama { get; set; }
        public string adet { get; set; }
        public int index_text { get; set; }
    }

    public class irsaliyemodelrootobject
    {
        public bool status { get; set; }
        public List<irsaliyemodel> content { get; set; }
        public List<object> error { get; set; }
    }
}
