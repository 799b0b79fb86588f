/*
 * A plain data holder with one string property, ay.
 */
namespace ERP_app.Models
{
    public class aylarmodel
    {
        public string ay { get; set; }
    }
}
