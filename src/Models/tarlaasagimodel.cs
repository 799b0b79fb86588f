/*
 * Pairs a result envelope (status flag, content list, error list) with the item type
 * tarlaasagimodel. That item's liste_numarasi and paket setters pass their own names to the
 * inherited OnPropertyChanged.
 */
using ERP_app.ViewModels;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace ERP_app.Models
{
    public class tarlaasagimodelrootobject
    {
        public bool status { get; set; }
        public List<tarlaasagimodel> content { get; set; }
        public List<object> error { get; set; }
    }

    public class tarlaasagimodel : BaseViewModel
    {
        public string sira { get; set; }
        /// <summary>
        /// Public backing field, so writing it directly skips the setter and raises no change
        /// notification.
        /// </summary>
        public string _liste_numarasi;

        public string liste_numarasi
        {
            get
            {
                return _liste_numarasi;
            }

            set
            {
                _liste_numarasi = value;
                OnPropertyChanged("liste_numarasi");
            }
        }

        public string _paket;

        public string paket
        {
            get
            {
                return _paket;
            }

            set
            {
                _paket = value;
                // The string must match the property name exactly, so renaming the property needs
                // this literal updated too.
                OnPropertyChanged("paket");
            }
        }
    }


}
