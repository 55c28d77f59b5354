namespace EduUtils.GameUtil
{
    /// <summary>
    /// A (category, word) pair of a word grid, equal to any other pair with the same two values.
    /// </summary>
    public class GridPoint
    {
        private readonly int category;
        private readonly int word;

        public GridPoint(int category, int word)
        {
            this.category = category;
            this.word = word;
        }

        public override bool Equals(object obj)
        {
            return obj is GridPoint other && other.category == category && other.word == word;
        }

        public override int GetHashCode()
        {
            return category * 397 ^ word;
        }
    }
}
