/*
 * Holds one macro's data in a 4 by 10 object grid and exposes selected cells through named string
 * properties and an integer indexer. Reading EM_Variant creates the grid on first use and fills
 * every cell with a ten-element placeholder array. The named properties and the indexer go
 * straight to the backing field, so the grid must already exist before any of them is used. It can
 * come from a read of EM_Variant, its setter, or one of the constructors that take arguments.
 * Named properties return cells as text through Convert.ToString.
 */
using System;

namespace Eplan.QuariLio.PelveDor
{
    public class EMacro
    {
        private object[,] _EM_Variant;
        private int _nRows;
        private int _nColumns;
        private string _strKey;

        public object[,] EM_Variant
        {
            set { _EM_Variant = value; }
            get { 
                //如果_EM_Variant==null
                if (_EM_Variant==null)
                {
                    // Built only when the field is null, so a grid assigned through the setter is
                    // returned as is and never refilled.
                    _EM_Variant = new object[4, 10];

                    for (int i = 0; i <= 3; i++)
                    {
                        for (int j = 0; j <= 9; j++)
                        {
                            // Each cell gets its own object[10]; for i=1, j=2 slots 0 and 1 hold
                            // 12, slot 2 is "AA210" because the concatenation runs left to right
                            // ("AA" then 2 then 10), slot 8 is "AA212", and slots 3 and 9 hold the
                            // String type from the GetType helper below.
                            _EM_Variant[i, j] = new object[10];
                            ((object[])_EM_Variant[i, j])[0] = j + (i * 10);
                            ((object[])_EM_Variant[i, j])[1] = j + (i * 10);
                            ((object[])_EM_Variant[i, j])[2] = "AA" + j + (i * 10);
                            ((object[])_EM_Variant[i, j])[3] = GetType(((object[])_EM_Variant[i, j])[2]);
                            ((object[])_EM_Variant[i, j])[4] = false;
                            ((object[])_EM_Variant[i, j])[5] = false;
                            ((object[])_EM_Variant[i, j])[6] = false;
                            ((object[])_EM_Variant[i, j])[7] = false;
                            ((object[])_EM_Variant[i, j])[8] = "AA2" + i + j;
                            ((object[])_EM_Variant[i, j])[9] = GetType(((object[])_EM_Variant[i, j])[8]);
                        }
                    }
                }

                return _EM_Variant; 
            }
        } //4*10

        #region "set this"
        /// <summary>
        /// Maps positions 0 to 9 onto grid cells: most go to row 0 at the same column, but 2 uses
        /// cell [1,0] and 3 uses cell [1,8]. Any other index, including a negative one, returns
        /// null on read and is ignored on write.
        /// </summary>
        public object this[int nIndex]
        {
            set { setElementThis(value, nIndex); }
            get { return getElementThis(nIndex); }
        }
        #endregion "set this"

        public string Name
        {
            // Replaces the cell with the string, dropping the placeholder array the EM_Variant
            // getter put at [0,0]; a null cell reads back as an empty string. Variant, Type,
            // Description and the CommonAttributes properties work the same way on their own
            // cells.
            set { _EM_Variant[0, 0] = value; }
            get { return Convert.ToString(_EM_Variant[0, 0]); }
        }

        public string Variant
        {
            set { _EM_Variant[0, 2] = value; }
            get { return Convert.ToString(_EM_Variant[0, 2]); }
        }

        public string Type
        {
            set { _EM_Variant[0, 3] = value; }
            get { return Convert.ToString(_EM_Variant[0, 3]); }
        }

        public string Description
        {
            set { _EM_Variant[0, 8] = value; }
            get { return Convert.ToString(_EM_Variant[0, 8]); }
        }

        public string CommonAttributes1
        {
            set { _EM_Variant[0, 1] = value; }
            get { return Convert.ToString(_EM_Variant[0, 1]); }
        }

        public string CommonAttributes2
        {
            set { _EM_Variant[0, 5] = value; }
            get { return Convert.ToString(_EM_Variant[0, 5]); }
        }

        public string CommonAttributes3
        {
            set { _EM_Variant[0, 6] = value; }
            get { return Convert.ToString(_EM_Variant[0, 6]); }
        }

        public string CommonAttributes4
        {
            set { _EM_Variant[0, 7] = value; }
            get { return Convert.ToString(_EM_Variant[0, 7]); }
        }

        #region "按一维方式获取和设置数据"

