/*
 * One personnel record and its reply wrapper. Unlike the list replies, content here is a single
 * object.
 */
using ERP_app.ViewModels;
using System;
using System.Collections.Generic;
namespace ERP_app.Models
{
    /// <summary>
    /// It derives from BaseViewModel, but none of its properties raise change notifications.
    /// </summary>
    public class personelmodel : BaseViewModel
    {
        public string id { get; set; }
        public string adi { get; set; }
        public string soyadi { get; set; }
        public string tc_kimlik_no { get; set; }
        public string gorevi { get; set; }
        public string telefon { get; set; }
        public string kan_grubu { get; set; }
        /// <summary>
        /// The dates are DateTime values. A field absent from the JSON leaves DateTime.MinValue.
        /// </summary>
        public DateTime dogum_tarihi { get; set; }
        public DateTime ise_giris_tarihi { get; set; }
        public string kart_no { get; set; }
        public string maas { get; set; }
        public string guncelleme { get; set; }
        public string durum { get; set; }
        /// <summary>
        /// This field is typed as object, so it accepts null or any JSON value, unlike the two
        /// DateTime fields.
        /// </summary>
        public object isten_cikis_tarihi { get; set; }
        public string sifre { get; set; }
    }

    public class personelmodelrootobject
    {
        public bool status { get; set; }
        public personelmodel content { get; set; }
        public List<object> error { get; set; }
    }
}
