namespace tangent.callerel.item
{
    /// <summary>
    /// Result of a purchase. BUY is the same result as SUCCESS.
    /// </summary>
    public enum BUY_RESULT_TYPE
    {
        SUCCESS = 0,
        WAIT_CALLBACK,
        FAIL_INVALID_ARGUMENT,
        FAIL_NOT_ENOUGH_COIN,
        FAIL_NOT_ENOUGH_KEY,
        FAIL_NEED_BASE_COSTUME,
        FAIL_BILLING_PROCESS_FAIL,
        FAIL_BILLING_CANCELED,
        BUY = SUCCESS,
    }
}
