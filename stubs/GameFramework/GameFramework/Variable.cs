// Stand-in for GameFramework (Game Framework library): Variable and Variable<T>, the typed values kept as FSM data.
using System;

namespace GameFramework
{
    public abstract class Variable
    {
        public abstract Type Type
        {
            get;
        }

        public abstract object GetValue();

        public abstract void SetValue(object value);
    }

    public abstract class Variable<T> : Variable
    {
        private T m_Value;

        public override Type Type
        {
            get { return typeof(T); }
        }

        public T Value
        {
            get { return m_Value; }
            set { m_Value = value; }
        }

        public override object GetValue()
        {
            return m_Value;
        }

        public override void SetValue(object value)
        {
            m_Value = (T)value;
        }

        public override string ToString()
        {
            return m_Value != null ? m_Value.ToString() : "<Null>";
        }
    }
}
