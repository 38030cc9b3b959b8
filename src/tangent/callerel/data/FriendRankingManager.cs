namespace tangent.callerel.data
{
    /// <summary>
    /// Holds no state or behaviour.
    /// </summary>
    public class FriendRankingManager
    {
        public FriendRankingManager()
        {
        }
    }
}
