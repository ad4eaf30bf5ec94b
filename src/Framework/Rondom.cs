namespace Framework
{
    public class Rondom
    {
        /// <summary>
        /// The seed parameter defaults to 1 and is not stored.
        /// </summary>
        public Rondom(long useed=1)
        {

        }
    }
}
