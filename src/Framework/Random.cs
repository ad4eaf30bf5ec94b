/*
 * A class whose constructor accepts a seed, 1 by default, and does nothing with it.
 */
namespace Framework
{
    public class Random
    {
        public Random(long seed=1)
        {

        }
    }
}
