/*
 * Shapes a JSON reply made of a status flag, a list of kullanicilarmodel records and an error
 * list. Every record field is plain string text.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
namespace ERP_app.Models
{
    public class kullanicilarmodel
    {
        public string Kullanici { get; set; }
        public string AppSifre { get; set; }
        public string Sevkiyat { get; set; }
        public string Kantar { get; set; }
    }

    public class kullanicilarmodelrootobject
    {
        public bool status { get; set; }
        public List<kullanicilarmodel> content { get; set; }
        /// <summary>
        /// The elements are untyped, so errors of any JSON shape deserialize.
        /// </summary>
        public List<object> error { get; set; }
    }
}
