/// <summary>
/// Counts from zero up to a total, and a negative total is stored as int.MaxValue, which counts as
/// infinite. Increase clamps at the total and reports completion, Exceed jumps straight to it, and
/// Reset or Redefine start again at zero.
/// </summary>
public class Counter
{
    public Counter(int total)
    {
        m_Total = (total < 0) ? int.MaxValue : total;
        m_Current = 0;
    }

    private int m_Current;
    private int m_Total;

    /// <summary>
    /// Zero, One and Infinite hand these same instances to every caller, so Increase, Exceed or
    /// Reset on one is seen by all.
    /// </summary>
    static readonly Counter ZeroCounter = new Counter(0);
    static readonly Counter OneCounter = new Counter(1);
    static readonly Counter InfiniteCounter = new Counter(int.MaxValue);

    public static Counter Zero { get { return ZeroCounter; } }
    public static Counter One { get { return OneCounter; } }
    public static Counter Infinite { get { return InfiniteCounter; } }

    public int Total { get { return m_Total; } }
    public int Current { get { return m_Current; } }
    public int Remain { get { return m_Total - m_Current; } }

    /// <summary>
    /// A zero total reads 1, and an infinite one reads 0 until Exceed is called; otherwise it is
    /// Current/Total, e.g. 4 of 10 gives 0.4.
    /// </summary>
    public float Unit { get { return IsZero() ? 1.0f : (IsInfinite() ? (IsExceed() ? 1.0f : 0.0f) : ((float)m_Current) / m_Total); } }
    public float RemainUnit { get { return 1.0f - this.Unit; } }

    public bool IsZero() { return m_Total == 0; }

    public bool IsInfinite() { return m_Total == int.MaxValue; }
    public bool IsFinite() { return m_Total < int.MaxValue; }

    public bool IsExceed() { return m_Current == m_Total; }
    public bool IsNotExceed() { return m_Current < m_Total; }

    public void Reset() { m_Current = 0; }
    public void Redefine(int total)
    {
        m_Total = (total < 0) ? int.MaxValue : total;
        m_Current = 0;
    }

    public void Exceed() { m_Current = m_Total; }
    public bool Increase(int delta)
    {
        if (delta > 0)
        {
            // Testing against m_Total - delta keeps the sum from overflowing near int.MaxValue;
            // e.g. total 10 and current 4 with delta 7 clamps to 10 and returns true. A zero or
            // negative delta changes nothing.
            if (m_Current < m_Total - delta)
            {
                m_Current += delta;
            }
            else
            {
                m_Current = m_Total;
            }
        }
        return IsExceed();
    }
}
