namespace tangent.callerel.data
{
    /// <summary>
    /// Holds no state or behaviour in the shown code.
    /// </summary>
    public class FriendRankingManager
    {
        public FriendRankingManager()
        {
        }
    }
}
