using System.Collections.Generic;
using Newtonsoft.Json;
namespace ERP_app.Models
{
    public class kullanicilarmodelrootobject
    {
        public bool status { get; set; }
        public List<kullanicilarmodel> content { get; set; }
        public List<object> error { get; set; }
    }
}
