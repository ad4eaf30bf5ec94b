/*
 * Holds one pooled kill message with a 6000 ms lifetime, since UIKillingTips ticks it in
 * milliseconds. Reuse sets its names and restarts the counter, Tick adds elapsed time up to the
 * limit, and IsTimeOut reports when the limit is reached.
 */
using GameFramework;

// 消息
public class KillingTip : IRecyclable
{
    private Counter _counter;

    public string KillerName { get; private set; }
    public string KilledName { get; private set; }
    public bool AmIkiller { get; private set; }

    public KillingTip()
    {
        _counter = new Counter(MAX_TIME);
        // A fresh tip starts already timed out, so it stays expired until Reuse restarts it.
        _counter.Exceed();
    }

    public void Reuse(string killerName, string killedName, bool amIKiller)
    {
        KillerName = killerName;
        KilledName = killedName;
        AmIkiller = amIKiller;
        _counter.Reset();
    }

    const int MAX_TIME = 6000;

    public void Tick(int deltaTime)
    {
        if (_counter.IsNotExceed())
        {
            _counter.Increase(deltaTime);
        }
    }

    public bool IsTimeOut()
    {
        return _counter.IsExceed();
    }

    public void Dispose()
    {
    }

    public void Recycle()
    {
        KillerName = null;
        KilledName = null;
    }
}
