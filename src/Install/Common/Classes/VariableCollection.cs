using System;
using System.Collections;
using System.Collections.Generic;

namespace SourceCode.Install.Common.Classes
{
    /// <summary>
    /// Named setup variables ("[INSTALLDIR]" and the like) handed to install packages and their
    /// actions. Names compare without regard to case, as Windows Installer property names do, and
    /// the collection keeps the order in which names were first added.
    /// </summary>
    public class VariableCollection : IEnumerable<VariableCollection.Variable>
    {
        #region Variable

        /// <summary>
        /// One name and its value.
        /// </summary>
        public class Variable
        {
            private readonly string _name;
            private string _value;

            public Variable(string name, string value)
            {
                _name = name;
                _value = value;
            }

            public string Name
            {
                get { return _name; }
            }

            public string Value
            {
                get { return _value; }
                set { _value = value; }
            }
        }

        #endregion

        #region Fields

        private readonly List<Variable> _variables = new List<Variable>();
        private readonly Dictionary<string, Variable> _byName = new Dictionary<string, Variable>(StringComparer.OrdinalIgnoreCase);

        #endregion

        #region Constructors

        public VariableCollection()
        {
        }

        /// <summary>
        /// Takes every entry of <paramref name="values"/> (Global.ConfigVariables, or the variables
        /// read from the configuration database).
        /// </summary>
        public VariableCollection(IDictionary<string, string> values)
        {
            if (values != null)
            {
                foreach (KeyValuePair<string, string> pair in values)
                {
                    Update(pair.Key, pair.Value);
                }
            }
        }

        #endregion

        #region Members

        /// <summary>
        /// The variable of that name; KeyNotFoundException when there is none.
        /// </summary>
        public Variable this[string name]
        {
            get
            {
                Variable variable;
                if (name == null || !_byName.TryGetValue(name, out variable))
                {
                    throw new KeyNotFoundException("No variable named " + name);
                }
                return variable;
            }
        }

        public int Count
        {
            get { return _variables.Count; }
        }

        public bool Contains(string name)
        {
            return name != null && _byName.ContainsKey(name);
        }

        /// <summary>
        /// Sets the variable's value, adding the variable when it is new.
        /// </summary>
        public void Update(string name, string value)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentException("A variable needs a name.", "name");
            }

            Variable variable;
            if (_byName.TryGetValue(name, out variable))
            {
                variable.Value = value;
            }
            else
            {
                variable = new Variable(name, value);
                _variables.Add(variable);
                _byName.Add(name, variable);
            }
        }

        public IEnumerator<Variable> GetEnumerator()
        {
            return _variables.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion
    }
}
