using System;
using System.Collections.Generic;

namespace Eplan.QuariLio.PelveDor
{
    /// <summary>
    /// The function keys a macro terminal can take. The first one is the Function of every new
    /// EMacro_Terminal.
    /// </summary>
    public class EFuncDefLibrary
    {
        List<string> _FunctionList;

        public EFuncDefLibrary()
        {
            _FunctionList = new List<string> { "Power", "Signal", "PE", "Shield" };
        }

        public List<string> FunctionList
        {
            set { _FunctionList = value; }
            get { return _FunctionList; }
        }
    }
}