        /// <summary>
        /// Uses the same index-to-cell mapping as setElementThis; both switches must stay identical
        /// or a value written through the indexer is read back from a different cell.
        /// </summary>
        private object getElementThis(int nIndex)
        {
            object ret = null;
            switch (nIndex)
            {
                case 0:
                    ret = _EM_Variant[0, 0];
                    break;
                case 1:
                    ret = _EM_Variant[0, 1];
                    break;
                case 2:
                    ret = _EM_Variant[1, 0];
                    break;
                case 3:
                    ret = _EM_Variant[1, 8];
                    break;
                case 4:
                    ret = _EM_Variant[0, 4];
                    break;
                case 5:
                    ret = _EM_Variant[0, 5];
                    break;
                case 6:
                    ret = _EM_Variant[0, 6];
                    break;
                case 7:
                    ret = _EM_Variant[0, 7];
                    break;
                case 8:
                    ret = _EM_Variant[0, 8];
                    break;
                case 9:
                    ret = _EM_Variant[0, 9];
                    break;

            }
            return ret;
        }

        /// <summary>
        /// Stores value as given with no type check, so a cell that held a placeholder array can
        /// end up holding any object.
        /// </summary>
        private void setElementThis(object value, int nIndex)
        {
            switch (nIndex)
            {
                case 0:
                    _EM_Variant[0, 0] = value;
                    break;
                case 1:
                    _EM_Variant[0, 1] = value;
                    break;
                case 2:
                    _EM_Variant[1,0] = value;
                    break;
                case 3:
                    _EM_Variant[1, 8] = value;
                    break;
                case 4:
                    _EM_Variant[0, 4] = value;
                    break;
                case 5:
                    _EM_Variant[0, 5] = value;
                    break;
                case 6:
                    _EM_Variant[0, 6] = value;
                    break;
                case 7:
                    _EM_Variant[0, 7] = value;
                    break;
                case 8:
                    _EM_Variant[0, 8] = value;
                    break;
                case 9:
                    _EM_Variant[0, 9] = value;
                    break;

            }
        }
        #endregion

        #region "字段"

        #region "方法"

        #region  "EasyModelVBA.xlsm"

        /// <summary>
        /// Leaves _EM_Variant null; the grid is created only when EM_Variant is first read.
        /// </summary>
        public EMacro() { }

        public EMacro(string strName)
        {
            // Goes through the EM_Variant property rather than the field, which builds the grid
            // before the name is stored in [0,0].
            EM_Variant[0, 0] = strName;
        }

        public EMacro(string strName, string strVariant, string strType,
                    string strCommonAttributes1, string strDescription,
                    string strCommonAttributes2, string strCommonAttributes3, string strCommonAttributes4)
        {
            // Only this first write uses the property; it creates the grid, so the writes that
            // follow can use _EM_Variant directly without meeting a null field.
            EM_Variant[0, 0] = strName;
            _EM_Variant[0, 2] = strVariant;
            _EM_Variant[0, 3] = strType;
            _EM_Variant[0, 1] = strCommonAttributes1;
            _EM_Variant[0, 8] = strDescription;
            _EM_Variant[0, 5] = strCommonAttributes2;
            _EM_Variant[0, 6] = strCommonAttributes3;
            _EM_Variant[0, 7] = strCommonAttributes4;
        }

        #endregion "EasyModelVBA.xlsm"

        #region "VBA_function.cs"
        /// <summary>
        /// Maps the runtime type name of o to a System.Type for a fixed set of numeric, text,
        /// character and date types and returns null for any other type; a null o throws
        /// NullReferenceException at o.GetType().
        /// </summary>
        System.Type GetType(object o)
        {
            System.Type type = null;
            string s = o.GetType().Name;

            if (s.Equals("Int16"))
                type = System.Type.GetType("System.Int16", true);

            if (s.Equals("Int32"))
                type = System.Type.GetType("System.Int32", true);
            if (s.Equals("Int64"))
                type = System.Type.GetType("System.Int64", true);

            if (s.Equals("Decimal"))
                type = System.Type.GetType("System.Decimal", true);
            if (s.Equals("Double"))
                type = System.Type.GetType("System.Double", true);
            if (s.Equals("Single"))
                type = System.Type.GetType("System.Single", true);

            if (s.Equals("String"))
                type = System.Type.GetType("System.String", true);

            if (s.Equals("Char"))
                type = System.Type.GetType("System.Char", true);
            if (s.Equals("char"))
                type = System.Type.GetType("System.Char", true);

            if (s.Equals("DateTime"))
                type = System.Type.GetType("System.DateTime", true);

            return type;
        }
        #endregion "VBA_function.cs"
        #endregion


        #endregion
    }
}
