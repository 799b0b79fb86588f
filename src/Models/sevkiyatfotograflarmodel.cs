/*
 * Reply shape with a list of photo records. thumb_url, url and imageArray raise change
 * notifications, so bound views refresh when those properties are assigned after deserialization.
 */
using ERP_app.ViewModels;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace ERP_app.Models
{
    public class sevkiyatfotograflarmodelrootobject
    {
        public bool status { get; set; }
        public List<sevkiyatfotograflarmodel> content { get; set; }
        public List<object> error { get; set; }
    }

    public class sevkiyatfotograflarmodel : BaseViewModel
    {
        /// <summary>
        /// The backing fields are public, and writing to them directly skips notification.
        /// </summary>
        public string _thumb_url;

        public string thumb_url
        {
            get { return _thumb_url; }
            set
            {
                _thumb_url = value;
                OnPropertyChanged("thumb_url");

            }
        }


        /// <summary>
        /// irsaliye_id is a plain auto-property and raises no notification.
        /// </summary>
        public string irsaliye_id { get; set; }
        public string _url;

        public string url
        {
            get { return _url; }
            set
            {
                _url = value;
                OnPropertyChanged("url");

            }
        }
        /// <summary>
        /// Replacing the whole array notifies bound views, but changing bytes inside the existing
        /// array does not.
        /// </summary>
        public byte[] _imageArray;

        public byte[] imageArray
        {
            get
            {
                return _imageArray;
            }

            set
            {
                _imageArray = value;
                OnPropertyChanged("imageArray");
            }
        }
    }
}
