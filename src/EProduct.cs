using System;

namespace Eplan.QuariLio.PelveDor
{
    /// <summary>
    /// A product of the catalogue.
    /// </summary>
    public class EProduct
    {
        string _Name;

        public string Name
        {
            set { _Name = value; }
            get { return _Name; }
        }
    }
}
