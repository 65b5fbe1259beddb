/*
 * Plain pair of an integer id and a name; unlike the other models it does not derive from
 * ObservableObject, so setting either property raises no change notification and bound views keep
 * old values.
 */
namespace PelbeLia.Models
{
    public class RouterModel
    {
        private int routerIdField;

        private string routerNameField;

        public int RouterId
        {
            get
            {
                return this.routerIdField;
            }
            set
            {
                this.routerIdField = value;
            }
        }

        public string RouterName
        {
            get
            {
                return this.routerNameField;
            }
            set
            {
                this.routerNameField = value;
            }
        }
    }
}
