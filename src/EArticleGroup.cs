/*
 * Plain data holders for article groups and their function definitions. EArticleGroup carries a
 * four-level grouping (TopGroup, Group, SubGroup, FunctionGroup), an accessory flag and three
 * lists of definitions. It orders itself by KeyName, so a List<EArticleGroup> can be sorted
 * directly. EFunctionDefine and EFunctionDefinePLC both derive from EFuncDefBase, which only adds
 * the nType field. The two share a key, description, connection designation and symbol, and differ
 * in their extra text fields.
 */
using System;
using System.Collections.Generic;

namespace Eplan.QuariLio.PelveDor
{
    public class EArticleGroup : IComparable<EArticleGroup>
    {
        string _KeyName;
        string _TopGroup;
        string _Group;
        string _SubGroup;
        string _FunctionGroup;
        bool _IsAccessory;
        /// <summary>
        /// Typed to the abstract base, so one list can mix EFunctionDefine and EFunctionDefinePLC
        /// entries; the two typed lists below are separate collections and nothing in this class
        /// copies entries between them.
        /// </summary>
        List<EFuncDefBase> _FuncDef;

        List<EFunctionDefine> _FunctionDefine;
        List<EFunctionDefinePLC> _FunctionDefinePLC;

        /// <summary>
        /// Starts every list empty rather than null so callers can Add at once; the list setters
        /// below accept any value, including null, so that guarantee lasts only until one of them
        /// is used.
        /// </summary>
        public EArticleGroup()
        {
            _FuncDef = new List<EFuncDefBase>();
            _FunctionDefine = new List<EFunctionDefine>();
            _FunctionDefinePLC = new List<EFunctionDefinePLC>();
        }

        public string KeyName
        {
            set { _KeyName = value; }
            get { return _KeyName; }
        }
        public string TopGroup
        {
            set { _TopGroup = value; }
            get { return _TopGroup; }
        }
        public string Group
        {
            set { _Group = value; }
            get { return _Group; }
        }
        public string SubGroup
        {
            set { _SubGroup = value; }
            get { return _SubGroup; }
        }
        public string FunctionGroup
        {
            set { _FunctionGroup = value; }
            get { return _FunctionGroup; }
        }

        public bool IsAccessory
        {
            set { _IsAccessory = value; }
            get { return _IsAccessory; }
        }

        public List<EFuncDefBase> FuncDef
        {
            set
            {
                _FuncDef = value;
            }
            get { return _FuncDef; }
        }

        public List<EFunctionDefine> FunctionDefine
        {
            set
            {
                _FunctionDefine = value;
            }
            get { return _FunctionDefine; }
        }

        public List<EFunctionDefinePLC> FunctionDefinePLC
        {
            set { _FunctionDefinePLC = value; }
            get { return _FunctionDefinePLC; }
        }

        /// <summary>
        /// Orders by KeyName with string.Compare, which is culture-sensitive and case-sensitive; a
        /// null KeyName sorts before any string and two null keys compare equal, and "A10" against
        /// "B2" gives a negative result. A null argument throws NullReferenceException when its
        /// KeyName is read.
        /// </summary>
        public int CompareTo(EArticleGroup e)
        {
            return string.Compare(this.KeyName, e.KeyName);
        }
    }

    public abstract class EFuncDefBase
    {
        /// <summary>
        /// Public field that no constructor here sets, so it stays 0 until a caller assigns it.
        /// </summary>
        public int nType;
        protected EFuncDefBase()
        {
        }
    }

    public class EFunctionDefine : EFuncDefBase
    {
        string _KeyFunction;
        string _Description;
        string _Characteristics;
        string _ConnectionDesignation;
        string _Symbol;

        public string KeyFunction
        {
            set { _KeyFunction = value; }
            get { return _KeyFunction; }
        }

        public string Description
        {
            set { _Description = value; }
            get { return _Description; }
        }

        public string Characteristics
        {
            set { _Characteristics = value; }
            get { return _Characteristics; }
        }

        public string ConnectionDesignation
        {
            set { _ConnectionDesignation = value; }
            get { return _ConnectionDesignation; }
        }
        public string Symbol
        {
            set { _Symbol = value; }
            get { return _Symbol; }
        }

        public EFunctionDefine()
            : base()
        {
        }

        /// <summary>
        /// Chains to the parameterless constructor first; calling ToString on the argument makes a
        /// null key throw NullReferenceException instead of being stored.
        /// </summary>
        public EFunctionDefine(string strKeyFunction)
            : this()
        {
            _KeyFunction = strKeyFunction.ToString();
        }
    }

    public class EFunctionDefinePLC : EFuncDefBase
    {
        string _KeyFunction;
        string _Description;
        string _IDx1;
        string _ConnectionDesignation;
        string _Symbol;
        string _connectiondescription;
        string _TerminalNr;

        public string KeyFunction
        {
            set { _KeyFunction = value; }
            get { return _KeyFunction; }
        }
        public string Description
        {
            set { _Description = value; }
            get { return _Description; }
        }
        public string IDx1
        {
            set { _IDx1 = value; }
            get { return _IDx1; }
        }
        public string ConnectionDesignation
        {
            set { _ConnectionDesignation = value; }
            get { return _ConnectionDesignation; }
        }
        public string Symbol
        {
            set { _Symbol = value; }
            get { return _Symbol; }
        }
        public string connectiondescription
        {
            set { _connectiondescription = value; }
            get { return _connectiondescription; }
        }
        public string TerminalNr
        {
            set { _TerminalNr = value; }
            get { return _TerminalNr; }
        }

        public EFunctionDefinePLC()
            : base()
        {
        }

        /// <summary>
        /// Works like the keyed EFunctionDefine constructor: a null key throws rather than leaving
        /// KeyFunction null.
        /// </summary>
        public EFunctionDefinePLC(string strKeyFunction)
            : this()
        {
            _KeyFunction = strKeyFunction.ToString();
        }
    }
}
