/*
 * Plain shape of a reply that lists siparislermodel rows. Every field, including the dates and
 * ToplamAg, is a string, so any parsing happens wherever the values are read.
 */
using System.Collections.Generic;

namespace ERP_app.Models
{
    public class siparislermodel
    {
        public string ListeNumarasi { get; set; }
        public string Yuklenici { get; set; }
        public string Adres { get; set; }
        public string Yetkili { get; set; }
        public string Telefon { get; set; }
        public string EMail { get; set; }
        public string IsinAdi { get; set; }
        public string Kurum { get; set; }
        public string IsinTuru { get; set; }
        /// <summary>
        /// These dates stay as received text, so sorting them compares characters rather than
        /// dates.
        /// </summary>
        public string SozlesmeTarihi { get; set; }
        public string SevkiyatTarihi { get; set; }
        public string ToplamAg { get; set; }
        public string ListeDisi { get; set; }
        public string SiparisDurumu { get; set; }
    }

    public class siparislermodelrootobject
    {
        public bool status { get; set; }
        public List<siparislermodel> content { get; set; }
        /// <summary>
        /// Elements are untyped, so any JSON error shape deserializes.
        /// </summary>
        public List<object> error { get; set; }
    }
}
