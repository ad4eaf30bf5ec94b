// Stand-in for GameFramework (Game Framework library): Variable and Variable<T>, the typed values kept as FSM data.
namespace GameFramework
{
    public abstract class Variable
    {
    }

    public abstract class Variable<T> : Variable
    {
        private T m_Value;

        public void SetValue(object value)
        {
            m_Value = (T)value;
        }
    }
}
