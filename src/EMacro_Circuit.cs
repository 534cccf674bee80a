/*
 * Models the data behind macro variants: circuit and overview pages each keep a bindable list of
 * terminals, and a panel layout keeps scale and scheme defaults. The circuit and overview types
 * size their terminal list from a Structure string of the form "a/b", where a + b is the terminal
 * count. ChangeStructrue adds or trims terminals at the end of the list and renumbers names
 * through EMacro_Terminal.UpdateTerminalRow. Setting Structure does not resize the list on its
 * own, so callers must call ChangeStructrue after changing it. Both constructors set Structure to
 * "2/2" and call it once, so a new instance starts with four terminals.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Eplan.EplApi.Base;
using Eplan.EplApi.DataModel;
using Eplan.EplApi.DataModel.Common;
using Eplan.EplApi.DataModel.Graphics;
using Eplan.EplApi.Scripting;
using Eplan.QuariLio.PelveDor.Utilities;
using Eplan.EplApi.DataModel.E3D;
using Eplan.EplApi.ApplicationFramework;

namespace Eplan.QuariLio.PelveDor
{
    /// <summary>
    /// Circuit page of a macro variant: layout spacing plus the terminal list that ChangeStructrue
    /// keeps at the size given by Structure.
    /// </summary>
    public class EMacro_Circuit
    {
        #region Variable
        int variant;

        string mDescription;
        string mPredefined;
        string mStructure;

        int mDistanceRow;
        int mDistanceTerminal;
        /// <summary>
        /// The AddingNew handler is attached to this instance in the constructor, so a list
        /// assigned through Terminals does not carry that handler.
        /// </summary>
        BindingList<EMacro_Terminal> mTerminals = new BindingList<EMacro_Terminal>();

        XmlHelper xmlHelper = new XmlHelper("EMacro", "EMacro_Circuit");
        EFuncDefLibrary mFuncDef;
        #endregion

        #region Property
        public int IndexOfVariant { get; set; }


        public string Description { get; set; }

        public string Predefined { get; set; }

        public string Structure { get; set; }

        public int DistanceRow { get; set; }

        public int DistanceTerminal { get; set; }

        public BindingList<EMacro_Terminal> Terminals
        {
            get { return mTerminals; }
            set { mTerminals = value; }
        }
        #endregion

        #region SubClass 初始化數據

        /// <param name="mIndexOfVariant">
        /// 變異體分頁的索引值，並且初始化 80-01 || 80-02 和12回路
        /// </param>
        public EMacro_Circuit(int mIndexOfVariant)
        {
            // Any index above 1 is stored as 2, so an input of 5 gives 2, while 0 and 1 are kept
            // as they are.
            if (mIndexOfVariant > 1)
            {
                mIndexOfVariant = 2;
            }
            variant = mIndexOfVariant;

            this.Predefined = "12";
            this.Structure = "2/2";
            this.DistanceRow = 50;
            this.DistanceTerminal = 5;
            this.IndexOfVariant = mIndexOfVariant;

            // The handler must be attached before anything calls AddNew on the list, because it
            // supplies the new row.
            Terminals.AddingNew += new AddingNewEventHandler(Terminal_AddingNew);
            // With an empty list and Structure "2/2", this adds four default terminals.
            ChangeStructrue();
        }
        #endregion

        #region SubClass 主功能

        #region METHOD 當端子結構改變時
        /// <summary>
        /// 本function在結構改變時使用，先自動計算總接腳數，根據接腳數修改產生或刪除
        /// </summary>
        public void ChangeStructrue()
        {
            if (this.Structure != null)
            {
                // The digits after the five-character name prefix are counted from the last
                // terminal only, e.g. "Termi12" gives 2, and that width decides which names get
                // renumbered below.
                int mNumberLength;
                if (this.Terminals.Count > 0)
                {
                    mNumberLength = this.Terminals.Last().TerminalNr.Length - 5;
                }
                else
                {
                    mNumberLength = 0;
                }

                // Structure must contain a slash with an integer on each side; "2/2" gives 4, and
                // a value without a slash or with non-numbers makes int.Parse or the index throw.
                if (int.Parse(this.Structure.Split('/')[0]) + int.Parse(this.Structure.Split('/')[1]) > this.Terminals.Count)
                {
                    var mTerminalCount = int.Parse(this.Structure.Split('/')[0]) + int.Parse(this.Structure.Split('/')[1]);
                    var mAddCount = mTerminalCount - this.Terminals.Count;
                    if (mTerminalCount > this.Terminals.Count)
                    {
                        for (int mIndex = 0; mIndex < mAddCount; mIndex++)
                        {
                            // Terminals are appended with the parameterless constructor, so each
                            // new name is "TerminalR" until renumbered.
                            this.Terminals.Add(new EMacro_Terminal());
                        }
                    }

                    for (int i = 0; i < mTerminalCount; i++)
                    {
                        // Only names whose length equals the prefix plus the last terminal's
                        // suffix width are renumbered, to their 1-based position. On the first
                        // call from the constructor the width is 0 and new names are 9 long, so
                        // none is renamed. On a later call with "TerminalR" last (width 4), every
                        // 9-character name becomes "Termi1", "Termi2", and so on.
                        if (this.Terminals[i].TerminalNr != null && this.Terminals[i].TerminalNr.Length == (5 + mNumberLength))
                        {
                            this.Terminals[i].UpdateTerminalRow((i + 1).ToString());
                        }
                    }
                }
                else
                {
                    for (int mIndex = 0; mIndex < this.Terminals.Count; mIndex++)
                    {
                        // When the count does not grow, names longer than the expected width, or a
                        // bare five-character prefix, are renumbered by position. This runs before
                        // trimming, and a null TerminalNr here throws.
                        if (this.Terminals[mIndex].TerminalNr.Length > (mNumberLength + 5) || this.Terminals[mIndex].TerminalNr.Length == 5)
                        {
                            this.Terminals[mIndex].UpdateTerminalRow((mIndex + 1).ToString());
                        }
                    }
                    if (int.Parse(this.Structure.Split('/')[0]) + int.Parse(this.Structure.Split('/')[1]) < this.Terminals.Count)
                    {
                        var mRemoveCount = this.Terminals.Count - (int.Parse(this.Structure.Split('/')[0]) + int.Parse(this.Structure.Split('/')[1]));
                        for (int mIndex = 0; mIndex < mRemoveCount; mIndex++)
                        {
                            // Surplus terminals are always removed from the end, so e.g. six
                            // terminals and Structure "1/2" keep the first three.
                            this.Terminals.RemoveAt(this.Terminals.Count - 1);
                        }
                    }

                }
            }
        }
        #endregion

        #region METHOD 終端子加入實體
        /// <summary>
        /// BindingList raises AddingNew only for AddNew, such as a new row in a bound grid, and not
        /// for the Add calls in ChangeStructrue.
        /// </summary>
        private void Terminal_AddingNew(object sender, AddingNewEventArgs e)
        {
            e.NewObject = new EMacro_Terminal();
        }
        #endregion
        #endregion

    }

    /// <summary>
    /// One terminal of a macro, all fields as strings; TerminalNr is a five-character prefix
    /// followed by a position number once renumbered.
    /// </summary>
    public class EMacro_Terminal
    {
        #region Variable
        string mDirection;
        string mFunction;
        string mDesignation;
        string mDescription;
        string mSymbol;
        string mIDx1;
        string mTerminalNr;
        EFuncDefLibrary mFuncDef;
        #endregion

        #region Property

        public String Direction { get; set; }

        public String Function { get; set; }

        public String Designation { get; set; }

        public String Description { get; set; }

        public String Symbol { get; set; }

        public String IDx1 { get; set; }

        public String TerminalNr { get; set; }
        #endregion
        #region SubClass 初始化數據

        public EMacro_Terminal()
        {
            // A new EFuncDefLibrary is made for each terminal, and its first FunctionList entry
            // becomes the default Function.
            if (this.mFuncDef == null)
            {
                this.mFuncDef = new EFuncDefLibrary();
            }

            this.Direction = "A";
            this.Function = mFuncDef.FunctionList[0].ToString();
            // "TerminalR" is nine characters, so UpdateTerminalRow keeps "Termi" and appends the
            // number.
            this.TerminalNr = "TerminalR";
            this.Designation = "";
            this.Description = "";
            this.Symbol = "";
            this.IDx1 = "";
        }
        public EMacro_Terminal(string mTerminalName, string mDirection)
        {
            if (this.mFuncDef == null)
            {
                this.mFuncDef = new EFuncDefLibrary();
            }

            // Same defaults as the parameterless constructor, but with the caller's name and
            // direction.
            this.Direction = mDirection;
            this.Function = mFuncDef.FunctionList[0].ToString();
            this.TerminalNr = mTerminalName;
            this.Designation = "";
            this.Description = "";
            this.Symbol = "";
            this.IDx1 = "";
        }

        public EMacro_Terminal(string mTerminalName, string mDirection, string mFunction, string mDescription, string mSymbol, string mIDx1)
        {
            // This constructor and the next take Function as given and create no EFuncDefLibrary;
            // here Designation is left empty.
            this.Direction = mDirection;
            this.Function = mFunction;
            this.Designation = "";
            this.Description = mDescription;
            this.Symbol = mSymbol;
            this.IDx1 = mIDx1;
            this.TerminalNr = mTerminalName;
        }

        public EMacro_Terminal(string mTerminalName, string mDirection, string mFunction, string mDescription, string mSymbol, string mIDx1, string mDesignation)
        {
            this.Direction = mDirection;
            this.Function = mFunction;
            this.Designation = mDesignation;
            this.Description = mDescription;
            this.Symbol = mSymbol;
            this.IDx1 = mIDx1;
            this.TerminalNr = mTerminalName;
        }


        #endregion

        #region METHOD 改變傳入傳出功能
        public void ChangeDirection()
        {
            if (this.Direction == "A")
            {
                this.Direction = "I";
            }
            else if (this.Direction == "I")
            {
                this.Direction = "O";
            }
            else
            {
                this.Direction = "A";
            }
        }
        #endregion

        #region METHOD 修改終端子名稱
        public void UpdateTerminalRow(string mTerminalNumber)
        {
            // Keeps the first five characters and appends the number, e.g. "TerminalR" with "3"
            // becomes "Termi3". A name shorter than five characters throws
            // ArgumentOutOfRangeException.
            this.TerminalNr = TerminalNr.Substring(0, 5) + mTerminalNumber;
        }
        #endregion
    }

    /// <summary>
    /// Panel layout settings for a variant, holding only defaults and the variant index.
    /// </summary>
    public class EMacro_PanelLayout
    {
        #region Variable
        int variant;

        string mDescription;
        string mDxfDwgFiles;
        string mScheme;
        double mXScale;
        double mYScale;
        #endregion

        #region Property
        public int IndexOfVariant { get; set; }

        public String Description { get; set; }

        public String DxfDwgFiles { get; set; }

        public String Scheme { get; set; }

        public double XScale { get; set; }

        public double YScale { get; set; }
        #endregion

        #region SubClass 初始化數據

        /// <param name="mIndexOfVariant">
        /// 變異體分頁的索引值
        /// </param>
        public EMacro_PanelLayout(int mIndexOfVariant)
        {
            // Default scales are 1 and the default scheme is "1/1"; the given index is stored
            // without clamping.
            this.DxfDwgFiles = "2";
            this.Scheme = "1/1";
            this.XScale = 1;
            this.YScale = 1;
            this.IndexOfVariant = mIndexOfVariant;
        }
        #endregion
    }

    /// <summary>
    /// Overview page of a variant, with the same terminal sizing and renumbering rules as
    /// EMacro_Circuit but with its own index mapping and row distance.
    /// </summary>
    public class EMacro_OverView
    {
        #region Variable
        int variant;

        string mDescription;
        string mPredefined;
        string mStructure;

        int mDistanceRow;
        int mDistanceTerminal;
        BindingList<EMacro_Terminal> mTerminals = new BindingList<EMacro_Terminal>();

        XmlHelper xmlHelper = new XmlHelper("EMacro", "EMacro_Circuit");
        EFuncDefLibrary mFuncDef;
        #endregion

        #region Property
        public int IndexOfVariant { get; set; }

        public string Description { get; set; }

        public string Predefined { get; set; }

        public string Structure { get; set; }

        public int DistanceRow { get; set; }

        public int DistanceTerminal { get; set; }

        public BindingList<EMacro_Terminal> Terminals
        {
            get { return mTerminals; }
            set { mTerminals = value; }
        }

        #endregion

        #region SubClass 初始化數據

        /// <param name="mIndexOfVariant">
        /// 變異體分頁的索引值，並且初始化 80-01 || 80-02 和12回路
        /// </param>
        public EMacro_OverView(int mIndexOfVariant)
        {
            // Indexes are paired to a variant: 3–4 give 2, 5–6 give 3, 7–8 give 4, 9–10 give 5,
            // and every other value, including 0 to 2, gives 2.
            if (mIndexOfVariant == 3 || mIndexOfVariant == 4)
            {
                variant = 2;
            }
            else if (mIndexOfVariant == 5 || mIndexOfVariant == 6)
            {
                variant = 3;
            }
            else if (mIndexOfVariant == 7 || mIndexOfVariant == 8)
            {
                variant = 4;
            }
            else if (mIndexOfVariant == 9 || mIndexOfVariant == 10)
            {
                variant = 5;
            }
            else { variant = 2; }
            this.Predefined = "12";
            this.Structure = "2/2";
            // Row spacing defaults to 15 here, against 50 on the circuit page.
            this.DistanceRow = 15;
            this.DistanceTerminal = 5;
            this.IndexOfVariant = mIndexOfVariant;

            Terminals.AddingNew += new AddingNewEventHandler(Terminal_AddingNew);
            // As on the circuit page, the default "2/2" gives four "TerminalR" terminals at
            // construction.
            ChangeStructrue();
        }
        #endregion

        #region METHOD 端子結構改變時檢查
        /// <summary>
        /// 本function在結構改變時使用，先自動計算總接腳數，根據接腳數修改產生或刪除
        /// </summary>
        public void ChangeStructrue()
        {
            if (this.Structure != null)
            {
                int mNumberLength;
                if (this.Terminals.Count > 0)
                {
                    mNumberLength = this.Terminals.Last().TerminalNr.Length - 5;
                }
                else
                {
                    mNumberLength = 0;
                }

                // The slash-separated Structure is parsed up to four times per call, with the same
                // format rule and exceptions as on the circuit page.
                if (int.Parse(this.Structure.Split('/')[0]) + int.Parse(this.Structure.Split('/')[1]) > this.Terminals.Count)
                {
                    var mTerminalCount = int.Parse(this.Structure.Split('/')[0]) + int.Parse(this.Structure.Split('/')[1]);
                    var mAddCount = mTerminalCount - this.Terminals.Count;
                    if (mTerminalCount > this.Terminals.Count)
                    {
                        for (int mIndex = 0; mIndex < mAddCount; mIndex++)
                        {
                            this.Terminals.Add(new EMacro_Terminal());
                        }
                    }

                    for (int i = 0; i < mTerminalCount; i++)
                    {
                        // Renumbering uses the width of the last terminal's suffix, so after
                        // AddTerminal appends a custom name, that name's length changes which
                        // entries match.
                        if (this.Terminals[i].TerminalNr != null && this.Terminals[i].TerminalNr.Length == (5 + mNumberLength))
                        {
                            this.Terminals[i].UpdateTerminalRow((i + 1).ToString());
                        }
                    }
                }
                else
                {
                    for (int mIndex = 0; mIndex < this.Terminals.Count; mIndex++)
                    {
                        // A null TerminalNr throws here, so terminals added through AddTerminal
                        // need a non-null name.
                        if (this.Terminals[mIndex].TerminalNr.Length > (mNumberLength + 5) || this.Terminals[mIndex].TerminalNr.Length == 5)
                        {
                            this.Terminals[mIndex].UpdateTerminalRow((mIndex + 1).ToString());
                        }
                    }

                    if (int.Parse(this.Structure.Split('/')[0]) + int.Parse(this.Structure.Split('/')[1]) < this.Terminals.Count)
                    {
                        var mRemoveCount = this.Terminals.Count - (int.Parse(this.Structure.Split('/')[0]) + int.Parse(this.Structure.Split('/')[1]));
                        for (int mIndex = 0; mIndex < mRemoveCount; mIndex++)
                        {
                            // Trimming removes entries from the tail, including any added through
                            // AddTerminal that sit beyond the Structure count.
                            this.Terminals.RemoveAt(this.Terminals.Count - 1);
                        }
                    }

                }
            }
        }
        #endregion

        #region METHOD 終端子加入實體
        private void Terminal_AddingNew(object sender, AddingNewEventArgs e)
        {
            e.NewObject = new EMacro_Terminal();
        }
        #endregion

        #region SubClass 特殊產生端子API

        #region METHOD 需打包
        public void AddTerminal(object[] mTerminalValues)
        {
            // Convert.ToString turns each value into a string, and a null value becomes an empty
            // string, so no entry is null.
            string[] mValues = mTerminalValues.Select(mValue => Convert.ToString(mValue)).ToArray();
            // At least six values are required in the order name, direction, function,
            // description, symbol, IDx1; a seventh becomes Designation, and any more are ignored.
            // The list count can then differ from Structure until ChangeStructrue runs again.
            this.Terminals.Add(new EMacro_Terminal(mValues[0], mValues[1], mValues[2], mValues[3], mValues[4], mValues[5], mValues.Length > 6 ? mValues[6] : ""));
        }

        private void AddTerminalByInItemNumber()
        { }

        private void GetTerminalFromThirID()
        {
        }
        #endregion

        #endregion
    }
}
