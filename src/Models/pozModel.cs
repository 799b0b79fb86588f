/*
 * Models a reply whose content nests two lists rather than one. The first holds uretilenlermodel
 * rows, where adet and tarih_text notify bound views when they are set. The second holds pozmodel
 * rows, where every field arrives as a string except bolme_aciklamasi. pozmodelrootobject wraps a
 * single Content object.
 */
using System.Collections.Generic;
using ERP_app.Views;
using ERP_app.ViewModels;
namespace ERP_app.Models
{
    public class uretilenlermodel : BaseViewModel
    {
        public string ImalatRaporuTarihi { get; set; }

        public string Tezgah { get; set; }
        public string ListeNumarasi { get; set; }
        /// <summary>
        /// UretilenAdet keeps the count as received text, while adet is a separate double. Nothing
        /// here converts one into the other.
        /// </summary>
        public string UretilenAdet { get; set; }

        /// <summary>
        /// These public backing fields bypass OnPropertyChanged when they are written directly.
        /// </summary>
        public double _adet;

        public double adet
        {
            get
            {
                return _adet;
            }

            set
            {
                _adet = value;
                OnPropertyChanged("adet");
            }
        }

        public string _tarih_text;

        public string tarih_text
        {
            get
            {
                return _tarih_text;
            }

            set
            {
                _tarih_text = value;
                OnPropertyChanged("tarih_text");
            }
        }
    }
    public class pozmodel
    {
        public string hammadde { get; set; }
        public string poznosira { get; set; }
        public string urun { get; set; }
        public string bolme_sira { get; set; }
        public string bolme_adi { get; set; }
        public string pozno { get; set; }
        public string bolme_adedi { get; set; }
        public string malzcins { get; set; }
        public string kalite { get; set; }
        public string en { get; set; }
        public string boy { get; set; }
        public string birimag { get; set; }
        /// <summary>
        /// This adet is a string, unlike the double of the same name on uretilenlermodel.
        /// </summary>
        public string adet { get; set; }
        public string note { get; set; }
        public object bolme_aciklamasi { get; set; }
    }

    public class Content
    {
        /// <summary>
        /// Either list stays null when its JSON key is absent.
        /// </summary>
        public List<uretilenlermodel> uretilenler { get; set; }
        public List<pozmodel> poz_bilgisi { get; set; }
    }

    public class pozmodelrootobject
    {
        public bool status { get; set; }
        public Content content { get; set; }
        public List<object> error { get; set; }
    }
}
