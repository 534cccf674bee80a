using System;

namespace Eplan.QuariLio.PelveDor
{
    /// <summary>
    /// A manufacturer of the catalogue.
    /// </summary>
    public class EFactory
    {
        string _Name;

        public string Name
        {
            set { _Name = value; }
            get { return _Name; }
        }
    }
}
