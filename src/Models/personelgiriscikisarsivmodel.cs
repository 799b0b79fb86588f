/*
 * Holds one archive record and its status/content/error reply. The tarih, deger_txt and renk
 * properties raise change notifications through BaseViewModel, so bound views refresh when those
 * properties are reassigned.
 */
using ERP_app.ViewModels;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Drawing;

namespace ERP_app.Models
{
    public class personelgiriscikisarsivmodel : BaseViewModel
    {
        /// <summary>
        /// Unlike the three properties below, these auto-properties raise no notification when they
        /// change.
        /// </summary>
        public string tc_kimlik_no { get; set; }
        public string tur { get; set; }
        public string deger { get; set; }
        /// <summary>
        /// The backing fields are public, so writing to _tarih, _deger_txt or _renk directly skips
        /// OnPropertyChanged.
        /// </summary>
        public string _tarih;

        public string tarih
        {
            get { return _tarih; }
            set
            {
                _tarih = value;
                // The name passed here must match the property name exactly, or bindings on tarih
                // are not refreshed.
                OnPropertyChanged("tarih");

            }
        }

        public string _deger_txt;

        public string deger_txt
        {
            get { return _deger_txt; }
            set
            {
                _deger_txt = value;
                OnPropertyChanged("deger_txt");

            }
        }

        /// <summary>
        /// System.Drawing.Color is a struct, so an unassigned renk is Color.Empty.
        /// </summary>
        public Color _renk;

        public Color renk
        {
            get
            {
                return _renk;
            }

            set
            {
                _renk = value;
                OnPropertyChanged("renk");
            }
        }
    }
    public class personelgiriscikisarsivmodelrootobject
    {
        public bool status { get; set; }
        public List<personelgiriscikisarsivmodel> content { get; set; }
        public List<object> error { get; set; }
    }
}
