/*
 * Plain data classes: the root object carries a status flag, an untyped error list and the content
 * list of imalatsirasimodel rows, each row being five strings.
 */
using System.Collections.Generic;

namespace ERP_app.Models
{
    public class imalatsirasimodel
    {
        public string Sira { get; set; }
        public string ListeNumarasi { get; set; }
        public string Yuklenici { get; set; }
        public string Aciklama { get; set; }
        public string Renk { get; set; }
    }

    public class imalatsirasimodelrootobject
    {
        public bool status { get; set; }
        public List<imalatsirasimodel> content { get; set; }
        public List<object> error { get; set; }
    }
}
